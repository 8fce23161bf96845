using Cute;

namespace Wizard
{
	/// <summary>
	/// デッキコード発行: sends a deck to the deck builder server and receives its share code
	/// (Data.GenerateDeckCode.deck_code).
	/// </summary>
	public class GenerateDeckCodeTask : BaseTask
	{
		/// <summary>
		/// The deck's kind as the deck builder takes it (deck_format); the numbers are sent as they
		/// are.
		/// </summary>
		public enum SubmitDeckType
		{
			NORMAL = 1,
			TWO_PICK = 2,
			TWO_PICK_CHAOS = 3,
			Rival = 4,
			EnhanseRival = 5,
			Crossover = 6,
		}

		public class GenerateDeckCodeTaskParam : BaseParam
		{
			public int clan;
			public int deck_format;
			public int[] cardID;
		}

		public override string Url
		{
			get { return string.Format("{0}{1}", CustomPreference.GetDeckBuilderServerURL(), ApiType.ApiList[type]); }
		}

		public GenerateDeckCodeTask()
		{
			type = ApiType.Type.GenerateDeckCode;
		}

		public void SetParameter(int clanId, SubmitDeckType deckType, int[] cardIds)
		{
			GenerateDeckCodeTaskParam param = new GenerateDeckCodeTaskParam();
			param.clan = clanId;
			param.deck_format = (int)deckType;
			param.cardID = cardIds;
			Params = param;
		}

		protected override int Parse()
		{
			int ret = base.Parse();
			if (ret != eErrorCode.NORMAL)
			{
				return ret;
			}
			Data.GenerateDeckCode = new GenerateDeckCodeDetail();
			Data.GenerateDeckCode.deck_code = ResponseData["data"]["deck_code"].ToString();
			return ret;
		}
	}

	/// <summary>
	/// The share code the deck builder answered.
	/// </summary>
	public class GenerateDeckCodeDetail
	{
		public string deck_code = "";
	}

	public partial class Data
	{
		public static GenerateDeckCodeDetail GenerateDeckCode = new GenerateDeckCodeDetail();
	}
}
