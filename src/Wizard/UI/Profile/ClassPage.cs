/*
 * Builds the class tab of the profile screen. Create clones one item per class id 1 to 8 from a
 * hidden template, keys the items by class id, and registers three page callbacks that set panel
 * depths and fade the page or single class items in and out. Init needs the items and main script
 * reference from Create. It queues every class's level-base and character texture into one group
 * load and keeps the main script locked until the load callback has handed textures and class data
 * to each item. Final starts a reset of every item's skin selection and yields until none is still
 * resetting, unless the page was already destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using Cute;
using UnityEngine;
using Wizard.UI.Dialog.ImageSelection;

namespace Wizard.UI.Profile
{
    /// <summary>
    /// プロフィール画面 クラスタブの管理
    /// </summary>
    public class ClassPage : Page
    {
        /// <summary>
        /// このページのパネル
        /// </summary>
        [SerializeField]
        private UIPanel _panel;

        /// <summary>
        /// ページ表示用TweenAlpha
        /// </summary>
        [SerializeField]
        private TweenAlpha _tweenAlpha;

        /// <summary>
        /// スキン切り替えボタン
        /// </summary>
        [SerializeField]
        private GameObject _obj_skinChangeBtn;

        /// <summary>
        /// スキン切り替えボタンラベル
        /// </summary>
        [SerializeField]
        private UILabel _label_skinChangeBtn;

        /// <summary>
        /// 右上の次のランクまで必要な経験値のラベル
        /// </summary>
        [SerializeField]
        private UILabel _label_headline_nextExp;

        /// <summary>
        /// 右上の次のランクまで必要な経験値
        /// </summary>
        [SerializeField]
        private UILabel _label_nextExp;
        
        /// <summary>
        /// ゲージパーツ
        /// </summary>
        [SerializeField]
        private UIGauge _sprite_expGauge;
        
        /// <summary>
        /// 右上の累計勝利数ラベル
        /// </summary>
        [SerializeField]
        private UILabel _label_headline_winNum;

        /// <summary>
        /// 累計勝利数
        /// </summary>
        [SerializeField]
        private UILabel _label_winNum;

        /// <summary>
        /// クラスページアイテムを指定し、設置するレイヤー
        /// </summary>
        [SerializeField]
        private GameObject _obj_itemListRoot;

        /// <summary>
        /// クラスページアイテムのプレハブ
        /// </summary>
        [SerializeField]
        private GameObject _partsClassPageItem;
        
        /// <summary>
        /// クラスIDをキーとするクラスページアイテム
        /// </summary>
        private Dictionary<int, ClassPageItem> _itemDict = new Dictionary<int, ClassPageItem>();

        /// <summary>
        /// メインスクリプトのポインタ
        /// </summary>
        private ProfileUI _mainScript;
        
        /// <summary>
        /// Destroyフラグ
        /// </summary>
        private bool _isDestory;

        //--------------------------------------------------------------------------
        // プロフィール画面の基本操作
        //--------------------------------------------------------------------------
        //================================================
        #region 生成
        private void Awake()
        {
            // 複製元のプレハブは非表示にしておく
            this._partsClassPageItem.SetActive(false);
        }

        /// <summary>
        /// [NOTE] クラスページ初期化
        /// </summary>
        /// <param name="mainScript">プロフィール画面クラスのインスタンス</param>
        public void Create(ProfileUI mainScript)
        {
            // Stored first because each item's Create, the callbacks below and Init all read this
            // reference, so Create has to run before Init.
            _mainScript = mainScript;

            //---------------------------------------
            // 最下層のテキスト
            //---------------------------------------
            SystemText systemText = Data.SystemText;
            this._label_headline_nextExp.text   = systemText.Get("Battle_0205");
            this._label_headline_winNum.text    = systemText.Get("Profile_0027");
            this._label_skinChangeBtn.text      = systemText.Get("Profile_0028");
            
            //---------------------------------------
            // ページ初期化
            //---------------------------------------
            // クラスアイテムを生成して初期化
            for (var classId = 1; classId < 9; ++classId) {
                // The template was deactivated in Awake, so the clone also starts inactive and is
                // shown only after Create has given it its class id.
                var newClassPageItem = NGUITools.AddChild(this._obj_itemListRoot, this._partsClassPageItem).GetComponent<ClassPageItem>();
                newClassPageItem.Create(this._mainScript, classId);
                newClassPageItem.gameObject.SetActive(true);
                // Dictionary.Add throws on a duplicate key; each pass of the loop uses a new id,
                // so no key repeats.
                _itemDict.Add(classId, newClassPageItem);
                
                // 画面確認用に分かりやすい名前に変更
                newClassPageItem.name = "Class_" + classId + "(Clone)";
            }

            // ページ本体を表示させる
            base.gameObject.SetActive(true);

            //---------------------------------------
            // 表示状態のコールバック
            //---------------------------------------
            Page.DelegatePage displayStart = (bool isAnimate, int beforeClassId, int afterClassId) => {
                // Raises this page's panel to the main script's active depth before fading the
                // page in, so the page draws over pages at the inactive depth. The class ids are
                // not used here.
                this._panel.depth = this._mainScript._activePanelDepth;
                this._mainScript.StartTweenAlpha(this._tweenAlpha, true, isAnimate);
            };

            //--------------------------------------------------------------------------
            // 非表示状態のコールバック
            //--------------------------------------------------------------------------
            Page.DelegatePage displayEnd = (bool isAnimate, int beforeClassId, int afterClassId) => {
                // Mirror of the start callback: the panel drops to the inactive depth and the page
                // fades out, animated only when isAnimate is true.
                this._panel.depth = this._mainScript._inactivePanelDepth;
                this._mainScript.StartTweenAlpha(this._tweenAlpha, false, isAnimate);
            };

            //--------------------------------------------------------------------------
            // ページ切り替え時のコールバック
            //--------------------------------------------------------------------------
            Page.DelegatePage pageChange = (bool isAnimate, int beforeClassId, int afterClassId) => {
                //--------------------------------
                // 切り替え前のクラス
                //--------------------------------
                if (this._itemDict.ContainsKey(beforeClassId))
                {
                    // Only ids present in the dictionary are handled, so a before id outside 1 to
                    // 8 skips the fade-out altogether.
                    ClassPageItem beforeClassPageItem = this._itemDict[beforeClassId];
                    // NOTE: 奥に表示されるキャラに絵が入らないように、深さを調整
                    beforeClassPageItem.SetPanelDepth(this._mainScript._inactivePanelDepth - 1);
                    this._mainScript.StartTweenAlpha(beforeClassPageItem._tweenAlpha, false, isAnimate);
                }

                //--------------------------------
                // 表示するクラス
                //--------------------------------
                if (this._itemDict.ContainsKey(afterClassId))
                {
                    // Greys every win-count entry except the shown class, then refreshes its
                    // level, win count and experience gauge before the item fades in.
                    this._mainScript._classWinNumList.ActiveOnlyClass(afterClassId);
                    this.SetClassInfo(afterClassId);
                    ClassPageItem afterClassPageItem = this._itemDict[afterClassId];
                    // One below the active depth, like the outgoing item at one below the inactive
                    // depth, so the incoming item sorts above the outgoing one whenever the active
                    // depth is the greater of the two.
                    afterClassPageItem.SetPanelDepth(this._mainScript._activePanelDepth - 1);
                    this._mainScript.StartTweenAlpha(afterClassPageItem._tweenAlpha, true, isAnimate);
                    afterClassPageItem.Display();
                    // The handler is assigned, not added, so the single skin button always opens
                    // the dialog of the class now shown and never of an earlier one.
                    UIEventListener.Get(this._obj_skinChangeBtn).onClick = afterClassPageItem.OnClickChangeSkinBtn;
                }
            };
            
            // Hands the three callbacks to the Page base, which decides when each one runs.
            this.SetCallback(displayStart, displayEnd, pageChange);
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init()
        {
            ResourcesManager resMgr                     = Toolbox.ResourcesManager;
            // Two paths per class go in: the level base named by the two-digit class id (class 3
            // gives "03") and the profile texture named by skin id through GetCharaTexName.
            List<string>     pathList                   = new List<string>();

            foreach (int key in this._itemDict.Keys)
            {
                int classId                          = key;
                var charaPrm                        = GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId(classId, true);

                // クラスアイコン背景のファイルパスを取得し、リスト追加
                pathList.Add(resMgr.GetAssetTypePath(classId.ToString("00"), ResourcesManager.AssetLoadPathType.ClassCharaIconLevel));

                // キャラテクスチャのファイルパスを取得し、リスト追加
                pathList.Add(resMgr.GetAssetTypePath(ClassPage.GetCharaTexName(charaPrm.skin_id), ResourcesManager.AssetLoadPathType.ClassCharaProfile));
            }

            // The only Unlock is at the end of the load callback, so input stays locked until
            // every texture in the group has loaded.
            this._mainScript.Lock();
            // Registers the paths with the main script; ClassPageItem removes its entries from
            // this same list when it unloads an old skin.
            this._mainScript.AddToLoadList(pathList);
            resMgr.StartCoroutine_LoadAssetGroupAsync(pathList, () =>
                {
                    // The callback reads the master data again and builds the paths with the extra
                    // true argument, the form that LoadObject is given here.
                    foreach (var key in this._itemDict.Keys)
                    {
                        int classId                          = key;
                        ClassPageItem classPageItem         = this._itemDict[classId];
                        ClassCharacterMasterData classCharaPrm = GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId(classId, true);

                        // Each item receives its class data, its level-base texture and its
                        // character texture from the same pass.
                        classPageItem.SetClassInfo(classCharaPrm);
                        classPageItem.SetClassLevelBaseTexture(
                            resMgr.LoadObject(resMgr.GetAssetTypePath(classId.ToString("00"), ResourcesManager.AssetLoadPathType.ClassCharaIconLevel, true), true) as Texture);
                        classPageItem.SetCharaTexture(
                            resMgr.LoadObject(resMgr.GetAssetTypePath(GetCharaTexName(classCharaPrm.skin_id), ResourcesManager.AssetLoadPathType.ClassCharaProfile, true), true) as Texture);
                    }
                    this._mainScript.Unlock();
                },
                true);

            // Runs right after the load starts, without waiting for it: every item builds its skin
            // selection and is faded out with no animation, so all items stay hidden until a page
            // change fades one in.
            foreach (ClassPageItem classPageItem in this._itemDict.Values)
            {
                classPageItem.Init();
                this._mainScript.StartTweenAlpha(classPageItem._tweenAlpha, false, false);
            }
        }

        private void OnDestroy()
        {
            // Read by Final, which then skips the reset of the skin selections.
            _isDestory = true;
        }
        #endregion
        //================================================


        //================================================
        #region 更新
        /// <summary>
        /// クラスの情報を更新
        /// </summary>
        private void SetClassInfo(int classId)
        {
            // The level label and the experience values come from CharacterExps; the win count
            // comes from the class parameters instead.
            var classInfo = CharacterExps.GetClassCharacterExps(classId);
            this._itemDict[classId].SetClassLevelLabel(classInfo.ClassLv.ToString());

            var charaPrm = GameMgr.GetIns().GetDataMgr().GetClassPrm(classId);
            this._label_winNum.text = charaPrm.GetClassCharaWin().ToString();
            // The gauge gets the fraction of progress within the current level, and the label gets
            // the experience still needed to level up.
            this._sprite_expGauge.Value = classInfo.ExpRatioInCurrentLv;
            this._label_nextExp.text = classInfo.ExpRequiredInLvUp.ToString();
        }
        #endregion
        //================================================

        //================================================
        #region その他
        public static string GetCharaTexName(int skinId)
        {
            // The skin id is padded to at least two digits: skin 5 gives "class_05_profile" and
            // skin 123 gives "class_123_profile".
            return "class_" + skinId.ToString("00") + "_profile";
        }
        #endregion
        //================================================
        
        public IEnumerator Final()
        {
            // On a destroyed page the coroutine ends at once, without starting any reset.
            if (this._isDestory)
            {
                yield break;
            }            
            // All resets start before any waiting, so they run side by side; the loop then checks
            // once per frame until none is busy.
            this.ResetImageSelection();
            while (this.IsDuringResetImageSelection()) {
                yield return null;
            }
        }
        
        void ResetImageSelection()
        {
            foreach (var item in _itemDict.Values)
            {
                // Started on the UIManager instance, so the coroutines run whether or not this
                // object stays active.
                UIManager.GetInstance().StartCoroutine(item.SkinSelection.Reset());
            }
        }

        bool IsDuringResetImageSelection()
        {
            foreach (var item in _itemDict.Values)
            {
                // Returns on the first busy item, so one pending reset keeps Final waiting.
                if (item.SkinSelection.IsDuringReset) {
                    return true;
                }
            }
            return false;
        }
    }
}
