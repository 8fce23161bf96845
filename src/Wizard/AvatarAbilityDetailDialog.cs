/*
 * Shows a dialog describing an avatar's battle abilities for a deck. Create instantiates the
 * layout prefab, wraps it in a close-only dialog kept in a static field, and calls Initialize.
 * Initialize hides the content, starts the dialog-loading state and a centered loading indicator,
 * then loads the skin thumbnail asynchronously. Once the load finishes, SetResources fills the
 * texture, name, HBP, class icon and ability rows, waits one frame, lays out the grid and ends
 * both loading states. Clicking a description opens a keyword dialog, also kept statically so
 * CloseDialog can close both, and OnDestroy releases the loaded thumbnail group.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
    public class AvatarAbilityDetailDialog : MonoBehaviour
    {
        // キーワードダイアログのデフォルトdepth 
        private const int KEYWORD_DIALOG_DEPTH = 20;
        // キーワードウィンドウのデフォルトdepth 
        private const int KEYWORD_PANEL_DEPTH = 25;

        // 文章ラベルのコライダーの高さに加える量
        private const int TEXT_COLLIDER_HEIGHT_OFFSET = 22;

        // 自動能力を非表示にした時の位置
        private const float PASSIVE_TEXT_OFFSET = 140.0f;

        // 文章部のラベルデフォルト高さ
        private const int DEFAULT_LABEL_HEIGHT = 60;

        /// <summary>
        /// Row lists are indexed in parallel: InitializeDescLabel uses the same index into this
        /// list, _keyWordCollider, _abilityItemRoot, _costLabel and _signLabel for each entry of
        /// AbilityDesc, so each list needs at least that many elements.
        /// </summary>
        [SerializeField]
        private List<UILabel> _abilityDescLabel = new List<UILabel>(); // アバター能力説明部
        [SerializeField]
        private List<GameObject> _keyWordCollider = new List<GameObject>();
        [SerializeField]
        private UITexture _characterTexture; // キャラテクスチャ
        [SerializeField]
        private UILabel _characterName; // キャラ名
        [SerializeField]
        private UILabel _characterHBP; // キャラのHBP
        [SerializeField]
        private UISprite _classIcon; // クラスアイコン
        [SerializeField]
        private List<UIWidget> _abilityItemRoot = new List<UIWidget>(); // 能力1行のオブジェクト
        [SerializeField]
        private UnityEngine.GameObject _itemRoot; // Activeを管理する
        [SerializeField]
        private List<UILabel> _costLabel = new List<UILabel>(); // コスト数部分のラベル
        [SerializeField]
        private List<UILabel> _signLabel = new List<UILabel>(); // コストの符合部分のラベル
        [SerializeField]
        private UILabel _passiveAbilityDescLabel = null; // 自動能力説明部
        [SerializeField]
        private GameObject _passiveKeyWordCollider;
        [SerializeField]
        private UIWidget _passiveAbilityRoot; // 自動能力の土台となるUIオブジェクト
        [SerializeField]
        private GameObject _thirdUnderLine; // 3行目の下線
        [SerializeField]
        private UIScrollView _scrollView;
        private DeckData _deckData;
        private AvatarBattleInfo _avatarBattleInfo;
        /// <summary>
        /// Filled by LoadResources and released as one group in OnDestroy, tying the thumbnail's
        /// lifetime to this component.
        /// </summary>
        private List<string> _loadList = new List<string>(); // 画像読み込みリスト
        /// <summary>
        /// Static, so it tracks only the most recently created dialog; LiveDialog and CloseDialog
        /// act on that one.
        /// </summary>
        private static DialogBase _avatarAbilityDialog; // 能力説明ダイアログの保存
        private static DialogBase _keywordDialog; // キーワードダイアログの保存
        /// <summary>
        /// アバター能力説明ダイアログの生成
        /// </summary>
        public static void Create(AvatarBattleInfo avatarBattleInfo, DeckData deck)
        {
            var UIAsset = UnityEngine.Object.Instantiate(Resources.Load("UI/layoutParts/AvatarAbilityDetailDialog")) as GameObject;
            string title = Data.SystemText.Get("HeroesBattle_0006");
            _avatarAbilityDialog = UIManager.GetInstance().CreateDialogClose(false, false);
            _avatarAbilityDialog.SetTitleLabel(title);
            _avatarAbilityDialog.SetSize(DialogBase.Size.L);
            _avatarAbilityDialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
            _avatarAbilityDialog.SetObj(UIAsset);

            var dialog = UIAsset.GetComponent<AvatarAbilityDetailDialog>();
            dialog.Initialize(avatarBattleInfo,deck);
        }

        /// <summary>
        /// 初期設定
        /// </summary>
        private void Initialize(AvatarBattleInfo avatarBattleInfo,DeckData deck)
        {
            _deckData = deck;
            _avatarBattleInfo = avatarBattleInfo;
            // Content stays hidden until SetResources re-enables it, after every label and size
            // has been set.
            _itemRoot.SetActive(false);
            // ダイアログの読み込み開始
            Wizard.RoomMatch.RoomBase.StartDialogLoading();
            // ローディングUIを表示
            UIManager.GetInstance().createInSceneCenterLoading(false, false, true);            
            // SetResources must start only after the thumbnail group has loaded, because
            // InitializeClassCharacter reads the texture synchronously with LoadObject.
            StartCoroutine(LoadResources(deck.GetSkinId(), () => {
                StartCoroutine(SetResources());
            }));
        }

        /// <summary>
        /// リソース読み込み後に各所に適応
        /// </summary>
        private IEnumerator SetResources()
        {
            var prm = GameMgr.GetIns().GetDataMgr().GetCharaPrmByCharaId(_deckData.GetSkinId());
            InitializeClassCharacter(_deckData.GetSkinId());
            InitializeDescLabel(_avatarBattleInfo);
            _characterName.text = prm.chara_name;
            // The HBP label shows the bonus value BattleStartFirstPlayerTurnBp.
            _characterHBP.text = _avatarBattleInfo.Bonus.BattleStartFirstPlayerTurnBp.ToString();
            ClassCharaPrm.SetClassLabelSetting(_characterName, prm.clan);
            _classIcon.spriteName = ClassCharaPrm.GetIconSpriteName(prm.clan);
            _itemRoot.SetActive(true);
            // Waiting one frame lets the active states and label sizes set above take effect
            // before FlexibleGrid repositions the rows and the scroll view resets; the loading
            // indicator and dialog-loading state started in Initialize are ended only after this.
            yield return null;
            _scrollView.GetComponent<FlexibleGrid>().Reposition();
            _scrollView.ResetPosition();
            UIManager.GetInstance().closeInSceneCenterLoading(true);
            Wizard.RoomMatch.RoomBase.FinishDiloagLoading();
        }

        /// <summary>
        /// 各文章ラベルに対し情報をセットし、キーワード解説も設定する
        /// </summary>
        private void InitializeDescLabel(AvatarBattleInfo avatarBattleInfo)
        {
            // 説明全文章を代入するところ。キーワード解説がヒットしているかの判別に使う
            string allAbilityText = avatarBattleInfo.Bonus.PassiveAbilityDesc;
            // The passive text and every active description are joined into one string, and every
            // label's click handler receives this whole text, so the keyword dialog covers
            // keywords from all abilities, not just the clicked one.
            foreach (string ability in avatarBattleInfo.Bonus.AbilityDesc)
            {
                allAbilityText += ability;
            }

            // 自動能力の説明が空だった場合非表示にして少しずらす
            if (avatarBattleInfo.Bonus.PassiveAbilityDesc == string.Empty)
            {
                _passiveAbilityRoot.gameObject.SetActive(false);
                // The position is absolute: the root is placed at y = 140 whatever its prefab
                // position was.
                _passiveAbilityRoot.transform.localPosition = new Vector3(0.0f, PASSIVE_TEXT_OFFSET, 0.0f);
            }
            else
            {
                _passiveAbilityDescLabel.SetWrapText(BattleCardBase.ConvertSkillDescriptionText(avatarBattleInfo.Bonus.PassiveAbilityDesc));
                UIEventListener.Get(_passiveAbilityDescLabel.gameObject).onClick = (obj) => { OnClickDescLabel(allAbilityText, _passiveAbilityDescLabel); };
                UIEventListener.Get(_passiveKeyWordCollider).onPress = (g, b) => { Battle.View.BattlePlayerView.PressKeyWordColorChange(_passiveAbilityDescLabel,b); };
                UIEventListener.Get(_passiveKeyWordCollider).onDragStart = (g) => { Battle.View.BattlePlayerView.SetKeyWordLabelColor(_passiveAbilityDescLabel); };
                // 行のオブジェクトの高さをラベルに応じて調整する
                _passiveAbilityRoot.height = _passiveAbilityDescLabel.height;
                // The collider spans the row width and the row height plus 22; a 400x80 row gets a
                // 400x102 collider.
                _passiveAbilityDescLabel.GetComponent<BoxCollider>().size = new Vector3(_passiveAbilityRoot.localSize.x, _passiveAbilityRoot.localSize.y + TEXT_COLLIDER_HEIGHT_OFFSET, 0);
            }

            // 文章3行目が未入力の時空の行を非表示にする
            if (avatarBattleInfo.Bonus.AbilityCosts.Length < 3 || avatarBattleInfo.Bonus.AbilityDesc.Length < 3)
            {
                // Row index 2 is hidden when either the cost array or the description array has
                // fewer than three entries.
                _abilityItemRoot[2].gameObject.SetActive(false);
                _thirdUnderLine.SetActive(false);
            }

            for (int i = 0; i < avatarBattleInfo.Bonus.AbilityDesc.Length; ++i)
            {
                // Copies i so each handler captures its own row; C# for-loop variables are shared
                // across iterations, so capturing i directly would give every handler the final
                // value.
                int textNum = i;
                _abilityDescLabel[textNum].SetWrapText(BattleCardBase.ConvertSkillDescriptionText(avatarBattleInfo.Bonus.AbilityDesc[textNum]));
                UIEventListener.Get(_abilityDescLabel[textNum].gameObject).onClick = (obj) => { OnClickDescLabel(allAbilityText, _abilityDescLabel[textNum]); };
                UIEventListener.Get(_keyWordCollider[textNum]).onPress = (g, b) => { Battle.View.BattlePlayerView.PressKeyWordColorChange(_abilityDescLabel[textNum], b); };
                UIEventListener.Get(_keyWordCollider[textNum]).onDragStart = (g) => { Battle.View.BattlePlayerView.SetKeyWordLabelColor(_abilityDescLabel[textNum]); };
                // 行のオブジェクトの高さをラベルに応じて調整する
                _abilityItemRoot[textNum].height = DEFAULT_LABEL_HEIGHT;
                // Row height is at least 60: a 40-high label leaves the row at 60, and a 90-high
                // label raises it to 90.
                if (_abilityItemRoot[textNum].height < _abilityDescLabel[textNum].height)
                {
                    _abilityItemRoot[textNum].height = _abilityDescLabel[textNum].height;
                }
                _abilityDescLabel[textNum].GetComponent<BoxCollider>().size = new Vector3(_abilityItemRoot[textNum].localSize.x, _abilityItemRoot[textNum].localSize.y + TEXT_COLLIDER_HEIGHT_OFFSET, 0);
                // Active-row colliders are also moved 22 units left on x; the passive collider's
                // center is left unchanged.
                _abilityDescLabel[textNum].GetComponent<BoxCollider>().center = new Vector3(-TEXT_COLLIDER_HEIGHT_OFFSET, 0, 0);

                int cost;
                // Cost strings map to sign and number labels: "3" gives "+" and "3", "-2" gives
                // "-" and "2", "0" gives no sign and "0", and a non-numeric string gives "-" and
                // "X".
                if (int.TryParse(avatarBattleInfo.Bonus.AbilityCosts[textNum], out cost) == false)
                {
                    _signLabel[textNum].text = "-";
                    _costLabel[textNum].text = "X";
                }
                else if (cost != 0)
                {
                    _signLabel[textNum].text = cost < 0 ? "-" : "+";
                    _costLabel[textNum].text = Mathf.Abs(cost).ToString();
                }
                else
                {
                    _signLabel[textNum].text = string.Empty;
                    _costLabel[textNum].text = "0";
                    // With no sign shown, the cost label is placed at a fixed (0, 2, 0); the other
                    // branches leave its prefab position unchanged.
                    _costLabel[textNum].transform.localPosition = new Vector3(0.0f,2.0f,0);
                }
            }
        }

        /// <summary>
        /// 説明用label押下時にキーワードが含まれているか確認してキーワード解説ダイアログを表示する
        /// </summary>
        private void OnClickDescLabel(string abilityText,UILabel textLabel)
        {
            // The keyword check and the keyword list both use the combined text, while the panel
            // is anchored on the clicked label.
            if(HasKeyword(abilityText))
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON, false);
                var keywords = BattleKeywordInfoListMgr.GetKeywords(abilityText);
                // Kept statically so CloseDialog can close it; each click replaces the stored
                // reference.
                _keywordDialog = Battle.View.BattlePlayerView.CreateKeyPanel(textLabel, keywords);
                // ダイアログとキーワードウィンドウのdepthを固定値に設定
                _keywordDialog.SetPanelDepth(KEYWORD_DIALOG_DEPTH);
                // Fixed depths put the keyword window (25) above its dialog (20).
                _keywordDialog.GetComponentInChildren<BattleKeywordInfoListMgr>().SetPanelDepth(KEYWORD_PANEL_DEPTH);
            }
        }

       /// <summary>
        /// 渡された文字列がキーワードを含んでいるかチェックする
        /// </summary>
        private bool HasKeyword(string skillText)
        {
            // Returns true at the first extracted keyword found in BattleKeyWordDic; an empty
            // keyword list gives false.
            var keywords = BattleKeywordInfoListMgr.GetKeywords(skillText);
            bool hasKeywordFlag = false;
            foreach (var keyword in keywords)
            {
                if (Data.Master.BattleKeyWordDic.ContainsKey(keyword))
                {
                    hasKeywordFlag = true;
                    break;
                }
            }
            return hasKeywordFlag;
        }

        /// <summary>
        /// 生成されたUIの破棄処理
        /// </summary>
        private void OnDestroy()
        {
            // 読み込み画像の削除
            Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_loadList);
            _loadList.Clear();
        }

        /// <summary>
        /// アバター能力ダイアログを保持しているか
        /// </summary>
        public static bool LiveDialog()
        {
            // True once Create has stored a dialog; this class assigns the field only in Create.
            return _avatarAbilityDialog != null;
        }

        /// <summary>
        /// アバター能力ダイアログを閉じる処理
        /// </summary>
        public static void CloseDialog()
        {
            // Must follow Create, since the avatar dialog is closed without a null check; the
            // keyword dialog is closed only if one was opened.
            _avatarAbilityDialog.Close();
            if (_keywordDialog != null)
            {
                _keywordDialog.Close();
            }
        }

        /// <summary>
        /// 画像読み込み処理
        /// </summary>
        private IEnumerator LoadResources(int skinId,System.Action callBack)
        {
            // プレビュー画像をフルパスにして保存
            _loadList.Add(GetCharacterTexturePath(skinId,false));
            // 画像の読み込み待ち
            yield return StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(_loadList));
            Cute.EventExtension.Call(callBack);
        }

        /// <summary>
        /// クラスキャラテクスチャのパス取得
        /// </summary>
        private string GetCharacterTexturePath(int skinId,bool isFetch)
        {
            // The skin id is formatted with at least two digits: 5 becomes "05", and 123 stays
            // "123". The load list uses isFetch false and the texture lookup uses true.
            return Cute.Toolbox.ResourcesManager.GetAssetTypePath(skinId.ToString("00"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaSkinThumbnail,isFetch);
        }

        /// <summary>
        /// クラスキャラクター初期化
        /// </summary>
        /// <param name="skinId"></param>
        private void InitializeClassCharacter(int skinId)
        {
            // 読み込んだテクスチャを設定
            _characterTexture.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(GetCharacterTexturePath(skinId,true)) as Texture;
        }
    }
}
