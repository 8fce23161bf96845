/*
 * Builds and reads deck-sharing QR codes. GenerateQRCodeText turns a deck into a URL made of a
 * host, a path tail, then dot-separated deck code type, main clan, optional sub clan or rotation
 * id and card hashes, ending with a lang query; CreateQrCodeTexture renders any string into a QR
 * texture with ZXing. In the other direction, DecodeContentText pulls text out of pixels, and
 * SetDeckFromQRCodeText checks the prefix and lang suffix before parsing the text back into
 * format, clans and card ids. A successful parse is left in the static deckDataFromQRCode field,
 * which callers read after a true return.
 */
#define _DEBUG_LOG_

using UnityEngine;
using System.Collections.Generic;
using Cute;
using ZXing.Common;
using SFB;


namespace Wizard
{
	public class QRCodeUtility
	{
		public const int SIZE_SMALL  = 207;
		public const int SIZE_BIG    = 508;
		public const int BIGQRCODE_TEXTURE_WIDGIT_SIZE = 400;
		
		private const string NORMAL_URL_TAIL = "/deck/";
		private const string CROSSOVER_URL_TAIL = "/deck_co/";
		private const string MY_ROTATION_URL_TAIL = "/deck_my/";

		/// <summary>
		/// Parsed deck stored by SetDeckFromQRCodeText. IsSubClassSet is derived from the sub clan
		/// through ClanTypeIsUseable rather than passed in, so a sub clan that check rejects leaves
		/// it false.
		/// </summary>
		public struct DeckDataFromQRCode {
			public CardBasePrm.ClanType ClanId;
			public CardBasePrm.ClanType SubClanId;
			public int[] CardIds;
			public bool IsSubClassSet;
			public Format Format;
			public MyRotationInfo MyRotationInfo { get; }
			public DeckDataFromQRCode(Format format, CardBasePrm.ClanType clanId, CardBasePrm.ClanType subClanId, int[] cardIds, MyRotationInfo myRotationInfo)
			{
				ClanId = clanId;
				CardIds = cardIds;
				SubClanId = subClanId;
				IsSubClassSet = CardBasePrm.ClanTypeIsUseable(subClanId);
				Format = format;
				MyRotationInfo = myRotationInfo;
			}
		}

		/// <summary>
		/// テクスチャを作成します
		/// </summary>
		/// <param name="width">幅（px）</param>
		/// <param name="height">高さと正方形(px)</param>
		/// <param name="content">内容</param>
		/// <returns>作成したQRコードのテクスチャ</returns>
		public static Texture2D CreateQrCodeTexture(int width, int height, string content)
		{
			// Error correction level L gives the smallest symbol for a given content length. Width
			// and height go to the encoder so that the returned pixel array matches the texture
			// created below.
			var writer = new ZXing.BarcodeWriter{
				Format = ZXing.BarcodeFormat.QR_CODE,
				Options = new ZXing.QrCode.QrCodeEncodingOptions
				{
					Width = width,
					Height = height,
					ErrorCorrection = ZXing.QrCode.Internal.ErrorCorrectionLevel.L
				}
			};
			// The texture has no mipmaps. Apply after SetPixels32 uploads the pixels; without it
			// the texture would still show its initial content.
			var texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
			var pixels = writer.Write(content);
			texture.SetPixels32(pixels);
			texture.Apply();
			return texture;
		}

		/// <summary>
		/// A sub-class format takes precedence over MyRotation, so a format with both gets the
		/// crossover tail. SetDeckFromQRCodeText recognises the same three tails.
		/// </summary>
		private static string GetAppendUrlFromDeckType(IFormatBehavior formatBehavior, Format format) {
			if (formatBehavior.UseSubClass) return CROSSOVER_URL_TAIL;
			if (format == Format.MyRotation) return MY_ROTATION_URL_TAIL;
			return NORMAL_URL_TAIL;
		}

