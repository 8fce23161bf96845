/// <summary>
/// Words the master texts use for "nothing".
/// </summary>
public static class StringUtil
{
	//! The entry of an action without a voice, effect or sound.
	public const string NONE = VoiceDictionary.NONE;
}
