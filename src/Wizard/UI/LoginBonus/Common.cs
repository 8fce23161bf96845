/*
 * @file 	ログインボーナス共通
 * @date	2014/12/24(水)
 * @memo	会話UIオブジェクトに対してつける
 */
using UnityEngine;
using System.Collections;
using Wizard.Scripts.Network.Data.TaskData.Arena;
using Wizard.UI.LoginBonus;

namespace Wizard.UI.LoginBonus
{
	using Wizard.Scripts.Network.Data.TaskData.Arena;
    /// <summary>
    /// Runs the parts of the login bonus screen that every sequence shares: a title label, a skip
    /// button, a touch prompt whose alpha is tweened, and a panel that slides in to announce the
    /// next reward. LoginBonusUI holds one instance and calls these methods between the Normal and
    /// Special sequences. ShowTitleLabel and DisplayNextInfo are coroutines, so a MonoBehaviour
    /// must start them.
    /// </summary>
    public class Common : MonoBehaviour
    {
        [SerializeField]
        private UILabel _label_title;

        [SerializeField]
        private GameObject _obj_skipBtn;

        [SerializeField]
        private UILabel _label_skipBtn;

        [SerializeField]
        private GameObject _obj_touchRoot;

        [SerializeField]
        private UILabel _label_touch;

        [SerializeField]
        private UIPanel _panel_nextInfoRoot;

        [SerializeField]
        private UISprite _sprite_nextInfo;

        [SerializeField]
        private UILabel _label_nextInfo;

        /// <summary>
        /// Move-in timing: the next-info panel slides from x = 1500 to 0 over 0.5 s while it fades
        /// to alpha 1.
        /// </summary>
        private const float NEXTLABEL_MOVEIN_SEC = 0.5f;
        private const iTween.EaseType NEXTLABEL_MOVEIN_EASETYPE = iTween.EaseType.easeInOutExpo;
        private static readonly Vector3 NEXTLABEL_POS_FRAMEIN = new Vector3(1500f, 0f, 0f);

        /// <summary>
        /// Move-out timing: the panel slides from x = 0 to -1500 over 0.3 s while it fades to alpha
        /// 0.
        /// </summary>
        private const float NEXTLABEL_MOVEOUT_SEC = 0.3f;
        private const iTween.EaseType NEXTLABEL_MOVEOUT_EASETYPE = iTween.EaseType.easeInOutExpo;
        private static readonly Vector3 NEXTLABEL_POS_FRAMEOUT = new Vector3(-1500f, 0f, 0f);

        /// <summary>
        /// Hold time after the move-in. With the first 0.1 s wait, the move-out begins 0.1 + 0.5 +
        /// 1.5 = 2.1 s after DisplayNextInfo starts, so the whole cut-in lasts 2.4 s.
        /// </summary>
        private const float NEXTLABEL_MOVEWAIT_SEC = 1.5f;

        /// <summary>
        /// Taken from the touch label in Awake. ActivateTouchObject rewrites its from and to values
        /// before each play.
        /// </summary>
        private TweenAlpha _tweenAlpha_touchLabel;

        void Awake()
        {
            SystemText SystemText = Data.SystemText;

            _label_skipBtn.text = SystemText.Get("Scenario_0003");
            _label_touch.text = SystemText.Get("Common_0146");

            // GetComponent gives null when the component is absent, so ActivateTouchObject needs a
            // TweenAlpha on the touch label's object.
            _tweenAlpha_touchLabel = _label_touch.gameObject.GetComponent<TweenAlpha>();

            // Kept hidden until DisplayNextInfo shows it.
            _panel_nextInfoRoot.gameObject.SetActive(false);
        }

        /// <summary>
        /// Sets the text and makes the title invisible. ShowTitleLabel then fades it from its
        /// current alpha to 1, so without this call first there may be no visible fade.
        /// </summary>
        public void SetTitleLabel(string text)
        {
            _label_title.text = text;
            _label_title.alpha = 0f;
        }

