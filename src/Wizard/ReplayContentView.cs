/*
 * Fills one replay row with the opponent's name, class icon or icons, class or rotation label with
 * ability icons, a battle description, a win or lose mark, a format badge, and the emblem and
 * country textures. SetData runs the clear, opponent, battle and texture steps in that order.
 * ReplayDialogContent calls the same steps separately and delays SetTexture until the textures are
 * loaded. In rotation mode the class label is narrowed by the number of abilities, so the icon
 * grid fits beside it.
 */
using UnityEngine;
using System.Collections.Generic;
using static Cute.Toolbox;
using Wizard;
using Cute;

namespace Wizard
{
    public class ReplayContentView : MonoBehaviour
    {
        // 能力情報が切れないように調整するための定数
        private const float ABILITY_ORIGINAL_POS_X = -405.6f;
        private const int ABILITY_ICON_WIDTH = 25;
        /// <summary>
        /// Full label width. With 3 abilities it becomes 237 - 4 - 3 * 25 = 158.
        /// </summary>
        private const int CLASS_LABEL_ORIGINAL_WIDTH = 237;
        private const int CLASS_LABEL_AND_ICON_GAP = 4;

        [SerializeField]
        private UITexture _emblemTexture;

        [SerializeField]
        private UITexture _countoryTexture;

        [SerializeField]
        private UILabel _nameLabel;

        [SerializeField]
        private UILabel _descriptionLabel;

        [SerializeField]
        private UILabel _classNameLabel;

        [SerializeField]
        private UISprite _classIconSprite;

        [SerializeField]
        private UISprite _subClassIconSprite;

        [SerializeField]
        private UILabel _winLabel;

        [SerializeField]
        private UILabel _loseLabel;

        [SerializeField]
        private UISprite _formatIconSprite;

        [SerializeField]
        private UILabel _formatLabel;

        [SerializeField]
        private UILabel _oldReplayLabel;

        /// <summary>
        /// Grid that parents the ability icons cloned from _abilityIcon.
        /// </summary>
        [SerializeField]
        private UIGrid _abilityRoot;

        /// <summary>
        /// Template icon; it is hidden in the non-subclass path and cloned once per ability.
        /// </summary>
        [SerializeField]
        private UISprite _abilityIcon;

        /// <summary> 能力アイコンの格納先 </summary>
        private List<UISprite> _abilityIcons = new List<UISprite>();

        /// <summary>
        /// 画面情報の設定処理
        /// </summary>
        /// <param name="item"></param>
        public void SetData(ReplayInfoItem item)
        {
            // テクスチャのクリア
            ClearTexture();
            // 対戦者情報の設定
            SetOpponentPlayerInfo(item);
            // バトル情報の設定
            SetBattleInfo(item);
            // テクスチャの設定
            SetTexture(item);
        }

        /// <summary>
        /// テクスチャのクリア
        /// </summary>
        public void ClearTexture()
        {
            // Clears old textures, so a reused row never shows the previous item's emblem or flag.
            _emblemTexture.mainTexture = null;
            _countoryTexture.mainTexture = null;
        }