		public static string GenerateQRCodeText(
			List<int> deckList,
			CardBasePrm.ClanType? clanType,
			ClassSet classSet,
			IFormatBehavior formatBehavior,
			Format format,
			MyRotationInfo myRotationInfo
		)
		{
			bool useSubClass = formatBehavior.UseSubClass;
			var builder = UIUtil.GetTempStringBuilder();
			builder.Append("https://").Append("deckportal.example/api/v1/game_api/".Split(new char[] { '/' })[0]);
			builder.Append(GetAppendUrlFromDeckType(formatBehavior, format));

			// Example: deck code type 1, main clan 3 and two cards hashing to a and b in a normal
			// format, with language Jpn, give host/deck/1.3.a.b?lang=ja.
			builder.Append(((int)formatBehavior.DeckCodeType).ToString()).Append(".");
			// When classSet is given, its MainClass is used; otherwise clanType must have a value,
			// because .Value on a null nullable throws.
			builder.Append(classSet != null ? ((int)classSet.MainClass).ToString() : ((int)clanType.Value).ToString()).Append(".");

			// The sub clan is read from classSet, so a sub-class format needs a non-null classSet.
			if (useSubClass) {
				builder.Append(((int)classSet.SubClass).ToString()).Append(".");
			}
			
			// The rotation id sits at the same index as a sub clan would, which is index 2 when
			// parsing.
			if (format == Format.MyRotation) {
				builder.Append(myRotationInfo.Id).Append(".");
			}

			// Each id is first mapped through NormalCardId, and the hash of that card is written,
			// so ids sharing a NormalCardId encode identically. Dots go between entries but not
			// after the last.
			CardMaster cardMaster = CardMaster.GetInstance(formatBehavior.CardMasterId);
			for(int i = 0; i < deckList.Count; i++) {
				int cardId = deckList[i];
				var cardParam = cardMaster.GetCardParameterFromId(cardId);
				int normalCardId = cardParam.NormalCardId;
				var normalCardParam = cardMaster.GetCardParameterFromId(normalCardId);
				builder.Append(normalCardParam.CardHashId);
				if (i != deckList.Count - 1)
				{
					builder.Append(".");
				}
			}
			builder.Append("?lang=").Append(GetLanguageCode());
			return builder.ToString();
		}
		
		/// <summary>
		/// Maps the text language setting to the URL lang value. Chs also maps to en, and any
		/// setting not listed returns an empty string.
		/// </summary>
		public static string GetLanguageCode()
		{
			string langCode = "";
			switch (Cute.CustomPreference.GetTextLanguage())
			{
				case "Jpn":
					langCode = "ja";
					break;
				case "Eng":
				case "Chs":
					langCode = "en";
					break;
				case "Ger":
					langCode = "de";
					break;
				case "Fre":
					langCode = "fr";
					break;
				case "Ita":
					langCode = "it";
					break;
				case "Cht":
					langCode = "zh-tw";
					break;
				case "Kor":
					langCode = "ko";
					break;
				case "Spa":
					langCode = "es";
					break;
			}
			return langCode;
		}

		public static string DecodeContentText(WebCamTexture webCamTexture)
		{
			// A null texture yields an empty string instead of an exception.
			if (webCamTexture == null)
			{
				return string.Empty;
			}
			return DecodeContentText(webCamTexture.GetPixels32(), webCamTexture.width, webCamTexture.height, true);
		}

		public static string DecodeContentText(Color32[] pixels, int width, int height, bool isFromCamera)
		{
			// AutoRotate is off for camera frames and on for image files, so only still images are
			// also tried in rotated orientations.
			var reader = new ZXing.BarcodeReader{AutoRotate = !isFromCamera};
			ZXing.Result decodedResult = null;
			// Decoder exceptions are logged and then treated like no code found, so callers see
			// either text or an empty string.
			try {
				decodedResult = reader.Decode(pixels, width, height);
			} catch (System.Exception ex) {
				LocalLog.AccumulateTraceLog("#699501 :" + ex);
			}
			if (decodedResult == null)
			{
				return string.Empty;
			}
			return decodedResult.Text;
		}

