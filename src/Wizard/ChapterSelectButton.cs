/*
 * Drives one chapter entry in the chapter list scroll view. SetChapterData fills the entry once
 * from a chapter's data: header texture, number and name split from the title, clear label and the
 * maintenance grey-out. UpdateSelectStatus is then called again and again to restyle the entry as
 * selected or not and to slide it along a curve as the scroll view moves. It reads the chapter
 * data stored by SetChapterData, so that method has to run first. Clicks are forwarded to OnClick,
 * and the clear effect methods switch the clear label before and after an animation.
 */
using Cute;
using UnityEngine;

namespace Wizard
{
    public partial class ChapterSelectButton : MonoBehaviour
    {
        #region Variables        
        [SerializeField] private UIButton _button = null;
        [SerializeField] private UISprite _notSelectMask = null;
        [SerializeField] private UISprite _clearMask = null;
        [SerializeField] private UILabel _clearLabel = null;
        [SerializeField] private UILabel _chapterNo = null;
        [SerializeField] private UILabel _chapterName = null;
        [SerializeField] private UIMarquee _chapterNameMarquee = null;
        [SerializeField] private UITexture _bg = null;
        [SerializeField] private GameObject _tapEffectLocator = null;
        [SerializeField] private UIDragScrollView _dragScrollView = null;
        private StoryChapterData _chapterData = null;
        #endregion
        #region Constants
        // Position & Scale Info.
        const float CHAPTERLIST_SCALE_ACTIVE = 1f;
        /// <summary>
        /// A selected entry is drawn at full scale, full alpha and the higher depth; any other
        /// entry shrinks to 0.75, fades to 0.85 alpha and moves one depth lower.
        /// </summary>
        const float CHAPTERLIST_SCALE_NOTACTIVE = 0.75f;
        const float CHAPTERLIST_ALPHA_ACTIVE = 1f;
        const float CHAPTERLIST_ALPHA_NOTACTIVE = 0.85f;
        const int CHAPTERLIST_DEPTH_ACTIVE = 4;
        const int CHAPTERLIST_DEPTH_NOTACTIVE = 3;
        /// <summary>
        /// Base x for entries inside the curved band near the scroll center, and for entries beyond
        /// it, to which the radius is added.
        /// </summary>
        const float CHAPTERLIST_X_IN_CIRCLE = 190f;
        const float CHAPTERLIST_X_OUT_CIRCLE = 530f;
        /// <summary>
        /// Width for the number and the name together; whatever is left after the number label is
        /// the width beyond which the name scrolls.
        /// </summary>
        private const float CHAPTER_TITLE_WIDTH = 324f;
        #endregion
        #region Callback
        public System.Action OnClick { get; set; }
        #endregion

        #region Getter
        public GameObject TapEffectLocator
        {
          get { return _tapEffectLocator; }
        }
        #endregion

        #region Initialize / Setter
        void Start()
        {
            // The delegate reads OnClick when the click happens, so OnClick can be assigned after
            // Start.
            this._button.onClick.Add(new EventDelegate(()=>OnClick.Call()));
        } 

        /// <summary>
        /// Scrollviewによるドラッグ操作を有効にするか
        /// </summary>
        public void SetScrollEnable(bool enable)
        {
            this._dragScrollView.enabled = enable;
        }

        /// <summary>
        /// Clear表示を行うかどうかを設定する
        /// インスペクタ上でstatusをONにした場合もclearlabelが非表示化してしまう問題の為、
        /// clear表示非表示処理は標準の挙動を上書いている
        /// </summary>
        /// <param name="visible">Clear表示をactiveにするか</param>
        public void SetClearVisible(bool visible)
        {
            this._clearLabel.gameObject.SetActive(visible);
        }

        /// <summary>
        /// Chapterのheaderのpathを取得する
        /// </summary>
        /// <param name="chapterData">章のデータ</param>
        /// <param name="isFetch">読み込みを行うかどうか</param>
        /// <returns>ヘッダーのpath</returns>
        public static string GetHeaderPath(StoryChapterData chapterData, bool isFetch)
        {
            // The background id is padded to two digits, so id 5 gives story_chapter_header_05.
            return Cute.Toolbox.ResourcesManager.GetAssetTypePath("story_chapter_header_" + chapterData.ChapterButtonBgId.ToString("00"),
                                                    ResourcesManager.AssetLoadPathType.StoryChapterHeader, isFetch);
        }