        /// <summary>
        /// 対戦者情報の設定
        /// </summary>
        /// <param name="item"></param>
        public void SetOpponentPlayerInfo(ReplayInfoItem item)
        {
            // The main class icon is set for every format.
            _classIconSprite.spriteName = ClassCharaPrm.GetIconSpriteName((CardBasePrm.ClanType)item.OpponentClassId);
            _nameLabel.text = item.OpponentName;
            // Formats that use a subclass show a second class icon in place of the class name and
            // abilities.
            if (FormatBehaviorManager.GetDefaultBehaviour(item.BattleFormat).UseSubClass)
            {
                _classNameLabel.gameObject.SetActive(false);
                _subClassIconSprite.gameObject.SetActive(true);
                _subClassIconSprite.spriteName = ClassCharaPrm.GetIconSpriteName((CardBasePrm.ClanType)item.OpponentSubClassId);
                _abilityRoot.gameObject.SetActive(false);
            }
            else
            {
                _classNameLabel.gameObject.SetActive(true);
                _subClassIconSprite.gameObject.SetActive(false);
                // Hides the template so that only its clones appear in the grid.
                _abilityIcon.gameObject.SetActive(false);

                // ロード能力情報が設定されていたらそれを表示
                MyRotationInfo rotationInfo = null;
                // A rotation is looked up only for a non-empty id; otherwise rotationInfo stays
                // null and the abilities are hidden.
                if (!string.IsNullOrEmpty(item.OpponentRotationId))
                {
                    rotationInfo = Data.MyRotationAllInfo.Get(item.OpponentRotationId);
                }

                _abilityRoot.gameObject.SetActive(rotationInfo != null);
                if (rotationInfo != null)
                {
                    _classNameLabel.text = DeckData.CreateMyRotationClassName(item.OpponentClassId, rotationInfo);
                    // Narrows the label by the icon width times the ability count, plus the gap.
                    _classNameLabel.width = CLASS_LABEL_ORIGINAL_WIDTH - CLASS_LABEL_AND_ICON_GAP - (rotationInfo.Abilities.Count * ABILITY_ICON_WIDTH);
                    // Called after the text and width change and before printedSize is read below.
                    _classNameLabel.InitializeFont();
                    Vector3 abilityRootPos = _abilityRoot.transform.localPosition;
                    // Places the grid just after the printed text, e.g. printed width 120 gives
                    // -405.6 + 4 + 120 = -281.6.
                    abilityRootPos.x = ABILITY_ORIGINAL_POS_X + CLASS_LABEL_AND_ICON_GAP + _classNameLabel.printedSize.x;
                    _abilityRoot.transform.localPosition = abilityRootPos;

                    // リセットしつつ1度GameObjectとしても消す
                    for (int i = 0; i < _abilityIcons.Count; ++i)
                    {
                        _abilityIcons[i].gameObject.SetActive(false);
                        GameObject.Destroy(_abilityIcons[i].gameObject);
                    }
                    _abilityIcons.Clear();
                    // 能力アイコンを表示していく
                    for (int j = 0; j < rotationInfo.Abilities.Count; ++j)
                    {
                        // Each clone is parented under the grid and shown explicitly, since the
                        // template is inactive.
                        UISprite iconSprite = NGUITools.AddChild(_abilityRoot.gameObject, _abilityIcon.gameObject).GetComponent<UISprite>();
                        iconSprite.spriteName = rotationInfo.Abilities[j].IconName;
                        iconSprite.gameObject.SetActive(true);
                        _abilityIcons.Add(iconSprite);
                    }
                    // Lays out the new icons inside the grid.
                    _abilityRoot.Reposition();
                }
                else
                {
                    // Without a rotation the label gets its full width back.
                    _classNameLabel.width = CLASS_LABEL_ORIGINAL_WIDTH;
                    // Avatar battles show the opponent's character name, looked up by character
                    // id; other formats show the clan name.
                    if(item.BattleFormat == Format.Avatar)
                    {
                        ClassCharacterMasterData classCharaData = GameMgr.GetIns().GetDataMgr().GetCharaPrmByCharaId(item.OpponentCharaId);
                        _classNameLabel.text = classCharaData.chara_name;
                    }
                    else {
                        // データからセットする
                        _classNameLabel.text = GameMgr.GetIns().GetDataMgr().GetClanNameByKey(item.OpponentClassId);
                    }
                }
                //テクスチャ読み込みで自チームのキャラの影響がでる可能性があるので
                //初期の色に設定しなおす
                ClassCharaPrm.SetClassLabelSetting(_classNameLabel, (CardBasePrm.ClanType)item.OpponentClassId);
            }
        }