		//qrCodeTextにデッキポータルのurlの情報がある場合しかデッキの構築をさせない
		public static bool SetDeckFromQRCodeText(string qrCodeText, CardMaster.CardMasterId cardMasterId)
		{
			// Only the final step writes deckDataFromQRCode. Every early return leaves the result
			// false and the previous value of that field unchanged.
			bool success = false;
			string normalUrl = "https://" + "deckportal.example/api/v1/game_api/".Split(new char[] { '/' })[0] + NORMAL_URL_TAIL;
			string crossoverUrl = "https://" + "deckportal.example/api/v1/game_api/".Split(new char[] { '/' })[0] + CROSSOVER_URL_TAIL;
			string myRotationUrl = "https://" + "deckportal.example/api/v1/game_api/".Split(new char[] { '/' })[0] + MY_ROTATION_URL_TAIL;

			bool isNormalFormat     = qrCodeText.StartsWith(normalUrl);
			bool isCrossOverFormat  = qrCodeText.StartsWith(crossoverUrl);
			bool isMyRotationFormat = qrCodeText.StartsWith(myRotationUrl);

			if (!isNormalFormat && !isCrossOverFormat && !isMyRotationFormat)
			{
				return success;
			}
			// \w does not match '-', so zh-tw needs its own alternative; any other code must
			// consist of word characters running to the end of the text.
			if (!System.Text.RegularExpressions.Regex.IsMatch(qrCodeText, @"\?lang=(\w+$|zh-tw)"))
			{
				return success;
			}

			if(isNormalFormat)
			{
				// Once the prefix and the lang suffix are removed, a normal code leaves text such
				// as 1.3.a.b, a crossover with sub clan 5 leaves 1.3.5.a.b, and a MyRotation with
				// rotation id r leaves 1.3.r.a.b.
				qrCodeText = System.Text.RegularExpressions.Regex.Replace(qrCodeText, normalUrl, "");
			}
			else if(isCrossOverFormat)
			{
				qrCodeText = System.Text.RegularExpressions.Regex.Replace(qrCodeText, crossoverUrl, "");
			}
			else if(isMyRotationFormat)
			{
				qrCodeText = System.Text.RegularExpressions.Regex.Replace(qrCodeText, myRotationUrl, "");
			}
			qrCodeText = System.Text.RegularExpressions.Regex.Replace(qrCodeText, @"\?lang=(\w+$|zh-tw)", "");

			string[] cardHashIdList = qrCodeText.Split(new char[] { '.' });

			// なんかちゃんとチェックしていないとエラーを返したくなった時に色んな箇所チェックしなくちゃいけないのでやっとく。
			CardBasePrm.ClanType clanType	  = CardBasePrm.ClanType.NONE;
			CardBasePrm.ClanType subClanType = CardBasePrm.ClanType.NONE;
			MyRotationInfo myRotationInfo = null;
			// Format.Max stands for no known format; GetFormatFromDeckCodeType also returns it for
			// any type other than NORMAL and Crossover.
			Format format = Format.Max;
			List<int> cardIdList;

			try
			{
				// int.Parse throws on non-numeric text, and indexing throws on too few entries;
				// both cases are caught below and the parse fails.
				format		  = GetFormatFromDeckCodeType((GenerateDeckCodeTask.SubmitDeckType) int.Parse(cardHashIdList[0]));
				clanType	  = (CardBasePrm.ClanType) int.Parse(cardHashIdList[1]);
				if (isCrossOverFormat)
				{
					subClanType = (CardBasePrm.ClanType) int.Parse(cardHashIdList[2]);
				}
				if (isMyRotationFormat)
				{
					// Here index 2 holds the rotation id, and the format is forced to MyRotation
					// whatever type index 0 carried.
					myRotationInfo = Data.MyRotationAllInfo.Get(cardHashIdList[2]);
					format = Format.MyRotation;
				}
				
				// Only clan values from 1 to 9 are accepted; anything outside that range fails the
				// parse.
				if ((int)clanType < 1 || (int)clanType > 9)
				{
					return success;
				}
			}
            catch (System.Exception ex)
			{
				// Index 2 is logged only when it exists, so building the log message cannot itself
				// throw on short input.
				if (cardHashIdList.Length >= 3)
				{
					Debug.LogError(string.Format("フォーマット: {0}、クラス: {1}、サブクラス: {2}のいずれかの情報取得に失敗。{3}",
						cardHashIdList[0].ToString(), cardHashIdList[1].ToString(), cardHashIdList[2].ToString(), ex.ToString()));
				}
				else
				{
					Debug.LogError(string.Format("cardHashIdListの長さが{0}です。{1}", cardHashIdList.Length.ToString(), ex.ToString()));
				}
				return success;
			}

			cardIdList = new List<int>();

			// カードについてのチェック
			// クロスオーバーとマイローテーションの時はクラス名を最初に入れているので違う処理を行う。
			int startReadIndex = 2;
			// Card hashes start after the type and clan entries, or one entry later when index 2
			// holds a sub clan or a rotation id.
			if (isCrossOverFormat || isMyRotationFormat)
			{
				startReadIndex = 3;
			}

			// カードリストのチェック
			for (int i = startReadIndex; i < cardHashIdList.Length; i++)
			{
				int cardId;
				try
				{
					// Any exception while resolving a hash is caught below, and a resolved id for
					// which CardExists is false also fails, so one bad card rejects the whole
					// deck.
					cardId = CardMaster.GetInstance(cardMasterId).GetCardParamFromCardHashId(cardHashIdList[i]).CardId;
					if (!CardMaster.GetInstance(cardMasterId).CardExists(cardId))
					{
						return success;
					}
					cardIdList.Add(cardId);
				}
				catch (System.Exception ex)
				{
					Debug.LogError(string.Format("カードリストの{0}番目要素の取得に失敗。{1}", i.ToString(), ex.ToString()));
					return success;
				}
			}

			// No card count is checked here; text with no card entries succeeds with an empty
			// array.
			deckDataFromQRCode = new DeckDataFromQRCode(format, clanType, subClanType, cardIdList.ToArray(), myRotationInfo);
			success = true;
			return success;
		}

