/*
 * Holds what a Sign in with Apple request reports: a credential state, a real-user detection
 * status, and a struct of public fields for identity, token and error text.
 */
namespace UnityEngine.SignInWithApple
{
	public enum UserCredentialState
	{
		Revoked,
		Authorized,
		NotFound                                //	ログイン無
	}
	public enum UserDetectionStatus
	{
		LikelyReal,								//	通常
		Unknown,								//	情報が少ないから判断できない
		Unsupported,							//	デバイス未対応
	}
	public struct UserInfo
	{
		public	string				userId;				//	ユーザID
		public	string				email;				//	E-mail
		public	string				displayName;		//	表示名		初めてログインした時はあるけど別の端末でログインした時は空白になる
		public	string				idToken;			//	IDトークン
		public	string				error;				//	エラー
		public	UserDetectionStatus	userDetectionStatus;
	}
}