        /// <summary>
        /// バトル情報の設定
        /// </summary>
        /// <param name="item"></param>
        public void SetBattleInfo(ReplayInfoItem item)
        {
            string modeName = UIUtil.GetBattleTypeName(item.BattleParameter.BattleType);
            string className = GameMgr.GetIns().GetDataMgr().GetClanNameByKey(item.ClassId);
            string timeString = ConvertTime.ToLocal(item.BattleStartTime, ConvertTime.FORMAT.TIME_DATE_SHORT);
            // Avatar battles put the player's character name where other formats put the class
            // name.
            if (item.BattleFormat == Format.Avatar)
            {
                string playerName = GameMgr.GetIns().GetDataMgr().GetCharaPrmByCharaId(item.CharaId).chara_name;
                _descriptionLabel.text = Data.SystemText.Get("Dia_Replay_002", modeName, playerName, timeString);
            }
            else
            {
                _descriptionLabel.text = Data.SystemText.Get("Dia_Replay_002", modeName, className, timeString);
            }
            // Exactly one of the win and lose labels is active.
            _winLabel.gameObject.SetActive(item.IsWin);
            _loseLabel.gameObject.SetActive(!item.IsWin);

            // For draft or sealed battles, the branches are tried in order: two-pick as judged for
            // replay, sealed, cube variants, chaos variants, then no badge.
            if (item.BattleParameter.IsTwoPick || item.BattleParameter.IsSealed)
            {
                if (UIUtil.IsTwoPickForReplay(item.BattleParameter))
                {
                    _formatIconSprite.gameObject.SetActive(true);
                    _formatLabel.gameObject.SetActive(true);
                    _formatIconSprite.spriteName = "icon_2pick";
                    _formatLabel.text = Data.SystemText.Get("Battle_0004");
                }
                else if (item.BattleParameter.IsSealed)
                {
                    _formatIconSprite.gameObject.SetActive(true);
                    _formatLabel.gameObject.SetActive(true);
                    _formatIconSprite.spriteName = "icon_sealed_s";
                    _formatLabel.text = Data.SystemText.Get("BattleName_Sealed");
                }
                else if (item.BattleParameter.TwoPickFormat == TwoPickFormat.Cube || item.BattleParameter.TwoPickFormat == TwoPickFormat.BackdraftCube)
                {
                    // Cube and chaos rows show the two-pick icon only when the current room rule's
                    // challenge format matches; the label is always shown.
                    if (Data.MyPageNotifications.data.RoomRule.ChallengePickFormat == TwoPickFormat.Cube)
                    {
                        _formatIconSprite.gameObject.SetActive(true);
                        _formatIconSprite.spriteName = "icon_2pick";
                    }
                    else
                    {
                        _formatIconSprite.gameObject.SetActive(false);
                    }
                    _formatLabel.gameObject.SetActive(true);
                    _formatLabel.text = Data.SystemText.Get("RoomBattle_0113");
                }
                else if (item.BattleParameter.TwoPickFormat == TwoPickFormat.Chaos || item.BattleParameter.TwoPickFormat == TwoPickFormat.BackdraftChaos)
                {
                    if (Data.MyPageNotifications.data.RoomRule.ChallengePickFormat == TwoPickFormat.Chaos)
                    {
                        _formatIconSprite.gameObject.SetActive(true);
                        _formatIconSprite.spriteName = "icon_2pick";
                    }
                    else
                    {
                        _formatIconSprite.gameObject.SetActive(false);
                    }
                    _formatLabel.gameObject.SetActive(true);
                    _formatLabel.text = Data.SystemText.Get("Chaos_FormatName");
                }
                else
                {
                    _formatIconSprite.gameObject.SetActive(false);
                    _formatLabel.gameObject.SetActive(false);
                }
            }
            else if (item.BattleFormat == Format.Hof)
            {
                _formatIconSprite.gameObject.SetActive(false);
                _formatLabel.gameObject.SetActive(true);
                _formatLabel.text = Data.SystemText.Get("Colosseum_0108");
            }
            else if (item.BattleFormat == Format.Windfall)
            {
                _formatIconSprite.gameObject.SetActive(false);
                _formatLabel.gameObject.SetActive(true);
                _formatLabel.text = Data.SystemText.Get("Colosseum_0115");
            }
            else
            {
                // Any other format takes its icon and name from its default format behaviour.
                _formatIconSprite.gameObject.SetActive(true);
                _formatLabel.gameObject.SetActive(true);
                _formatIconSprite.spriteName = FormatBehaviorManager.GetDefaultBehaviour(item.BattleFormat).SmallIconSpriteName;
                _formatLabel.text = FormatBehaviorManager.GetFormatName(item.BattleFormat);
            }
        }

        /// <summary>
        /// テクスチャの設定
        /// </summary>
        /// <param name="item"></param>
        public void SetTexture(ReplayInfoItem item)
        {
            // Unlike the wait loop in ReplayDialogContent, paths here are built with the flag
            // true.
            string emblemPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(item.OpponentEmblemId, Cute.ResourcesManager.AssetLoadPathType.Emblem_S, true);
            _emblemTexture.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(emblemPath);
            // Without a country code the flag texture is left as it is, null after ClearTexture.
            if (!string.IsNullOrEmpty(item.OpponentCountryCode))
            {
                string countryPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(item.OpponentCountryCode, Cute.ResourcesManager.AssetLoadPathType.Country_S, true);
                _countoryTexture.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(countryPath);
            }
        }

        /// <summary>
        /// 旧リプレイ表記の表示設定
        /// </summary>
        /// <param name="isActive">表示するかどうか</param>
        public void SetOldReplayLabel(bool isActive)
        {
            // The text is reset on every call, and only its visibility follows isActive.
            _oldReplayLabel.text = Data.SystemText.Get("Dia_Replay_003");
            _oldReplayLabel.gameObject.SetActive(isActive);
        }
    }
}