        /// <summary>
        /// RootStoryで実際のクリア状況を適用する前にクリア演出を行うためにClearLabelを表示させるだけだが、
        /// 見た目上は術かクリアすみなので、実際のクリア状態を反映したものをここではCheckする必要はない
        /// </summary>
        public void OnStartClearEffect()
        {
            // The label's object is made active but its widget is disabled, so the label stays
            // invisible until OnFinishClearEffect enables it.
            this._clearLabel.gameObject.SetActive(true);
            this._clearLabel.enabled = false;
        }

        /// <summary>
        /// ClearEffect終了時の処理
        /// </summary>
        public void OnFinishClearEffect()
        {
            this._clearLabel.enabled = true;
        }

        /// <summary>
        /// 章ClearLabelのTransformを返す
        /// </summary>
        public Transform ClearLabelTransform { get { return this._clearLabel.transform; } }

        /// <summary>
        /// クリア状況に応じて描画を変更する
        /// </summary>
        public void UpdateClearState(StoryChapterData.ChapterClearStatus clearState)
        {
            AreaSelectUtility.SetClearLabelColor(this._clearLabel, clearState);
        }

        /// <summary>
        /// 章データを入力し、表示を更新する
        /// </summary>
        /// <param name="chapterData">章の情報</param>
        /// <param name="parent">親UI</param>
        /// <param name="scrollView">UIScrollView</param>
        public void SetChapterData(StoryChapterData chapterData, AreaSelectUI parent, UIScrollView scrollView)
        {
            // Stored for UpdateSelectStatus, which reads the clear and maintenance state from it.
            this._chapterData = chapterData;
            this._dragScrollView.scrollView = scrollView;

            // Set Background
            this._bg.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(GetHeaderPath(chapterData, true), true);
            this._bg.gameObject.SetActive(true);
            this._notSelectMask.gameObject.SetActive(false);

            this.UpdateClearState(chapterData.ClearStatus);

            // Clear Label
            this._clearLabel.gameObject.SetActive(chapterData.IsPlayedChapter);

            // chapter information
            if (chapterData.IsMaintenanceChapter)
            {
                // For Maintenance Chapter

                // Gray-out, keeping the chapter name color
                Color chapterNameColor = this._chapterName.color;
                // Greying recolors the whole entry, so the name color is saved before and restored
                // after.
                UIManager.SetObjectToGrey(this.gameObject, true);
                this._chapterName.color = chapterNameColor;

                // Text Setting
                this._chapterName.text = Data.SystemText.Get("System_0022");
                this._chapterNo.text = string.Empty;
            }
            else
            {
                // The title is split at its first space: for a title such as Ch.1 Dawn the number
                // gets Ch.1 with the trailing space and the name gets Dawn; with no space the
                // index is -1, the number is empty and the name is the whole title.
                string chapterNo = parent.GetChapterTitleStory(chapterData.ChapterId);
                int index = chapterNo.IndexOf(' ');

                // Text Setting
                this._chapterNo.text = chapterNo.Substring(0, index + 1);
                this._chapterName.text = chapterNo.Substring(index + 1);

                // The marquee scrolls only names wider than what is left of the 324 width after
                // the number label.
                this._chapterNameMarquee.SetWidthOfNeedsToScroll(CHAPTER_TITLE_WIDTH - _chapterNo.width);
                this._chapterNameMarquee.Reset();
            }
        }
        #endregion

        #region Switch Layout and Set Status

