namespace Wizard
{
	/// <summary>
	/// 規約に同意するタスク
	/// </summary>
	public class AcceptAgreementTask : BaseTask
	{
		/// <summary>
		/// 同意した規約の種類
		/// </summary>
		AcceptAgreementTask.Type _agreedType;
		
		/// <summary>
		/// Tos のID
		/// </summary>
		public static int _tosId;

		/// <summary>
		/// プライバシーポリシーのID
		/// </summary>
		public static int _privacyPolicyId;
		
		/// <summary>
		/// 青少年未成年ポリシーのID
		/// </summary>
		public static int KorAuthorityId;
		
		/// <summary>
		/// 規約種類一覧
		/// </summary>
		public enum Type
		{
			/// <summary>
			/// 利用規約
			/// </summary>
			TOS = 1,
			/// <summary>
			/// プライバシーポリシー
			/// </summary>
			PrivacyPolicy = 2,
			
			/// <summary>
			/// 青少年未成年ポリシー
			/// </summary>
			KorAuthority = 3
		}
		
		/// <summary>
		/// 同意した規約の種類
		/// </summary>
		private class Param : BaseParam
		{
			/// <summary>
			/// 規約の種類
			/// </summary>
			public int agreement_type;
			
			/// <summary>
			/// 規約のID
			/// </summary>
			public int agreement_id;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public AcceptAgreementTask()
		{
			this.type = ApiType.Type.AcceptAgreement;
		}

		/// <summary>
		/// パラメーターの設定
		/// </summary>
		/// <param name="agreedType">同意した規約の種類</param>
		public void SetParameter(AcceptAgreementTask.Type agreedType)
		{
			// Kept so Parse knows which agreement state to mark once the server accepts.
			_agreedType = agreedType;
			Param param = new Param();
			// The enum values 1 to 3 are sent as agreement_type.
			param.agreement_type = (int)agreedType;

			// IDs come from the static fields, which must be set first. A type not listed here
			// leaves agreement_id at 0.
			switch ( agreedType ) {
			case AcceptAgreementTask.Type.TOS:
				param.agreement_id = _tosId;
				break;

			case AcceptAgreementTask.Type.PrivacyPolicy:
				param.agreement_id = _privacyPolicyId;
				break;

				case AcceptAgreementTask.Type.KorAuthority:
				param.agreement_id = KorAuthorityId;
				break;
			}

			this.Params = param;
		}

		/// <summary>
		/// サーバーからのレスポンスをパースする
		/// </summary>
		/// <returns>パース結果(正常か)</returns>
		protected override int Parse()
		{
			int ret = base.Parse();
			// Any result other than 1 is passed back unchanged, and no local agreement state is
			// touched.
			if (ret != ReturnCodeDef.Success) {
				return ret;
			}
			// Only the state of the agreed type is set to Agreed.
			switch (_agreedType) {
			case AcceptAgreementTask.Type.TOS:
				PlayerStaticData._tosAgreementState = PlayerStaticData.AgreementState.Agreed;
				break;
			case AcceptAgreementTask.Type.PrivacyPolicy:
				PlayerStaticData._privacyPolicyAgreementState = PlayerStaticData.AgreementState.Agreed;
				break;

			case AcceptAgreementTask.Type.KorAuthority:
				PlayerStaticData.KorAuthorityAgreementState = PlayerStaticData.AgreementState.Agreed;
				break;
			}
			return ret;
		}
	}
}
