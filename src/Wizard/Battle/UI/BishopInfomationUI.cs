/*
 * Shows small panels above cards for a class information button in battle, listing the tokens that
 * those cards' last-word summon skills would create. LoadResources builds the button and wires
 * press to ShowInfo and ShowAlert and release to HideInfo and HideAlert. SetUpEvent supplies the
 * player whose hand, field and deck are scanned. ShowInfo attaches or reuses one child panel per
 * token id on each qualifying card and opens a scene loading overlay. It keeps the panels in
 * _loadingTokenInfoUIList until WaitUntilLoadTexture finds them all ready. _isPressing carries the
 * press state across that wait, so a release before loading ends leaves the panels hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.UI
{
    public class BishopInfomationUI : ClassInfomationUIBase
    {
        /// <summary>
        /// Set only in SetUpEvent, and every scan of hand, field and deck reads it, so SetUpEvent
        /// must run before any press handler fires.
        /// </summary>
        private BattlePlayerBase _player;
        /// <summary>
        /// The opponent's view, used only to hide the token panels when that view is selected while
        /// GameMgr reports an admin watch.
        /// </summary>
        private View.IBattlePlayerView _opponentBattlePlayerView;

        /// <summary>
        /// Local offsets for token panels on their card. x depends on the zone, and y is the zone
        /// base plus INFORMATION_UI_HIGHT per token index; see SetTokenInfoUIPosition.
        /// </summary>
        private readonly float HANDCARD_YPOSITION = 35f;
        private readonly float INPLAYCARD_YPOSITION = 17f;
        private readonly float HANDCARD_XPOSITION = 2f;
        private readonly float INPLAYCARD_XPOSITION;
        private readonly float INFORMATION_UI_HIGHT = 10f;
        /// <summary>
        /// Despite its name, this is applied as the local scale of each token panel, shrinking it
        /// to 0.4 on every axis.
        /// </summary>
        private readonly Vector3 BISHOP_INFORMATION_LOACL_POSITION = new Vector3(0.4f, 0.4f, 0.4f);

        private const string BISHOP_INFORMATION_PATH = "UI/Battle/ClassInfomation_7";
        private const string BISHOP_INFORMATION_UI_PREFAB_PATH = "UI/Battle/BishopSummonInfomation";
        /// <summary>
        /// A child's name on a card view is this prefix plus the token index, so the index alone
        /// finds a panel when showing, reusing and hiding.
        /// </summary>
        private const string BISHOP_INFORMATION_UI_CHILD = "BishopSummonInfomation_";

        /// <summary>
        /// True between press and release. WaitUntilLoadTexture reads it to decide whether finished
        /// panels become visible.
        /// </summary>
        private bool _isPressing;
        /// <summary>
        /// Holds the panels of the current ShowInfo call. While it is non-empty a load is still
        /// pending, and ShowInfo returns early.
        /// </summary>
        private List<BishopSummonTokenInfomationUI> _loadingTokenInfoUIList = new List<BishopSummonTokenInfomationUI>();

        public BishopInfomationUI(BattlePlayerBase battlePlayerBase, View.IBattlePlayerView battlePlayerView, View.IBattlePlayerView battleEnemyView,
            int orderCount, int totalInfoNum) : base(battlePlayerBase,battlePlayerView, orderCount, totalInfoNum)
        {
            _opponentBattlePlayerView = battleEnemyView;
        }

        /// <summary>
        /// Passes true to the base whatever playEffect is, so the effect plays on every show.
        /// </summary>
        public override void ShowInfomation(bool playEffect)
        {
            base.ShowInfomation(true);
        }

        public override void HideInfomation()
        {
            base.HideInfomation();
            // After the base hides, the button object itself is deactivated as well.
            _infomationUI.SetActive(false);
        }

        public override void HideOtherInfomation()
        {
            base.HideOtherInfomation();
            HideInfo();
        }

        public override void HideAllInfomation()
        {
            HideAllInfo();
        }

        /// <summary>
        /// Builds the same card set as ShowInfo: field cards, plus hand cards only for the own
        /// player. When the view is touchable and that set is empty, AlertReset is called with the
        /// Battle_0460 key.
        /// </summary>
        protected override void ShowAlert()
        {
            var summonChantFieldInHands = SelectSummonChantField(_player.HandCardList);
            var summonChantFieldInPlayCards = SelectSummonChantField(_player.InPlayCards).ToList();

            if (_player.IsPlayer)
            {
                summonChantFieldInPlayCards.AddRange(summonChantFieldInHands.ToList());
            }

            if (_selfBattlePlayerView.IsTouchable() && summonChantFieldInPlayCards.Count <= 0)
            {
                AlertReset("Battle_0460");
            }
        }

        protected override void HideAlert()
        {
            if ( _alertObject != null )
            {
                _alertObject.SetActive(false);
            }
        }

        public override VfxBase LoadResources(Transform parent, bool isPlayer)
        {
            // Registers the base resource step and then an instant step that builds the button
            // under the given parent.
            var ret = SequentialVfxPlayer.Create();
            ret.Register(base.LoadResources(parent, isPlayer));
            ret.Register(InstantVfx.Create(() =>
            {
                var prefabMgr = GameMgr.GetIns().GetPrefabMgr();
                prefabMgr.Load(BISHOP_INFORMATION_PATH);
                _infomationUI = NGUITools.AddChild(parent.gameObject, prefabMgr.Get(BISHOP_INFORMATION_PATH));
                _infomationUI.transform.parent = parent;
                _infomationUI.transform.localPosition = GetClassInfomationPosition(isPlayer);
                _infomationUI.transform.Find("Label").GetComponent<UILabel>().text = Data.SystemText.Get("Battle_0441");
                _informationButton = _infomationUI.GetComponent<WizardUIButton>();
                // Press fires ShowInfo then ShowAlert, and release fires HideInfo then HideAlert,
                // so the panels and the alert exist only while the button is held.
                _informationButton.onPress.Add(new EventDelegate(ShowInfo));
                _informationButton.onPress.Add(new EventDelegate(ShowAlert));
                _informationButton.onRelease.Add(new EventDelegate(HideInfo));
                _informationButton.onRelease.Add(new EventDelegate(HideAlert));
                // Selecting the own view also hides the panels. During admin watch, selecting the
                // opponent's view does the same.
                _selfBattlePlayerView.OnSelect += HideInfo;

                if (GameMgr.GetIns().IsAdminWatch)
                {
                    _opponentBattlePlayerView.OnSelect += HideInfo;
                }

                // Loads the token panel prefab now, so that ShowInfo can Get and instantiate it
                // directly.
                prefabMgr.Load(BISHOP_INFORMATION_UI_PREFAB_PATH);

                // The collider is resized to the sprite's size and centred, so the whole sprite
                // responds to presses.
                var box = _infomationUI.GetComponent<BoxCollider>();
                var sprite = _infomationUI.GetComponent<UISprite>();
                box.size = new Vector3(sprite.localSize.x, sprite.localSize.y, 1);
                box.center = new Vector3(0, 0, 0);

                var uiObjs = new List<GameObject>();
                uiObjs.Add(_infomationUI);
                UIManager.GetInstance().AttachAtlas(uiObjs, true);

                // When more than one class information is shown, the button uses the shared
                // double-info scale.
                if (_totalInfoNum > 1)
                {
                    _infomationUI.transform.localScale = DOUBLE_INFO_SCALE;
                }


                _infomationUI.SetActive(false);
            }));
            return ret;
        }

        public override void SetUpEvent(BattlePlayerBase player)
        {
            base.SetUpEvent(player);
            // _player is assigned only after the base setup has run.
            _player = player;
        }

        public override void Recovery()
        {
            base.Recovery();
        }

        /// <summary>
        /// Gathers the target cards. For each token id on each card, it either reuses the child
        /// panel named with that index or instantiates one from the preloaded prefab. New panels
        /// are filled by SetUnit for NORMAL token types and by SetAmulet otherwise, each with a
        /// callback that re-runs WaitUntilLoadTexture. Every panel, reused or new, is queued and
        /// positioned by its zone and index.
        /// </summary>
        private void ShowInfo()
        {
            if (!CanShowOtherInfo)
            {
                return;
            }
            // A previous call is still waiting on its panels; returning here keeps its queue from
            // mixing with a new one.
            if (_loadingTokenInfoUIList.Count > 0)
            {
                return;
            }

            _isPressing = true;
            _loadingTokenInfoUIList.Clear();

            var summonChantFieldInHands = SelectSummonChantField(_player.HandCardList);
            var summonChantFieldInPlayCards = SelectSummonChantField(_player.InPlayCards).ToList();

            // Hand cards are added only for the own player, so the opponent's hand never gets
            // panels.
            if (_player.IsPlayer)
            {
                summonChantFieldInPlayCards.AddRange(summonChantFieldInHands.ToList());
            }

            var targetCards = SelectOtherInfoTarget(summonChantFieldInPlayCards);

            List<GameObject> tempUIList = new List<GameObject>();
            var cardMaster = CardMaster.GetInstanceForBattle();
            var prefabMgr = GameMgr.GetIns().GetPrefabMgr();

            // The overlay opened here is closed by WaitUntilLoadTexture once every queued panel is
            // ready.
            UIManager.GetInstance().createInSceneLoading(true, true, true);

            //ビショップを探してその効果を表示
            for (int i = 0; i < targetCards.Count; i++)
            {
                var summonTokenIds = GetLastWordSummonCard(targetCards[i]);
                for (var count = 0; count < summonTokenIds.Count(); count++)
                {
                    BishopSummonTokenInfomationUI infoUI = null;
                    // An existing panel keeps its contents and is only marked with IsLoading true,
                    // which WaitUntilLoadTexture counts as ready.
                    if (targetCards[i].BattleCardView.HasChild(BISHOP_INFORMATION_UI_CHILD + count))
                    {
                        infoUI = targetCards[i].BattleCardView.GetChild(BISHOP_INFORMATION_UI_CHILD + count).GetComponent<BishopSummonTokenInfomationUI>();
                        infoUI.IsLoading = true;
                    }
                    else
                    {
                        GameObject tokenInfomationUI = UnityEngine.Object.Instantiate(prefabMgr.Get(BISHOP_INFORMATION_UI_PREFAB_PATH)) as GameObject;
                        tempUIList.Add(tokenInfomationUI);

                        targetCards[i].BattleCardView.AttachChild(BISHOP_INFORMATION_UI_CHILD + count, tokenInfomationUI);
                        int summonTokenId = summonTokenIds[count];
                        infoUI = tokenInfomationUI.GetComponent<BishopSummonTokenInfomationUI>();
                        var summonUnitParam = cardMaster.GetCardParameterFromId(summonTokenId);
                        // New panels stay inactive until WaitUntilLoadTexture decides whether to
                        // show them.
                        tokenInfomationUI.SetActive(false);
                        if (summonUnitParam.CharType == CardBasePrm.CharaType.NORMAL)
                        {
                            infoUI.SetUnit(summonUnitParam.Cost, summonUnitParam.Atk, summonUnitParam.Life,
                                i + 1, summonUnitParam.NormalCardId, targetCards[i], () => { WaitUntilLoadTexture(); });
                        }
                        else
                        {
                            infoUI.SetAmulet(summonUnitParam.Cost, i + 1, summonUnitParam.NormalCardId, targetCards[i], () => { WaitUntilLoadTexture(); });
                        }
                    }

                    _loadingTokenInfoUIList.Add(infoUI);
                    SetTokenInfoUIPosition(infoUI.gameObject, targetCards[i].IsInHand, count);
                }
            }

            // Checked once directly here, because if every panel was reused or the queue is empty,
            // no callback will come; this call then ends the wait and closes the overlay.
            WaitUntilLoadTexture();


            // Only the panels created in this call get the atlas attached.
            UIManager.GetInstance().AttachAtlas(tempUIList, true);
        }

        /// <summary>
        /// Local rotation is zeroed before placing. For example, the second token (index 1) on a
        /// hand card goes to (2, 10*1 + 35 = 45, -0.1), and the first token on a field card sits at
        /// y 17.
        /// </summary>
        private void SetTokenInfoUIPosition(GameObject tokenInfoUIObj, bool isInHand, int summonCardIndex)
        {
            tokenInfoUIObj.transform.localEulerAngles = Vector3.zero;

            float xpos = isInHand ? HANDCARD_XPOSITION : INPLAYCARD_XPOSITION;
            float yPos = INFORMATION_UI_HIGHT * summonCardIndex + (isInHand ? HANDCARD_YPOSITION : INPLAYCARD_YPOSITION);

            tokenInfoUIObj.transform.localPosition = new Vector3(xpos, yPos, -0.1f);
            tokenInfoUIObj.transform.localScale = BISHOP_INFORMATION_LOACL_POSITION;
        }

        /// <summary>
        /// Hides the panel at every token index on field and hand cards, for both sides. The null
        /// check covers cards whose panels were never created.
        /// </summary>
        private void HideInfo()
        {
            _isPressing = false;
            var summonChantFieldInHands = SelectSummonChantField(_player.HandCardList);
            var summonChantFieldInPlayCards = SelectSummonChantField(_player.InPlayCards);

            var targetCards = summonChantFieldInPlayCards.ToList();
            targetCards.AddRange(summonChantFieldInHands.ToList());

            for (int i = 0; i < targetCards.Count; i++)
            {
                var summonTokenIds = GetLastWordSummonCard(targetCards[i]);
                for (var count = 0; count < summonTokenIds.Count(); count++)
                {
                    var infomationUI = targetCards[i].BattleCardView.GetChild(BISHOP_INFORMATION_UI_CHILD + count);

                    if (infomationUI != null)
                    {
                        infomationUI.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Works like HideInfo but also scans the deck, so panels on any card now in the deck are
        /// hidden too.
        /// </summary>
        private void HideAllInfo()
        {
            _isPressing = false;
            var summonChantFieldInHands = SelectSummonChantField(_player.HandCardList);
            var summonChantFieldInPlayCards = SelectSummonChantField(_player.InPlayCards);
            var summonChantFieldInDeck = SelectSummonChantField(_player.DeckCardList);

            var targetCards = summonChantFieldInHands.ToList();
            targetCards.AddRange(summonChantFieldInPlayCards.ToList());
            targetCards.AddRange(summonChantFieldInDeck.ToList());

            for (int i = 0; i < targetCards.Count; i++)
            {
                var summonTokenIds = GetLastWordSummonCard(targetCards[i]);
                for (var count = 0; count < summonTokenIds.Count(); count++)
                {
                    var infomationUI = targetCards[i].BattleCardView.GetChild(BISHOP_INFORMATION_UI_CHILD + count);

                    if (infomationUI != null)
                    {
                        infomationUI.SetActive(false);
                    }
                }
            }
        }

        private IEnumerable<BattleCardBase> SelectSummonChantField(IEnumerable<BattleCardBase> cardList)
        {
            return cardList.Where((s => s.IsChantField && GetLastWordSummonCard(s) != null));
        }

        /// <summary>
        /// Reads the summon_token option of every destroy-time Skill_summon_token skill, using an
        /// empty string if the option is absent. Each nine-digit match becomes a card id, in order,
        /// so an option holding two nine-digit ids separated by a comma yields both. With no
        /// matches the result is an empty list.
        /// </summary>
        private List<int> GetLastWordSummonCard(BattleCardBase ownerCard)
        {
            var summonSkills = ownerCard.NormalSkills.Where((s => s is Skill_summon_token && s.IsWhenDestroySkill)).ToList();
            var cardIdList = new List<int>();
            if (summonSkills.Count > 0)
            {
                for (int i = 0; i < summonSkills.Count; i++)
                {
                    var matches = Regex.Matches(summonSkills[i].OptionValue.GetOption(SkillFilterCreator.ContentKeyword.summon_token, string.Empty), @"\d{9}");
                    foreach (Match match in matches)
                    {
                        int cardId = int.Parse(match.Value);
                        cardIdList.Add(cardId);
                    }
                }
            }

            return cardIdList;
        }

        /// <summary>
        /// Runs its block when no queued panel has IsLoading false, which includes an empty queue.
        /// Each panel's flag is then cleared and the panel is shown only if the button is still
        /// pressed. Finally the queue is emptied so ShowInfo may run again, and the overlay is
        /// closed.
        /// </summary>
        private void WaitUntilLoadTexture()
        {
            if (!_loadingTokenInfoUIList.Any(l => !l.IsLoading))
            {
                foreach (BishopSummonTokenInfomationUI infoUI in _loadingTokenInfoUIList)
                {
                    infoUI.IsLoading = false;
                    infoUI.SetInfoUIObjectActive(_isPressing);
                }
                _loadingTokenInfoUIList.Clear();
                UIManager.GetInstance().closeInSceneLoading(true);
            }
        }
    }
}