        /// <summary>
        /// タイトルテキストを出現させる
        /// </summary>
        public IEnumerator ShowTitleLabel(float time_0, float time_1)
        {
            // The current local position is taken as the resting spot. The label jumps 100 units
            // above it, eases down to 10 above while fading in over time_0, then settles onto it
            // over time_1. Example: rest y = 0 gives 100 → 10 → 0.
            Vector3 pos = _label_title.transform.localPosition;

            _label_title.transform.localPosition = (pos + Vector3.up * 100f);

            TweenAlpha.Begin(_label_title.gameObject, time_0, 1f);
            iTween.MoveTo(_label_title.gameObject, iTween.Hash(
                "y", pos.y + 10f,
                "time", time_0,
                "islocal", true,
                "easetype", iTween.EaseType.easeOutQuad
            ));

            yield return new WaitForSeconds(time_0);

            // Snapping to exactly 10 above rest makes the settle move always start from the same
            // point.
            _label_title.transform.localPosition = (pos + Vector3.up * 10f);
            // The coroutine ends right after starting this move, so a caller that yields on it
            // resumes before the settle finishes.
            iTween.MoveTo(_label_title.gameObject, iTween.Hash(
                "y", pos.y,
                "time", time_1,
                "islocal", true,
                "easetype", iTween.EaseType.easeOutQuad
            ));
        }

        /// <summary>
        /// スキップボタンにコールバックをセットする
        /// </summary>
        public void SetCallbackToSkipBtn(System.Action callback)
        {
            // The handler is assigned with =, not added, so each call replaces the previous skip
            // callback. The clicked GameObject is ignored.
            UIEventListener.Get(_obj_skipBtn).onClick = delegate (GameObject g)
            {
                callback();
            };
        }

        /// <summary>
        /// スキップボタンを出現させる
        /// </summary>
        public void ActivateSkipBtn()
        {
            _obj_skipBtn.SetActive(true);
        }

        /// <summary>
        /// スキップボタンを消滅させる
        /// </summary>
        public void InactivateSkipBtn()
        {
            _obj_skipBtn.SetActive(false);
        }

        /// <summary>
        /// タッチ後に行う動作を促すオブジェクトを出現させる
        /// </summary>
        public void ActivateTouchObject()
        {
            _obj_touchRoot.SetActive(true);

            // from and to are first sorted so that from holds the lower alpha. They are then
            // reassigned by direction: Forward gets low→high, any other direction gets high→low.
            // Example: from 1, to 0.2, Forward → from 0.2, to 1.
            float from = _tweenAlpha_touchLabel.from;
            float to = _tweenAlpha_touchLabel.to;

            if (from > to)
            {
                float temp = from;
                from = to;
                to = temp;
            }

            bool is_dir = (_tweenAlpha_touchLabel.direction == AnimationOrTween.Direction.Forward);

            _tweenAlpha_touchLabel.from = is_dir ? from : to;
            _tweenAlpha_touchLabel.to = is_dir ? to : from;

            // Resetting to the beginning makes each activation replay the tween from its start
            // value instead of resuming where the last run stopped.
            _tweenAlpha_touchLabel.ResetToBeginning();
            _tweenAlpha_touchLabel.PlayForward();
        }

        /// <summary>
        /// タッチ後に行う動作を促すオブジェクトを消滅させる
        /// </summary>
        public void InactivateTouchObject()
        {
            // Only the root is hidden. The tween is left as it is, and the next
            // ActivateTouchObject restarts it.
            _obj_touchRoot.SetActive(false);
        }

