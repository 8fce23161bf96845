/*
 * Shows boss rush abilities as small card images in a grid, with the selected one shown enlarged
 * beside its name and description. Create builds a dialog with a close button and, for an empty
 * list, shows only a text message. Otherwise it instantiates the prefab and calls Initialize,
 * which keeps a loading indicator up while LoadResources loads card images through _cardLoader,
 * then fills the grid in InitializeCardList. Selecting a card, by default or by click, copies its
 * card object into _selectCardRoot, refreshes the labels and replaces the description's tap and
 * keyword handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.View;
using Cute;

namespace Wizard
{
    public class BossRushLobbyAbilityDetailDialog : MonoBehaviour
    {
        [SerializeField]
        private CardImageHelpder _cardLoader = null;

        [SerializeField]
        private UIButton _buttonOriginal = null;

        [SerializeField]
        private UIGrid _cardGrid = null;

        [SerializeField]
        private UILabel _nameLabel =null;

        [SerializeField]
        private UIScrollView _descScrollView = null;

        [SerializeField]
        private UILabel _descLabel = null;

        [SerializeField]
        private GameObject _selectCardRoot = null;

        [SerializeField]
        private GameObject _selectCursor = null;

        [SerializeField]
        private TextLineCreater _descLineCreator = null;

        [SerializeField]
        private GameObject _emptyOriginal = null;

        [SerializeField]
        private GameObject _keywordCollider = null;
        
        /// <summary>
        /// Local position given to the dialog's transform in Create, before any content is set.
        /// </summary>
        private static readonly Vector3 DIALOG_POSITION = new Vector3(0f, 0f, 2f);

        /// <summary>
        /// Scale of the enlarged copy made in SelectAbility; the grid cards instead get
        /// GRID_CARD_SCALE through the loader.
        /// </summary>
        private const float SELECT_CARD_SCALE = 1.35f;
        private const float GRID_CARD_SCALE = 0.64f;
        /// <summary>
        /// Depth passed to _cardLoader.Load for grid cards; the keyword dialog and its inner list
        /// get 20 and 25 in OnClickDescLabel.
        /// </summary>
        private const int GRID_CARD_DEPTH = 5;
        private const int KEYWORD_DIALOG_DEPTH = 20;
        private const int KEYWORD_PANEL_DEPTH = 25;

        /// <summary>
        /// Enlarged copy of the selected card under _selectCardRoot; it is destroyed and replaced
        /// on each selection, so at most one exists.
        /// </summary>
        private GameObject _selectCard = null;

        /// <summary>
        /// maxBossCount sets the number of grid slots; defaultSelectAbility is matched by
        /// reference, and index 0 is used when it is null or not found.
        /// </summary>
        public static void Create(List<BossRushLobbyAbilityData> abilityList, int maxBossCount, BossRushLobbyAbilityData defaultSelectAbility = null)
        {
            var dialog = UIManager.GetInstance().CreateDialogClose(false, false);
            dialog.SetSize(DialogBase.Size.L);
            dialog.SetTitleLabel(Data.SystemText.Get("BossRush_0022"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
            dialog.transform.localPosition = DIALOG_POSITION;

            // An empty list stops here, so no prefab is loaded and InitializeCardList, which
            // always reads the loader's card at defaultSelectIndex, is never reached.
            if (abilityList.Count == 0)
            {
                dialog.SetText(Data.SystemText.Get("BossRush_0024"), false);
                return;
            }

            var view = Instantiate(Resources.Load("UI/layoutParts/BossRush/BossRushLobbyAbilityDetailDialog")) as GameObject;
            dialog.SetObj(view);
            var script = view.GetComponent<BossRushLobbyAbilityDetailDialog>();
            script.Initialize(abilityList, maxBossCount, defaultSelectAbility);
        }

        private void Initialize(List<BossRushLobbyAbilityData> abilityList, int maxBossCount, BossRushLobbyAbilityData defaultSelectAbility)
        {
            // The empty-frame prototype is hidden so that only the clones made by
            // AddEmptyAbilityFrame appear.
            _emptyOriginal.SetActive(false);

            // The loading indicator stays up until the coroutine's callback closes it, after the
            // grid is built.
            UIManager.GetInstance().createInSceneCenterLoading(false, false, true);

            StartCoroutine(LoadResources(abilityList, () =>
            {
                InitializeCardList(abilityList, maxBossCount, defaultSelectAbility);

                UIManager.GetInstance().closeInSceneCenterLoading(true);
            }));
        }

        private void InitializeCardList(List<BossRushLobbyAbilityData> abilityList, int maxBossCount, BossRushLobbyAbilityData defaultSelectAbility)
        {
            // The button prototype is hidden; AddAbilityCardObj clones it and activates each
            // clone.
            _buttonOriginal.gameObject.SetActive(false);

            var defaultSelectIndex = 0;

            // Matching uses ==, so for a list of 3 with defaultSelectAbility being the same
            // instance as abilityList[2], the index becomes 2.
            if (defaultSelectAbility != null)
            {
                for (var i = 0; i < abilityList.Count; i++)
                {
                    if (abilityList[i] == defaultSelectAbility)
                    {
                        defaultSelectIndex = i;
                        break;
                    }
                }
            }

            // With maxBossCount 5 and 3 abilities, this adds 3 card buttons and then 2 empty
            // frames; if maxBossCount is smaller than the list, the extra abilities get no slot.
            for (var i = 0; i < maxBossCount; i++)
            {
                if (i >= abilityList.Count)
                {
                    AddEmptyAbilityFrame();
                    continue;
                }

                AddAbilityCardObj(abilityList, i, defaultSelectIndex);
            }

            // The cursor set during AddAbilityCardObj used positions from before layout, so it is
            // placed again here after Reposition.
            _cardGrid.Reposition();

            // LoadResources passes card ids in abilityList order, and cards are looked up by that
            // same index.
            var cardObjData = _cardLoader.GetCardObjData(defaultSelectIndex);
            _selectCursor.transform.position = cardObjData.CardObj.transform.position;
        }

        private void AddEmptyAbilityFrame()
        {
            var cardObj = NGUITools.AddChild(_cardGrid.gameObject, _emptyOriginal);
            cardObj.SetActive(true);
        }

        private void AddAbilityCardObj(List<BossRushLobbyAbilityData> abilityList, int index, int defaultSelectIndex)
        {
            GameObject button = NGUITools.AddChild(_cardGrid.gameObject, _buttonOriginal.gameObject);
            var script = button.GetComponent<UIButton>();
            button.SetActive(true);

            var abilityData = abilityList[index];
            // Setting transform.parent keeps the world scale, which can alter localScale, so the
            // local scale from the loader is saved first and restored after reparenting.
            var objData = _cardLoader.GetCardObjData(index);
            var cardObj = objData.CardObj;
            var defaultScale = cardObj.transform.localScale;

            // The closure captures this slot's abilityData and objData, so each button selects its
            // own ability.
            script.onClick.Add(new EventDelegate(() =>
            {
                OnClickAbility(abilityData, objData);
            }));

            cardObj.transform.parent = button.transform;
            cardObj.transform.localPosition = Vector3.zero;
            cardObj.transform.localScale = defaultScale;

            if (index == defaultSelectIndex)
            {
                SelectAbility(abilityData, objData);
            }
        }

        private void OnClickAbility(BossRushLobbyAbilityData abilityData, UIBase_CardManager.CardObjData objData)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
            SelectAbility(abilityData, objData);
        }

        /// <summary>
        /// Runs for the default slot while the grid is built and on every click, rebuilding all
        /// detail content for the given ability.
        /// </summary>
        private void SelectAbility(BossRushLobbyAbilityData abilityData, UIBase_CardManager.CardObjData objData)
        {
            SetNameLabel(abilityData);

            var descText = BattleCardBase.ConvertSkillDescriptionText(abilityData.SkillDescText);
            _descLabel.SetWrapText(descText);

            if (_selectCard != null)
            {
                Destroy(_selectCard);
            }

            _selectCursor.transform.position = objData.CardObj.transform.position;
            // AddChild clones the grid card object, so the grid keeps its own card while the copy
            // is enlarged and restyled.
            _selectCard = NGUITools.AddChild(_selectCardRoot, objData.CardObj);
            _selectCard.transform.localScale = new Vector3(SELECT_CARD_SCALE, SELECT_CARD_SCALE, 1f);

            // The copy gets the ability's DisplayCardId and the same customization the grid cards
            // get during loading.
            var cardTemplate = _selectCard.GetComponent<CardListTemplate>();
            cardTemplate.SetId(abilityData.DisplayCardId);
            CardTemplateCustomize(cardTemplate);

            // The line count of the description sets how many text lines _descLineCreator shows,
            // and the scroll view is reset for the new text.
            var descTextLineCount = Global.GetTextLineCount(_descLabel.text);
            _descLineCreator.ShowLines(descTextLineCount);
            _descScrollView.ResetPosition();

            // Handlers are assigned with = instead of added, so each selection replaces the
            // previous ability's handlers rather than stacking them.
            UIEventListener.Get(_descLabel.gameObject).onClick = (GameObject obj) =>
            {
                OnClickDescLabel(abilityData);
            };

            UIEventListener.Get(_keywordCollider).onPress = (g, hold) => {
                BattlePlayerView.PressKeyWordColorChange(_descLabel, hold);
            };
                
            // Starting a drag sets the keyword coloring with a fixed color code, independent of
            // the press state set above.
            UIEventListener.Get(_keywordCollider).onDragStart = (g) => {
                BattlePlayerView.SetKeyWordLabelColor(_descLabel, "[ffcd45]");
            };
        }

        private void OnClickDescLabel(BossRushLobbyAbilityData abilityData)
        {
            // An empty description opens nothing; a keyword panel opens only when HasKeyword finds
            // a known keyword.
            if (abilityData.SkillDescText.Length <= 0)
            {
                return;
            }

            if (HasKeyword(abilityData.SkillDescText))
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON, false);
                var keywordList = BattleKeywordInfoListMgr.GetKeywords(abilityData.SkillDescText);
                var keywordDialog = BattlePlayerView.CreateKeyPanel(_descLabel, keywordList, CardMaster.CardMasterId.Default);
                // The inner list panel gets a higher depth than the dialog panel, so it draws
                // above it.
                keywordDialog.SetPanelDepth(KEYWORD_DIALOG_DEPTH, true);
                keywordDialog.GetComponentInChildren<BattleKeywordInfoListMgr>().SetPanelDepth(KEYWORD_PANEL_DEPTH);
            }
        }

        /// <summary>
        /// Returns true at the first extracted keyword present in BattleKeyWordDic, and false when
        /// none match or no keywords are extracted.
        /// </summary>
        public static bool HasKeyword(string skillDescText)
        {
            var keywordList = BattleKeywordInfoListMgr.GetKeywords(skillDescText);
            var keywordFlag = false;

            foreach (var keyword in keywordList)
            {
                if (Data.Master.BattleKeyWordDic.ContainsKey(keyword))
                {
                    keywordFlag = true;
                    break;
                }
            }

            return keywordFlag;
        }

        private void SetNameLabel(BossRushLobbyAbilityData abilityData)
        {
            _nameLabel.text = abilityData.Name;
            // The label style depends on the ability's foil flag.
            UIManager.GetInstance().getUIBase_CardManager().SetNameLabelStyle(_nameLabel, abilityData.IsFoil);
        }

        /// <summary>
        /// Builds the card id list, starts the load, polls once per frame until the loader's
        /// completion callback sets finish, then calls callBack.
        /// </summary>
        private IEnumerator LoadResources(List<BossRushLobbyAbilityData> abilityList, Action callBack)
        {
            var cardIdList = new List<int>();
            var masterData = CardMaster.GetInstance(CardMaster.CardMasterId.Default);

            foreach (var data in abilityList)
            {
                var param = masterData.GetCardParameterFromId(data.DisplayCardId);
                // Foil abilities load the foil card id from the master parameters of
                // DisplayCardId; others load DisplayCardId itself.
                if (data.IsFoil)
                {
                    cardIdList.Add(param.FoilCardId);
                }
                else
                {
                    cardIdList.Add(data.DisplayCardId);
                }
            }

            var scale = GRID_CARD_SCALE;
            var depth = GRID_CARD_DEPTH;
            var finish = false;

            // CardTemplateCustomize is passed as the per-card customizer, so grid cards are styled
            // like the enlarged copy.
            _cardLoader.Load(cardIdList, scale, depth,
                CardTemplateCustomize,
                () =>
                {
                    finish = true;
                });

            while (finish == false)
            {
                yield return null;
            }

            callBack.Call();
        }

        /// <summary>
        /// Restyles a card template for boss rush skill display; used on every loaded grid card and
        /// on each selected copy.
        /// </summary>
        private void CardTemplateCustomize(CardListTemplate cardTemplate)
        {
            cardTemplate.SetBossRushSkillFrame();
            cardTemplate.HideNum();
            cardTemplate.HideLabelsForBossRushSkill();
            cardTemplate.SetBossRushCardTexture();
        }
    }
}