        /// <summary>
        /// Reflect a status to the display.
        /// </summary>
        public void UpdateSelectStatus(int SelectChapterIndex, int selfIndex, AreaSelectUI parent, bool isinterpscale, UIScrollView scrollView)
        {
            // Depth, alpha, scale and the mask switches all follow from whether this entry's index
            // is the selected one.
            bool isSelect = selfIndex == SelectChapterIndex;
            int depth = 0;
            float alpha = 0f;
            if (isSelect)
            {
                depth = CHAPTERLIST_DEPTH_ACTIVE;
                alpha = CHAPTERLIST_ALPHA_ACTIVE;
            }
            else
            {
                depth = CHAPTERLIST_DEPTH_NOTACTIVE;
                alpha = CHAPTERLIST_ALPHA_NOTACTIVE;
            }

            // The cleared mask needs both the parent's option and the chapter's cleared flag.
            bool isClear = parent.IsUseChapterListClearedMask && this._chapterData.IsCleared;

            // Set Alpha
            if (!this._chapterData.IsMaintenanceChapter)
            {
                // Maintenance chapters skip this block, so the grey set in SetChapterData is not
                // overwritten with white.
                Color color = new Color(1f, 1f, 1f, 1f);
                color.a = alpha;
                this._bg.color = color;
                this._notSelectMask.color = color;
                this._chapterNo.color = color;
                this._chapterName.color = color;
                // clearlabelはアルファ値を変更しない場合ordercolorを表示させるような挙動がある為、設定する
                this._clearLabel.color = color;
            }
            // Switch: Display when Active or FadeOut
            if (this._bg.gameObject.activeSelf != isSelect)
            {
                // Compared with the current state so that the marquee is started or reset only
                // when the selection actually changes.
                this._bg.gameObject.SetActive(isSelect);
                this.SetMarqueeEnable(isSelect);
            }
            // Switch: GrayOut when FadeIn
            if (this._notSelectMask.gameObject.activeSelf == isSelect)
            {
                this._notSelectMask.gameObject.SetActive(!isSelect);
            }
            // Switch : クリア済みのとき、表示させる
            if (this._clearMask.gameObject.activeSelf != isClear)
            {
                this._clearMask.gameObject.SetActive(isClear);
            }
            // Update Scale
            this.UpdateInterpsScale(isinterpscale, isSelect);

            // Update Position
            Vector3 position = this.transform.localPosition;

            // Distance from the scroll center combines the entry's y with the scroll view's
            // offset. Within a radius of 200 the entry follows a circle stretched 2.5 times: at
            // distance 0 x is 190; at 120 the root is 160, giving 190 + 40 * 2.5 = 290; at 200 or
            // more x is 730.
            float posY = Mathf.Abs(position.y + scrollView.transform.localPosition.y);
            float radius = 200;
            if (posY < radius)
            {
                float offsetX = radius - Mathf.Sqrt(radius * radius - posY * posY);
                offsetX *= 2.5f;
                position.x = CHAPTERLIST_X_IN_CIRCLE + offsetX;
            }
            else
            {
                position.x = CHAPTERLIST_X_OUT_CIRCLE + radius;
            }
            this.transform.localPosition = position;

            // Update Depth
            this._bg.depth = depth;
            this._notSelectMask.depth = depth;
        }

        /// <summary>
        /// 章名表示のMarqueeEnableを設定する
        /// 初期状態でアクティブの場合がある為、設定用のメソッドを持つ
        /// </summary>
        public void SetMarqueeEnable(bool enable)
        {
            if(enable)
            {
                this._chapterNameMarquee.StartMarquee();
            }
            else
            {
                this._chapterNameMarquee.Reset();
            }
        }
        #endregion

        #region LayoutUpdate
        /// <summary>
        /// Linear Interpolation processing Scale.
        /// Set to directly specify when there is no scale animation.
        /// </summary>
        void UpdateInterpsScale(bool isinterpscale, bool isSelected)
        {
            // With interpolation, x moves toward the target by Time.deltaTime each frame, one unit
            // per second, so going from 0.75 to 1 takes about a quarter second and stops at the
            // target; y copies x and z is left alone. Without interpolation both jump straight to
            // the target.
            float scale = isSelected ? CHAPTERLIST_SCALE_ACTIVE : CHAPTERLIST_SCALE_NOTACTIVE;
            Vector3 localScale;

            if (isinterpscale)
            {
                localScale = this.transform.localScale;
                if (localScale.x < scale)
                {
                    localScale.x += Time.deltaTime;

                    if (localScale.x >= scale)
                    {
                        localScale.x = scale;
                    }
                }
                else if (localScale.x > scale)
                {
                    localScale.x -= Time.deltaTime;

                    if (localScale.x <= scale)
                    {
                        localScale.x = scale;
                    }
                }
                localScale.y = localScale.x;

                this.transform.localScale = localScale;
            }
            else
            {
                localScale = this.transform.localScale;
                localScale.x = scale;
                localScale.y = scale;
                this.transform.localScale = localScale;
            }
        }
        #endregion
    }
}