        /// <summary>
        /// ログインボーナスの説明画面に出る次回情報を表示し始める
        /// </summary>
        public IEnumerator DisplayNextInfo(Reward nextReward)
        {
            // Plays the cut-in: the panel slides in from the right and fades in while the sprite
            // unfolds vertically from 0.01 to 1, then holds, slides out to the left while folding
            // back, and is deactivated. Each iTween.Stop before a new tween clears any move still
            // running from an earlier call.
            _panel_nextInfoRoot.gameObject.SetActive(true);

            // The goods name and the amount are passed as arguments to the localized text, so
            // nextReward and its UserGoodsData must be set.
            _label_nextInfo.text = Data.SystemText.Get("LoginBonus_0002", nextReward.UserGoodsData.Name, nextReward.num.ToString());
            _panel_nextInfoRoot.transform.localPosition = NEXTLABEL_POS_FRAMEIN;
            _panel_nextInfoRoot.alpha = 0f;
            TweenAlpha.Begin(_panel_nextInfoRoot.gameObject, NEXTLABEL_MOVEIN_SEC, 1f);
            iTween.Stop(_panel_nextInfoRoot.gameObject);
            iTween.MoveTo(_panel_nextInfoRoot.gameObject, iTween.Hash(
                "islocal", true,
                "x", 0f,
                "time", NEXTLABEL_MOVEIN_SEC,
                "easetype", NEXTLABEL_MOVEIN_EASETYPE
            ));

            _sprite_nextInfo.transform.localScale = new Vector3(1f, 0.01f, 1f);
            iTween.Stop(_sprite_nextInfo.gameObject);
            iTween.ScaleTo(_sprite_nextInfo.gameObject, iTween.Hash(
                "y", 1f,
                "time", NEXTLABEL_MOVEIN_SEC,
                "easetype", NEXTLABEL_MOVEIN_EASETYPE
            ));

            // The cut-in sound plays 0.1 s after the slide starts. The following 2.0 s wait puts
            // the move-out 2.1 s from the start.
            yield return new WaitForSeconds(0.1f);

            SoundMgr soundMgr = GameMgr.GetIns().GetSoundMgr();
            soundMgr.PlaySe(Se.TYPE.SYS_MAP_CUTIN_TEXT, false);

            yield return new WaitForSeconds(NEXTLABEL_MOVEIN_SEC + NEXTLABEL_MOVEWAIT_SEC);

            TweenAlpha.Begin(_panel_nextInfoRoot.gameObject, NEXTLABEL_MOVEOUT_SEC, 0f);
            iTween.Stop(_panel_nextInfoRoot.gameObject);
            iTween.MoveTo(_panel_nextInfoRoot.gameObject, iTween.Hash(
                "islocal", true,
                "x", NEXTLABEL_POS_FRAMEOUT.x,
                "time", NEXTLABEL_MOVEOUT_SEC,
                "easetype", NEXTLABEL_MOVEOUT_EASETYPE
            ));

            // The scale is reset to full before the fold, so the fold starts from 1 even if the
            // unfold was cut short.
            _sprite_nextInfo.transform.localScale = Vector3.one;
            iTween.Stop(_sprite_nextInfo.gameObject);
            iTween.ScaleTo(_sprite_nextInfo.gameObject, iTween.Hash(
                "y", 0.01f,
                "time", NEXTLABEL_MOVEOUT_SEC,
                "easetype", NEXTLABEL_MOVEOUT_EASETYPE
            ));

            soundMgr.PlaySe(Se.TYPE.SYS_MAP_CUTIN_TEXT, false);

            yield return new WaitForSeconds(NEXTLABEL_MOVEOUT_SEC);

            // Deactivation waits out the 0.3 s exit so the panel is not removed mid-slide.
            _panel_nextInfoRoot.gameObject.SetActive(false);
        }

        /// <summary>
        /// ログインボーナスの説明画面に出る次回情報を隠す
        /// </summary>
        public void HideNextInfo()
        {
            // Cancels the panel at once by hiding it, stopping the tweens of both the panel and
            // the sprite, and zeroing alpha. This does not stop a DisplayNextInfo coroutine that
            // is still running.
            _panel_nextInfoRoot.gameObject.SetActive(false);
            iTween.Stop(_panel_nextInfoRoot.gameObject);
            iTween.Stop(_sprite_nextInfo.gameObject);
            _panel_nextInfoRoot.alpha = 0f;
        }
    }
}
