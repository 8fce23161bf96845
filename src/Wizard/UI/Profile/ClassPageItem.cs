/*
 * Drives one class's entry on the profile class page: two character textures that swap roles on
 * each skin change, an image selection holding a random-skin entry and the class's usable acquired
 * skins, and the request that changes the leader skin. Create wires the textures and clones the
 * selection; Init then fills it and selects either the current skin or the random entry.
 * OnClickChangeSkinBtn opens the selection dialog and, on confirm, sends an update only when the
 * choice differs from the stored setting. On success the old image fades out and is unloaded after
 * the fade, the textures swap, and the new skin's texture and voice load before the fade-in and
 * the voice playback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;
using Wizard.UI.Dialog.ImageSelection;

namespace Wizard.UI.Profile
{
    /// <summary>
    /// プロフィール画面に表示するクラスアイテム
    /// </summary>
    public class ClassPageItem : MonoBehaviour
    {
        /// <summary>
        /// このアイテムのパネル
        /// </summary>
        [SerializeField]
        private UIPanel _panel;
        
        /// <summary>
        /// 切り替え可能なスキンの一覧を選択する
        /// </summary>
        public ImageSelection SkinSelection { get; set; }

        /// <summary>
        /// ページ表示用TweenAlpha
        /// </summary>
        [SerializeField]
        public TweenAlpha _tweenAlpha;

        /// <summary>
        /// クラスのテクスチャ
        /// </summary>
        [SerializeField]
        private UITexture _tex_chara1;
        /// <summary>
        /// Together with the first texture this forms the main and sub pair that CharaTexture
        /// swaps.
        /// </summary>
        [SerializeField]
        private UITexture _tex_chara2;
        
        /// <summary>
        /// キャラテクスチャのクラス
        /// 表示中のキャラテクスチャのポインタと、深度を保持する
        /// </summary>
        private class CharaTexture {
            public UITexture Texture { get; set; }
            public int Depth { get; private set; }

            public CharaTexture(UITexture texture, int depth)
            {
                Texture = texture;
                Depth = depth;
            }
        }
        /// <summary>
        /// Main is the texture that is shown and receives newly loaded images; sub is the one kept
        /// hidden.
        /// </summary>
        private CharaTexture _charaTextureMain;
        private CharaTexture _charaTextureSub;

        /// <summary>
        /// クラス情報パーツ
        /// </summary>
        [SerializeField]
        private ClassInfoParts _classInfo;

        /// <summary>
        /// クラスレベルを表示するベーステクスチャ
        /// </summary>
        [SerializeField]
        private UITexture _tex_classLevelBase;

        /// <summary>
        /// レベル
        /// </summary>
        [SerializeField]
        private UILabel _label_classLevel;
        
        /// <summary>
        /// スキン一覧のパーツ
        /// </summary>
        [SerializeField]
        private ImageSelection _partsSkinSelection;
        
        private ProfileUI _mainScript;      // メインスクリプトのポインタ
        private int _classId;               // 管理しているキャラのクラスID
        /// <summary>
        /// Cached data for the current skin; compared with the selected key on confirm and replaced
        /// after a successful change.
        /// </summary>
        private ClassCharacterMasterData _charaPrm; // クラスのプロパティ

        /// <summary>
        /// True while a skin request is pending, so the dialog's close handler leaves the reset of
        /// the selection to the success or error handler.
        /// </summary>
        private bool _isChangingSkin;

        /// <summary>
        /// Null until the first successful change; the deferred delete compares against it to
        /// decide whether the old voice is unloaded.
        /// </summary>
        private string _loadedVoicePath;    // 読み込んだスキンの音声ファイルパス

        /// <summary>
        /// Key of the random entry; every other entry's key is a skin id turned into a string.
        /// </summary>
        private const string SKIN_SELECTED_RANDOM_KEY = "skin_random";
        private const int SKIN_RANDOM_SELECT_DIALOG_DEPTH = 200;

        /// <summary>
        /// Starts as the server-side random set, is replaced by the random dialog, and is compared
        /// against the server set on confirm.
        /// </summary>
        private List<int> _selectRandomSkinIdList; // ランダム対象のスキンIDリスト
        private List<ClassCharacterMasterData> _usableSkinList;   // 使用可能で入手済みのスキンを格納するリスト

        /// <summary>
        /// クラスページアイテムの初期化処理
        /// </summary>
        /// <param name="classId">担当するクラスのクラスID</param>
        public void Create(ProfileUI mainScript, int classId)
        {
            this._mainScript = mainScript;
            this._classId = classId;
            // Each wrapper records its texture's depth once, at creation.
            this._charaTextureMain = new CharaTexture(this._tex_chara1, this._tex_chara1.depth);
            this._charaTextureSub = new CharaTexture(this._tex_chara2, this._tex_chara2.depth);

            // スキン変更機能周りを生成
            this.SkinSelection = NGUITools.AddChild(this.gameObject, this._partsSkinSelection.gameObject).GetComponent<ImageSelection>();
            this.SkinSelection.Create(0, null);
            this.SkinSelection.gameObject.SetActive(false);
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init()
        {
            var systemText = Data.SystemText;
            DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
            var charaPrm = dataMgr.GetCharaPrmByClassId(this._classId, true);
            this._charaPrm = charaPrm;
            
            // The random set is loaded before the random entry is added, since that entry's dialog
            // edits this list.
            this._selectRandomSkinIdList = dataMgr.GetClassPrm(this._classId).LeaderSkinIdList;

            // Added before any skin, so the random entry comes first in the selection; picking it
            // opens the dialog that chooses which skins the random draw uses.
            this.SkinSelection.AddItem(SKIN_SELECTED_RANDOM_KEY, null, true,
                    null,
                    null, null, true,
                    string.Empty,
                    new string[] { systemText.Get("Card_0256"), systemText.Get("Card_0257") },
                    null, () =>
                    {
                        this.CreateRandomSkinSelectDialog();
                    }, null);

            // Same filter as the loop below, and Where keeps the master order, so this list and
            // the skin entries in the selection match one for one.
            _usableSkinList = Data.Master.ClassCharacterList.Where(x => x.is_usable && x.IsAcquired && x.class_id == _classId).ToList();
            ResourcesManager resMgr = Toolbox.ResourcesManager;
            for (int j = 0; j < Data.Master.ClassCharacterList.Count; j++)
            {
                var skinCharaPrm = Data.Master.ClassCharacterList[j];
                if (skinCharaPrm.is_usable && skinCharaPrm.class_id == this._classId && skinCharaPrm.IsAcquired)
                {
                    var key = skinCharaPrm.skin_id.ToString();
                    var assetLoadPathType = ResourcesManager.AssetLoadPathType.ClassCharaSkinThumbnail;
                    // Each skin's key is its id as a string; the new-item check reads the flag at
                    // call time, and the callback that clears that flag is passed with it.
                    this.SkinSelection.AddItem(key, null, true,
                            new ImageSelection.IsNewItemDelegate(() => { return skinCharaPrm.IsNew; }),
                        resMgr.GetAssetTypePath(key, assetLoadPathType),
                        resMgr.GetAssetTypePath(key, assetLoadPathType, true),
                        false, skinCharaPrm.chara_name, null, () => { skinCharaPrm.UnsetNew(); }, null, null);
                }
            }

            // Selects the current setting, takes the page that holds it and loads only that page.
            var displayPage = InitPageNo();
            this.SkinSelection.SetDisplayPage(displayPage);
            this.SkinSelection.LoadDisplayPage();
        }

        void CreateRandomSkinSelectDialog()
        {
            // Offers the usable skin ids with the current random set; the list is replaced only if
            // the dialog calls back.
            DialogBase dialog = SelectRandomSkinDialog.Create(_usableSkinList.Select(x => x.skin_id).ToList(), _selectRandomSkinIdList, (List<int> idList) =>
            {
                _selectRandomSkinIdList = idList;
            });
            // Fixed depth so that this dialog has a known place among the other panels.
            dialog.SetPanelDepth(SKIN_RANDOM_SELECT_DIALOG_DEPTH, false);
        }

       /// <summary>
        /// ページとして表示する
        /// </summary>
        public void Display()
        {
            // Main is shown and sub hidden at once with no animation, whatever the two faded to
            // earlier.
            this._mainScript.StartTweenAlpha(_charaTextureMain.Texture.gameObject.GetComponent<TweenAlpha>(), true, false);
            this._mainScript.StartTweenAlpha(_charaTextureSub.Texture.gameObject.GetComponent<TweenAlpha>(), false, false);
        }
        
        /// <summary>
        /// 自分のパネル深度を変更する。
        /// </summary>
        public void SetPanelDepth(int depth)
        {
            this._panel.depth = depth;
        }

        public void SetCharaTexture(Texture texture)
        {
            // Always writes into the current main wrapper, so after a swap the new image goes into
            // the other UITexture.
            _charaTextureMain.Texture.mainTexture = texture;
        }

        public void SetClassInfo(ClassCharacterMasterData charaPrm)
        {
            this._classInfo.InitByCharaPrm(charaPrm);
        }

        public void SetClassLevelBaseTexture(Texture texture)
        {
            this._tex_classLevelBase.mainTexture = texture;
        }

        public void SetClassLevelLabel(string text)
        {
            this._label_classLevel.text = text;
        }

        /// <summary>
        /// 画像切り替えボタンが押された際の処理。
        /// </summary>
        /// <param name="g">押されたボタン</param>
        public void OnClickChangeSkinBtn(GameObject g)
        {
            // Cleared at every opening so a flag left by an earlier dialog cannot stop this
            // dialog's close handler from resetting the selection.
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
            _isChangingSkin = false;
            var dialog = DialogBase.CreateImageSelectionDialog(this.SkinSelection,
                "Profile_0029", DialogBase.Size.L);
            dialog.onPushButton1 += () =>
            {
                // 選択内容が現在の設定と異なる場合のみ、スキン変更の通信を行う
                var key = this.SkinSelection.GetSelectedItemKey();
                var classCharacterMasterData = GameMgr.GetIns().GetDataMgr().GetClassPrm(this._classId);
                if (key == SKIN_SELECTED_RANDOM_KEY)
                {
                    // A request goes out if random is not yet on or the set changed; SequenceEqual
                    // checks order, so [1, 2] against [2, 1] also sends one.
                    if (!classCharacterMasterData.IsRandomLeaderSkin || !classCharacterMasterData.LeaderSkinIdList.SequenceEqual(_selectRandomSkinIdList))
                    {
                        LeaderSkinUpdateTask task = new LeaderSkinUpdateTask();
                        task.SetRandomParameter(_classId, _selectRandomSkinIdList.ToArray());
                        StartCoroutine(Toolbox.NetworkManager.Connect(task, OnSuccess_ChangeSkin, null, OnError_ChangeSkin));
                        // Marks the request as pending so the close handler does not reset the
                        // selection ahead of the result.
                        _isChangingSkin = true;
                    }
                }
                else
                {
                    var skinId = int.Parse(key);
                    // A request goes out if random is on now or the picked id differs from the
                    // cached skin: with skin 3 in use and random off, picking "3" sends nothing.
                    if (classCharacterMasterData.IsRandomLeaderSkin || (!string.IsNullOrEmpty(key) && this._charaPrm.skin_id != skinId))
                    {
                        LeaderSkinUpdateTask task = new LeaderSkinUpdateTask();
                        task.SetParameter(_classId, skinId);
                        StartCoroutine(Toolbox.NetworkManager.Connect(task, OnSuccess_ChangeSkin, null, OnError_ChangeSkin));
                        _isChangingSkin = true;
                    }
                }
            };
            dialog.OnClose += () =>
            {
                // With no request pending, the stored setting is selected again, dropping any pick
                // that was not applied.
                if (_isChangingSkin == false) {
                    OnCloseSkinSelection();
                }
            };

            // A copy taken when the dialog opens; closing without a selection puts it back and
            // drops random-set edits made meanwhile.
            var initSelectRandomSkinIdList = new List<int>(_selectRandomSkinIdList);
            dialog.onCloseWithoutSelect += () =>
            {
                _selectRandomSkinIdList = initSelectRandomSkinIdList;
            };
        }

        /// <summary>
        /// 現在のスキン設定（ランダムかどうか）に応じて項目を選択し、その項目のページ番号を返す
        /// </summary>
        private int InitPageNo()
        {
            // Returns the page number that SelectItemWithKey gives for the item it selects, either
            // the cached skin or the random entry.
            if (!GameMgr.GetIns().GetDataMgr().GetClassPrm(_classId).IsRandomLeaderSkin)
            {
                return SkinSelection.SelectItemWithKey(_charaPrm.skin_id.ToString());
            }
            else
            {
                return SkinSelection.SelectItemWithKey(SKIN_SELECTED_RANDOM_KEY);
            }
        }

        /// <summary>
        /// 画像切り替えダイアログが閉じられたときの処理
        /// </summary>
        private void OnCloseSkinSelection()
        {
            var displayPage = InitPageNo();
            this.SkinSelection.SetDisplayPage(displayPage);
            // All pages except the shown one are unloaded before the shown page loads again.
            this.SkinSelection.UnloadAllPageExceptDisplayPage();
            this.SkinSelection.LoadDisplayPage();
        }

        /// <summary>
        /// 切り替えが成功したときの処理
        /// </summary>
        /// <param name="code">通信結果</param>
        private void OnSuccess_ChangeSkin(NetworkTask.ResultCode code)
        {
            _isChangingSkin = false;
            // 新しい画像の読み込み中はローディングを表示
            UIManager.GetInstance().createInSceneCenterLoading(false, true, true);

            // クラスキャラクター画像を非表示にした後に切り替え
            // 時差で削除処理
            var aniTime = this._mainScript.StartTweenAlpha(_charaTextureMain.Texture.gameObject.GetComponent<TweenAlpha>(), false, true);
            var resMgr = Toolbox.ResourcesManager;

            // 読み込んだ音声を削除する
            var unloadVoicePath = this._loadedVoicePath;
            // Cleared before the new voice is assigned, so the deferred delete compares against
            // the newest path.
            this._loadedVoicePath = null;

            // Captured before _charaPrm is replaced below, so the deferred delete still knows the
            // old skin.
            int skinId = _charaPrm.skin_id;
            Action deleteEvent = () =>
            {
                List<string> pathList = new List<string>();
                // 処理前のスキンがメインで使われているIDでなければ、先に読み込んだパスをもとにテクスチャのアンロードを行う
                if (skinId != this._charaPrm.skin_id)
                {
                    pathList.Add(resMgr.GetAssetTypePath(ClassPage.GetCharaTexName(skinId), ResourcesManager.AssetLoadPathType.ClassCharaProfile));
                }
                // 読み込んだ音声を削除する
                if (unloadVoicePath != null && unloadVoicePath != this._loadedVoicePath)
                {
                    pathList.Add(unloadVoicePath);
                }
                if (0 < pathList.Count)
                {
                    resMgr.RemoveAssetGroup(pathList);
                    this._mainScript.RemoveFromLoadList(pathList);
                }
            };
            // Runs on UIManager after the fade duration, so the texture is removed only once it
            // has faded out.
            UIManager.GetInstance().StartCoroutine(Timer.DelayMethod(aniTime, deleteEvent));

            // テクスチャのポインターをずらす
            var temp = this._charaTextureMain.Texture;
            this._charaTextureMain.Texture = this._charaTextureSub.Texture;
            // The faded-out texture becomes sub and the former sub becomes main, which the fade-in
            // and SetCharaTexture below then use.
            this._charaTextureSub.Texture = temp;

            // 新しく選択されたスキンの情報に更新
            var charaPrm = GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId(this._classId, true);
            // Read again after the request, so the cached data follows what the data manager now
            // returns for this class.
            this._charaPrm = charaPrm;
            int newSkinId = charaPrm.skin_id;

            // スキンの名前を取得して、そのキャラの画像にしていく
            var charaTex = ClassPage.GetCharaTexName(newSkinId);
            {
                // テクスチャ読み込みとボイス読み込み
                this._loadedVoicePath = Voice.GetEmotionCueSheet(ClassCharaPrm.EmotionType.LEADER_SELECT, newSkinId);
                
                // 新しい画像を読み込み、読み込みが終わったらアニメーション
                List<string> pathList = new List<string>();
                pathList.Add(resMgr.GetAssetTypePath(charaTex, ResourcesManager.AssetLoadPathType.ClassCharaProfile));
                pathList.Add(this._loadedVoicePath);
                resMgr.StartCoroutine_LoadAssetGroupAsync(pathList, () =>
                        {
                            // After loading: the spinner closes, class info and texture are set
                            // into the new main texture, it fades in, and the voice plays.
                            UIManager.GetInstance().closeInSceneCenterLoading(true, false);
                            this.SetClassInfo(this._charaPrm);
                            this.SetCharaTexture(resMgr.LoadObject(resMgr.GetAssetTypePath(charaTex, ResourcesManager.AssetLoadPathType.ClassCharaProfile, true), true) as Texture);
                            this._mainScript.StartTweenAlpha(this._charaTextureMain.Texture.gameObject.GetComponent<TweenAlpha>(), true, true);
                            // リーダー選択時ボイスを鳴らす
                            // 選択してからイージング終了した際に再生開始
                            GameMgr.GetIns().GetSoundMgr().PlayVoice(ClassCharaPrm.EmotionType.LEADER_SELECT, newSkinId);
                        },
                        true);
                this._mainScript.AddToLoadList(pathList);
            }

            // The selection resets at once, without waiting for the new image to load.
            this.OnCloseSkinSelection();
        }

        /// <summary>
        /// 切り替えが失敗したときの処理
        /// </summary>
        /// <param name="code">エラーコード</param>
        private void OnError_ChangeSkin(int code)
        {
            // The close handler skipped its reset while the request was pending, so it is done
            // here after a failure.
            _isChangingSkin = false;
            // 一応閉じておく
            this.OnCloseSkinSelection();
        }
    }
}
