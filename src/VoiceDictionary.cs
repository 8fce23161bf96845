using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The voice names of one card action as the card master lists them: names separated by ",",
/// a normal and an evolved part separated by "/" where an action has both, and one entry a
/// skill separated by ";" for skill voices. "none" marks an action without a voice.
/// </summary>
public class VoiceDictionary
{
	public const string NONE = "none";
	private const char VOICE_SEPARATOR = ',';
	private const char EVOLVE_SEPARATOR = '/';
	private const char SKILL_SEPARATOR = ';';

	private readonly string[] _voices;

	public VoiceDictionary(string voiceData)
	{
		_voices = string.IsNullOrEmpty(voiceData)
			? new string[0]
			: voiceData.Split(VOICE_SEPARATOR).Select(x => x.Trim()).Where(x => x.Length > 0).ToArray();
	}

	//! 全てのボイス名.
	public string[] GetAllVoiceList()
	{
		return _voices;
	}

	public static void SettingVoiceData(ref VoiceDictionary voices, string voiceData)
	{
		voices = new VoiceDictionary(voiceData);
	}

	//! 通常と進化後 ("normal/evolved"; without "/" both are the same).
	public static void SettingVoiceData(ref VoiceDictionary normalVoices, ref VoiceDictionary evolvedVoices, string voiceData)
	{
		string normal;
		string evolved;
		SplitEvolve(voiceData, out normal, out evolved);
		normalVoices = new VoiceDictionary(normal);
		evolvedVoices = new VoiceDictionary(evolved);
	}

	//! スキル毎 (";"), それぞれ通常と進化後.
	public static void SettingVoiceDataList(out List<VoiceDictionary> normalVoices, out List<VoiceDictionary> evolvedVoices, string voiceData)
	{
		normalVoices = new List<VoiceDictionary>();
		evolvedVoices = new List<VoiceDictionary>();
		if (string.IsNullOrEmpty(voiceData))
		{
			return;
		}
		foreach (string skill in voiceData.Split(SKILL_SEPARATOR))
		{
			string normal;
			string evolved;
			SplitEvolve(skill, out normal, out evolved);
			normalVoices.Add(new VoiceDictionary(normal));
			evolvedVoices.Add(new VoiceDictionary(evolved));
		}
	}

	private static void SplitEvolve(string voiceData, out string normal, out string evolved)
	{
		voiceData = voiceData ?? "";
		int index = voiceData.IndexOf(EVOLVE_SEPARATOR);
		if (index < 0)
		{
			normal = voiceData;
			evolved = voiceData;
			return;
		}
		normal = voiceData.Substring(0, index);
		evolved = voiceData.Substring(index + 1);
	}
}
