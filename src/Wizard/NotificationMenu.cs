/*
 * Notice menu in which every button first plays the decide sound effect. Most buttons then open a
 * web view page. The rating button instead opens a close-only dialog built from a prefab. Awake
 * sets visibility once: the rating button appears only for the Korean text language, and the
 * telecommunications button starts hidden.
 */
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// お知らせメニュー
    /// </summary>
    public class NotificationMenu : UIBase
    {
        //--------------------
        // SerializeField

        [SerializeField]
        private GameObject _ratingPrefab;

        /// <summary>
        /// Shown only when the text language setting equals the Korean language type's name.
        /// </summary>
        [SerializeField]
        private GameObject _ratingButton;

        /// <summary>
        /// 電気通信事業者情報ボタン
        /// </summary>
        [SerializeField]
        private GameObject _telecommunicationPolicy;
        
        //--------------------
        // Unity Event

        private void Awake()
        {
            if (Cute.CustomPreference.GetTextLanguage() == Global.LANG_TYPE.Kor.ToString())
            {
                _ratingButton.SetActive(true);
            }
            else
            {
                _ratingButton.SetActive(false);
            }

            // 非表示設定
            _telecommunicationPolicy.SetActive(false);
        }

        //--------------------
        // Public Method

        /// <summary>
        /// 「利用規約」ボタン押下
        /// </summary>
        public void OnBtnTOS()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
            UIManager.GetInstance().WebViewHelper.OpenWebView(WebViewHelper.WebViewType.TOS);
        }

        /// <summary>
        /// 「著作権表記」ボタン押下
        /// </summary>
        public void OnBtnCopyright()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
            UIManager.GetInstance().WebViewHelper.OpenWebView(WebViewHelper.WebViewType.COPYRIGHT);
        }

        /// <summary>
        /// 「プライバシーポリシー」ボタン押下
        /// </summary>
        public void OnBtnPrivacyPolicy()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
            UIManager.GetInstance().WebViewHelper.OpenWebView(WebViewHelper.WebViewType.PRIVACY_POLICY);
        }

        /// <summary>
        /// 「Rating」ボタン押下
        /// </summary>
        public void OnBtnRating()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);

            // The menu expects its direct parent to carry a DialogBase. That dialog is hidden
            // while the rating dialog is open, so only the rating dialog is on screen.
            var parentDialog = transform.parent.GetComponent<DialogBase>();
            parentDialog.SetDisp(false);

            var dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetTitleLabel(Data.SystemText.Get("System_0049"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
            dialog.ResetBackViewAlpha();
            // Closing the rating dialog shows the parent dialog again. Without this the menu would
            // stay hidden after the rating dialog closes.
            dialog.OnClose = () => { parentDialog.SetDisp(true); };

            // 中身を追加
            var obj = Instantiate(_ratingPrefab);
            // Each press makes a fresh copy of the rating prefab and places it as the dialog's
            // content.
            dialog.SetObj(obj);
        }

        /// <summary>
        /// 「電気通信事業者情報」ボタン押下
        /// </summary>
        public void OnBtnTelecommunications()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
            UIManager.GetInstance().WebViewHelper.OpenWebView(WebViewHelper.WebViewType.TELECOMMUNICATION_POLICY);
        }
    }
}
