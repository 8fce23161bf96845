/*
 * Requests a rendered deck image from the deck builder server and keeps it as PNG bytes plus an
 * optional share message. A SetParameter overload fills the request with class, format and card
 * ids. The constructor registers HandleResponseData as the web request callback, so that method
 * handles the response instead of Parse. It decodes the message header, re-encodes the image and
 * then reports success.
 */
using Cute;
using LitJson;
using System;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

namespace Wizard
{
	public class GenerateDeckImageTask : BaseTask
	{
		public class GenerateDeckCodeTaskParam : BaseParam
		{
			public int clan;

			public int deck_format;

			public int[] cardID;

			public int[] phantomCardID;

			public string rotation_id;
		}

		public class GenerateDeckCodeTaskUseSubClassParam : BaseParam
		{
			public int clan;

			public int sub_clan;

			public int deck_format;

			public int[] cardID;

			public int[] phantomCardID;
		}

		private const string HEADER_TWITTER_KEY = "X-TWITTER-MESSAGE";

		/// <summary>
		/// The API path template takes a system text value as its {0} argument, and the formatted
		/// path is appended to the deck builder server base URL.
		/// </summary>
		public override string Url
		{
			get
			{
				string str = Data.SystemText.Get("System_0045");
				string arg = string.Format(ApiType.ApiList[type], str);
				return string.Format("{0}{1}", CustomPreference.GetDeckBuilderServerURL(), arg);
			}
		}

		public byte[] ImageBytes
		{
			get;
			private set;
		}

		public string TwitterMessage
		{
			get;
			private set;
		}

		public GenerateDeckImageTask()
		{
			type = ApiType.Type.GenerateDeckImage;
			CallbackOnUnityWebRequestDone = HandleResponseData;
		}

		public void SetParameter(int clan_id, GenerateDeckCodeTask.SubmitDeckType type, int[] card_id_array, string rotationId, int[] phantomCardIdList = null)
		{
			GenerateDeckCodeTaskParam generateDeckCodeTaskParam = new GenerateDeckCodeTaskParam();
			generateDeckCodeTaskParam.clan = clan_id;
			// The submit deck type enum value is sent directly as the format number.
			generateDeckCodeTaskParam.deck_format = (int)type;
			generateDeckCodeTaskParam.cardID = card_id_array;
			generateDeckCodeTaskParam.phantomCardID = phantomCardIdList;
			generateDeckCodeTaskParam.rotation_id = rotationId;
			Params = generateDeckCodeTaskParam;
		}

		/// <summary>
		/// Sub-class variant; its parameter object has no rotation_id field.
		/// </summary>
		public void SetParameter(int mainClassId, int subClassId, GenerateDeckCodeTask.SubmitDeckType type, int[] card_id_array, int[] phantomCardIdList = null)
		{
			GenerateDeckCodeTaskUseSubClassParam generateDeckCodeTaskUseSubClassParam = new GenerateDeckCodeTaskUseSubClassParam();
			generateDeckCodeTaskUseSubClassParam.clan = mainClassId;
			generateDeckCodeTaskUseSubClassParam.sub_clan = subClassId;
			generateDeckCodeTaskUseSubClassParam.deck_format = (int)type;
			generateDeckCodeTaskUseSubClassParam.cardID = card_id_array;
			generateDeckCodeTaskUseSubClassParam.phantomCardID = phantomCardIdList;
			Params = generateDeckCodeTaskUseSubClassParam;
		}

		private void HandleResponseData(UnityWebRequest www)
		{
			// The header is optional and holds base64-encoded UTF-8 text; without it
			// TwitterMessage stays unset.
			if (www.GetResponseHeaders().TryGetValue("X-TWITTER-MESSAGE", out var value))
			{
				byte[] bytes = Convert.FromBase64String(value);
				TwitterMessage = Encoding.UTF8.GetString(bytes);
			}
			SaveImageToBytes(www);
			if (CallbackOnSuccess != null)
			{
				CallbackOnSuccess(ResultCode.Success);
			}
		}

		private void SaveImageToBytes(UnityWebRequest www)
		{
			// The 1x1 size is only a starting size, because LoadImage resizes the texture to the
			// downloaded image. Encoding to PNG turns whatever image format arrived into PNG
			// bytes. The texture is destroyed right after encoding so it does not stay alive.
			Texture2D texture2D = new Texture2D(1, 1);
			texture2D.LoadImage(www.downloadHandler.data);
			ImageBytes = texture2D.EncodeToPNG();
			UnityEngine.Object.Destroy(texture2D);
		}
	}
}
