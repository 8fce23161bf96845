/*
 * Handles Sign in with Apple. Start adds the SignInWithApple component, and Login stores the
 * caller's success and error callbacks and starts the sign-in. OnLogin then sends the id token to
 * the success callback, or an Error value to the error callback. StartLoginForUnderIos13 opens the
 * authorization page in the app's web view instead. It builds the query from the service id, a
 * callback address, and a request for a code and an id token posted back as a form.
 */
using System;
using UnityEngine;
using UnityEngine.SignInWithApple;

namespace Wizard
{
    public class AppleLogin : MonoBehaviour
    {
        public enum Error
        {
            /// <summary>
            /// Values count up from 1000. OnLogin picks an error by finding its name inside the
            /// returned error text.
            /// </summary>
            UNKNOWN = 1000,
            CANCELED,
            INVALID_RESPONSE,
            NOT_HANDLED,
            FAILED,
        }

        private const string CLIENT_ID = "YOUR_APPLE_SERVICE_ID";
        private const string RESPONSE_TYPE = "code%20id_token";
        private const string RESPONSE_MODE = "form_post";

        private SignInWithApple _siwa;
        private Action<string> _onSuccess;
        private Action<Error> _onError;

        public void Start()
        {
            // Login uses this component, so Start must run before Login is called.
            _siwa = NGUITools.AddMissingComponent<SignInWithApple>(this.gameObject);
        }

        public void Login(Action<string> onSuccess, Action<Error> onError)
        {
            // Each call overwrites the callbacks, so only the latest caller is told the result.
            _onSuccess = onSuccess;
            _onError = onError;
            _siwa.Login(OnLogin);
        }

        private void OnLogin(SignInWithApple.CallbackArgs args)
        {
            if (!string.IsNullOrEmpty(args.error))
            {
                if(_onError != null)
                {
                    // WebView(safari)からの戻り先が独自スキームの場合、cancelError-> "The user did not complete the authorization flow."など
                    // エラー内容によって、Loginボタンの再表示が望ましいので、
                    // args.errorで返ってきた文字列にAppleLogin.Errorが含まれているかで判定する
                    var errors = (AppleLogin.Error[])Enum.GetValues(typeof(AppleLogin.Error));
                    Error resultError;
                    // Names are checked in enum order and the first one found wins. For example,
                    // text that contains both CANCELED and FAILED reports CANCELED.
                    foreach (var error in errors)
                    {
                        if (args.error.Contains((error.ToString())))
                        {
                            resultError = error;
                            _onError(resultError);
                            return;
                        }
                    }
                    
                    // 該当するエラーが無い場合はUNKNOWNを通知
                    _onError(Error.UNKNOWN);
                }
                // If there is no error callback, the error is dropped and the success callback is
                // not called.
                return;
            }

            var userInfo = args.userInfo;
            // Only the id token is passed on, and a missing success callback is skipped.
            _onSuccess?.Invoke(userInfo.idToken);
        }

        public static void StartLoginForUnderIos13()
        {
            var returnUrl = "https://login.example/app/appleid/callback";
            // Query values are joined as they are, with no further encoding. RESPONSE_TYPE already
            // holds its space encoded as %20.
            var url = "https://appleid.apple.com/auth/authorize" +
                "?client_id=" + CLIENT_ID +
                "&redirect_uri=" + returnUrl +
                "&response_type=" + RESPONSE_TYPE +
                "&response_mode=" + RESPONSE_MODE;
            
            var webViewHelper = UIManager.GetInstance().WebViewHelper;
            webViewHelper.OpenUrl(url);
        }
    }
}