		public static Format GetFormatFromDeckCodeType(GenerateDeckCodeTask.SubmitDeckType type) {
			switch(type) {
				case GenerateDeckCodeTask.SubmitDeckType.NORMAL:
					return Format.Unlimited;
				case GenerateDeckCodeTask.SubmitDeckType.Crossover:
					return Format.Crossover;
				default:
					return Format.Max;
			}
		}

		public static DeckDataFromQRCode deckDataFromQRCode;

		/// <summary>
		/// Requires exactly 40 cards. Sub-class formats add the sub-class check, and MyRotation
		/// adds its card check only when the deck is not null. Avatar format always returns false,
		/// whatever the other checks gave.
		/// </summary>
		public static bool IsShowQRCode(UICardList deckViewer, IFormatBehavior formatBehavior, Format format) {
			// デッキが構築されてない場合はデッキのQRコードを表示させない。
			bool result = deckViewer.getCardNum() == 40;
			if (formatBehavior.UseSubClass) {
				result &= deckViewer.CanShowQRCodeUseSubclass();
			}
			if (format == Format.MyRotation && !deckViewer.IsDeckNull()) {
				result &= deckViewer.IsAllCardCorrectMyRotation();
			}
			if (format == Format.Avatar) {
				result = false;
			}
			return result;
		}
	}
}
