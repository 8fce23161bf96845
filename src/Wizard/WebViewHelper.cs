using System;
using Cute;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// Opens the game's web pages (notices, help, terms, rates...) in a dialog, and outside links
    /// in the system browser. The pages live on the application server; the dialog names the
    /// page's address, and its buttons run the caller's actions.
    /// </summary>
    public class WebViewHelper : MonoBehaviour
    {
        public enum WebViewType
        {
            None = 0,
            NONE = None,
            INFO,
            HELP,
            TOS,
            PRIVACY_POLICY,
            LEGALTEXT,
            FUND_SETTLEMENT,
            COPYRIGHT,
            KOREA_CRYSTAL_PAGE,
            KOR_AUTHORITY,
            SEALED_GACHARATE,
            TELECOMMUNICATION_POLICY,
        }

        public enum UrlType
        {
            FACEBOOK,
            GAME_GUIDE,
            NICONICO,
            NICONICO_PUBLISH,
        }

        private DialogBase _webViewDialog;

        /// <summary>The address of the page last opened, or null.</summary>
        public string CurrentUrl { get; private set; }

        public bool IsOpen
        {
            get { return _webViewDialog != null; }
        }

        /// <summary>Whether a web view dialog is on screen now.</summary>
        public bool IsOpenWebViewDialog()
        {
            return IsOpen;
        }

        /// <summary>The path of a page type under the application server's web pages.</summary>
        public static string GetPagePath(WebViewType type)
        {
            switch (type)
            {
                case WebViewType.INFO: return "information";
                case WebViewType.HELP: return "help";
                case WebViewType.TOS: return "terms";
                case WebViewType.PRIVACY_POLICY: return "privacy_policy";
                case WebViewType.LEGALTEXT: return "legal";
                case WebViewType.FUND_SETTLEMENT: return "fund_settlement";
                case WebViewType.COPYRIGHT: return "copyright";
                case WebViewType.KOREA_CRYSTAL_PAGE: return "crystal_kr";
                case WebViewType.KOR_AUTHORITY: return "authority_kr";
                case WebViewType.SEALED_GACHARATE: return "gacha_rate/sealed";
                case WebViewType.TELECOMMUNICATION_POLICY: return "telecommunication_policy";
                default: return string.Empty;
            }
        }

        public static string GetPageUrl(string path)
        {
            return CustomPreference.GetApplicationServerURL() + "web/" + path;
        }

        public void OpenWebView(WebViewType type, Action<DialogBase> onCreateDialog = null, Action onClose = null, Action onPushBlueButton = null, Action onPushGrayButton = null)
        {
            if (type == WebViewType.None)
            {
                return;
            }
            OpenDialog(GetPageUrl(GetPagePath(type)), onCreateDialog, onClose, onPushBlueButton, onPushGrayButton);
        }

        /// <summary>A notice of the management site, by its id.</summary>
        public void OpenAnnounceWebView(string announceId, Action<DialogBase> onCreateDialog = null)
        {
            OpenDialog(GetPageUrl("announce/" + announceId), onCreateDialog, null, null, null);
        }

        public void OpenWebviewWithPageId(string pageId)
        {
            OpenDialog(GetPageUrl("page/" + pageId), null, null, null, null);
        }

        /// <summary>
        /// An address given in full (a limited banner's page). isLimited keeps the page inside the
        /// dialog.
        /// </summary>
        public void OpenWebViewDirectly(string url, bool isLimited)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }
            OpenDialog(url, null, null, null, null);
        }

        public void OpenGachaRateWebView(int packId, int category)
        {
            OpenDialog(GetPageUrl("gacha_rate/" + packId + "?category=" + category), null, null, null, null);
        }

        /// <summary>An outside address, in the system browser.</summary>
        public void OpenUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }
            CurrentUrl = url;
            Application.OpenURL(url);
        }

        /// <summary>Asks before leaving the game for an outside page of the kind.</summary>
        public void CreateOpenURLWindow(UrlType type)
        {
            string url = GetOutsideUrl(type);
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose(true);
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialog.SetText(url);
            dialog.onPushButton1 = () => OpenUrl(url);
        }

        public static string GetOutsideUrl(UrlType type)
        {
            switch (type)
            {
                case UrlType.GAME_GUIDE: return GetPageUrl("guide");
                default: return GetPageUrl("link/" + type.ToString().ToLowerInvariant());
            }
        }

        /// <summary>Runs the action once nothing else is shown over the screen.</summary>
        public void PrepareOpenUrl(Action onReady)
        {
            DestroyWebView();
            if (onReady != null)
            {
                onReady();
            }
        }

        public void DestroyWebView()
        {
            if (_webViewDialog != null)
            {
                _webViewDialog.Close();
                _webViewDialog = null;
            }
            CurrentUrl = null;
        }

        private void OpenDialog(string url, Action<DialogBase> onCreateDialog, Action onClose, Action onPushBlueButton, Action onPushGrayButton)
        {
            DestroyWebView();
            CurrentUrl = url;
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose(true);
            dialog.SetSize(DialogBase.Size.L);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
            dialog.SetText(url);
            _webViewDialog = dialog;
            if (onCreateDialog != null)
            {
                onCreateDialog(dialog);
            }
            if (onPushBlueButton != null)
            {
                dialog.onPushButton1 = onPushBlueButton;
            }
            if (onPushGrayButton != null)
            {
                dialog.onPushButton2 = onPushGrayButton;
            }
            dialog.OnClose = () =>
            {
                if (_webViewDialog == dialog)
                {
                    _webViewDialog = null;
                    CurrentUrl = null;
                }
                if (onClose != null)
                {
                    onClose();
                }
            };
        }
    }
}
