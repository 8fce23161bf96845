/*
 * Reads a card's voice lists from VoiceDictionaries once, at construction, dropping empty and NONE
 * entries. Each scene's voice is then answered from those lists with a wait time of 0. With no
 * play voices GetPlayVoice returns null, while the other getters return an empty name instead.
 */
using System.Collections.Generic;
using System.Linq;

namespace Wizard.Battle.View
{
	/// <summary>
	/// カードのボイスの情報 (読み取り専用)。カードマスターのボイスの欄 (VoiceDictionaries) から作る。
	/// ボイスは再生の後に待たない (WaitTime 0)。"none" の欄はボイスなし。
	/// </summary>
	public class ReadOnlyVoiceInfo : IReadOnlyVoiceInfo
	{
		private readonly List<string> _playVoices;
		private readonly string _evolutionVoice;
		private readonly List<string> _attackVoices;
		private readonly List<string> _evoAttackVoices;
		private readonly List<string> _destroyVoices;
		private readonly List<string> _evoDestroyVoices;

		public string VoiceId { get; private set; }

		public ReadOnlyVoiceInfo(int cardId, CardMaster.CardMasterId cardMasterId)
		{
			var dictionaries = new VoiceDictionaries(cardId, cardMasterId);
			VoiceId = dictionaries.VoiceId;
			_playVoices = Playable(dictionaries.GetNormalPlayVoices());
			_evolutionVoice = Playable(dictionaries.evoVoices).FirstOrDefault();
			_attackVoices = Playable(dictionaries.atkVoices);
			_evoAttackVoices = Playable(dictionaries.evoAtkVoices);
			_destroyVoices = Playable(dictionaries.destroyVoices);
			_evoDestroyVoices = Playable(dictionaries.evoDestroyVoices);
		}

		/// <summary>
		/// プレイしたときのボイス。確定使用したコストがあればその番号のボイス (足りなければ最後)、
		/// なければ voiceIndex 番目 (一巡したら先頭から)。
		/// </summary>
		public VoiceAndWaitTime GetPlayVoice(IReadOnlyBattleCardInfo cardInfo, BattlePlayerReadOnlyInfoPair playerInfoPair, int fixedUseCostIndex, int voiceIndex = 0)
		{
			if (_playVoices.Count == 0)
			{
				return null;
			}
			// Example with three play voices: fixedUseCostIndex 5 gives min(5, 2) = 2.
			// fixedUseCostIndex 0 with voiceIndex 4 gives 4 % 3 = 1. A negative voiceIndex becomes
			// 0.
			int index = fixedUseCostIndex > 0
				? System.Math.Min(fixedUseCostIndex, _playVoices.Count - 1)
				: System.Math.Max(0, voiceIndex) % _playVoices.Count;
			return new VoiceAndWaitTime(_playVoices[index], 0f);
		}

		public VoiceAndWaitTime GetEvolutionVoice()
		{
			// With no evolution voice, the name is empty rather than null.
			return new VoiceAndWaitTime(_evolutionVoice ?? string.Empty, 0f);
		}

		public VoiceAndWaitTime GetAttackVoice(bool isEvolution)
		{
			return First(isEvolution ? _evoAttackVoices : _attackVoices);
		}

		/// <summary>
		/// 破壊されたときのボイス。土の秘術を使ったカードは、マスターに2つ目のボイスがあればそれを使う。
		/// </summary>
		public VoiceAndWaitTime GetDestroyVoice(bool isEvolution, bool isExecutedEarthRite)
		{
			var voices = isEvolution ? _evoDestroyVoices : _destroyVoices;
			// Index 1 counts in the filtered list, so a NONE entry before it changes which voice
			// is used.
			if (isExecutedEarthRite && voices.Count > 1)
			{
				return new VoiceAndWaitTime(voices[1], 0f);
			}
			return First(voices);
		}

		private static VoiceAndWaitTime First(List<string> voices)
		{
			return new VoiceAndWaitTime(voices.Count > 0 ? voices[0] : string.Empty, 0f);
		}

		private static List<string> Playable(VoiceDictionary dictionary)
		{
			// A null dictionary gives an empty list, so the later Count checks need no null check.
			return dictionary == null ? new List<string>() : Playable(dictionary.GetAllVoiceList());
		}

		private static List<string> Playable(IEnumerable<string> voices)
		{
			return voices.Where(v => !string.IsNullOrEmpty(v) && v != VoiceDictionary.NONE).ToList();
		}
	}
}
