/*
 * Fetches the card master. The constructor sends the caller's card master hash, and Parse
 * base64-decodes data.card_master, gunzips it with BestHTTP's GZipStream, reads the bytes as UTF-8
 * and keeps the parsed JsonData in CardMasterJsonData.
 */
using System;
using LitJson;

namespace Wizard
{
	public class GetCardMasterTask : BaseTask
	{
		/// <summary>
		/// カードマスタ用のJSONデータ
		/// </summary>
		public JsonData CardMasterJsonData { get; private set; }
		
		public GetCardMasterTask(string cardMasterHash) 
		{
			type = ApiType.Type.GetCardMaster;
			Params = new CardMasterTaskParam(cardMasterHash);
		}

		protected override int Parse()
		{
			var result = base.Parse();
			// On failure CardMasterJsonData is not set.
			if(result != ReturnCodeDef.Success)
			{
				return result;
			}
			
			// The card master is base64 encoded
			byte[] decodedBytes = Convert.FromBase64String(ResponseData["data"]["card_master"].ToString());
			// decoded bytes to string, decompression included
			string responseString = System.Text.Encoding.UTF8.GetString(BestHTTP.Decompression.Zlib.GZipStream.UncompressBuffer(decodedBytes));
			// Save for later use elsewhere
			CardMasterJsonData = JsonMapper.ToObject(responseString);
			
			return result;
		}
		
		public class CardMasterTaskParam : BaseParam
		{
			public string card_master_hash { get; private set; }
			
			public CardMasterTaskParam(string cardMasterHash)
			{
				card_master_hash = cardMasterHash;
			}
		}
	}
}
