/*
 * Keeps one static dictionary, shared by all callers, from card ID to read-only voice info. The
 * Cache methods fill it ahead of time and the Get methods fill it on demand, and only
 * ClearCardVoiceInfo empties it. The key is the card ID alone, so whichever master ID first builds
 * the entry for a card is the one every later lookup returns.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wizard.Battle.View
{
	/// <summary>
	/// カードの音声情報のキャッシュ
	/// バトル見た目関係で使うにだけなので、Player配下に置かない
	/// </summary>
	public static class CardVoiceInfoCache
	{
		/// <summary>
		/// カードボイスInfoを格納する辞書
		/// </summary>
		private static Dictionary<int, IReadOnlyVoiceInfo> _voiceInfoDic = new Dictionary<int, IReadOnlyVoiceInfo>(CAP_VOICE_DIC);

		/// <summary>カードボイスInfoを格納する辞書の容量</summary>
		private const int CAP_VOICE_DIC = 32;

		private const int WARNING_SIZE = 100;

		/// <summary>
		/// キャッシュを消去する
		/// </summary>
		public static void ClearCardVoiceInfo()
		{
			_voiceInfoDic.Clear();
		}

		/// <summary>
		/// バトル対象のカードのボイス情報をキャッシュに登録する
		/// </summary>
		/// <param name="cardID">The list of cards.</param>
		public static void CacheCardVoiceInfoForBattle(IList<int> cardID)
		{
			CacheCardVoiceInfo(cardID, CardMaster.BatttleCardMasterId);
		}

		/// <summary>
		/// 対象のカードのボイス情報をキャッシュに登録する
		/// </summary>
		public static void CacheCardVoiceInfo(IList<int> cardID, CardMaster.CardMasterId cardMasterId)
		{
			for (int i = 0, len = cardID.Count; i < len; i++)
			{
				// Duplicate IDs are skipped, whether repeated in the list or already cached, so an
				// existing entry is never rebuilt or replaced.
				if (!_voiceInfoDic.ContainsKey(cardID[i]))
				{
					_voiceInfoDic.Add(cardID[i], new ReadOnlyVoiceInfo(cardID[i], cardMasterId));
				}
			}
		}

		/// <summary>
		/// カードのボイス情報をキャッシュから取得する(読み取り専用)
		/// </summary>
		public static IReadOnlyVoiceInfo GetCardVoiceInfoForBattle(int cardID)
		{
			return GetCardVoiceInfo(cardID, CardMaster.BatttleCardMasterId);
		}

		/// <summary>
		/// カードのボイス情報をキャッシュから取得する(読み取り専用)
		/// </summary>
		/// <param name="cardID">The card to get</param>
		public static IReadOnlyVoiceInfo GetCardVoiceInfo(int cardID, CardMaster.CardMasterId cardMasterId)
		{
			IReadOnlyVoiceInfo ret = null;

			if (_voiceInfoDic.TryGetValue(cardID, out ret))
			{
				return ret;
			}

			// On a miss the info is built and stored, so only the first lookup for an ID pays for
			// construction.
			ret = new ReadOnlyVoiceInfo(cardID, cardMasterId);
			_voiceInfoDic.Add(cardID, ret);
			return ret;
		}
	}
}
