// Stand-in for Unity's Sign in with Apple package (the component beside the package's UserInfo): there is no Apple account service here, so every login answers with the error of a request that was not handled.

namespace UnityEngine.SignInWithApple
{
	public class SignInWithApple : MonoBehaviour
	{
		public struct CallbackArgs
		{
			public UserCredentialState credentialState;
			public UserInfo userInfo;
			public string error;
		}

		public delegate void Callback(CallbackArgs args);

		public void Login(Callback callback)
		{
			CallbackArgs args = new CallbackArgs();
			args.credentialState = UserCredentialState.NotFound;
			args.error = "NOT_HANDLED: Sign in with Apple is not available on this platform.";
			args.userInfo = new UserInfo { error = args.error, userDetectionStatus = UserDetectionStatus.Unsupported };
			if (callback != null) callback(args);
		}
	}
}
