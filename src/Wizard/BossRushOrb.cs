/*
 * Shows one boss slot's battle state as an orb. The boss's status decides which icons, labels and
 * cursor effect are visible, and WIN or LOSE also spawns a 2D effect under _winEffectParent. All
 * sprites are switched to one atlas loaded in Initialize, and the asset list given to the effect
 * is released in OnDestroy.
 */
using System.Collections.Generic;
using Cute;
using UnityEngine;

namespace Wizard
{
    public class BossRushOrb : MonoBehaviour
    {
        [SerializeField]
        private GameObject _winEffectParent = null;

        [SerializeField]
        private UISprite _currentCursorEffect = null;

        [SerializeField]
        private UISprite _winIcon = null;

        [SerializeField]
        private UISprite _loseIcon = null;

        [SerializeField]
        private UISprite _iconCurrent = null;

        [SerializeField]
        private UISprite _emptyIcon = null;

        [SerializeField]
        private UILabel _winLabel = null;

        [SerializeField]
        private UILabel _loseLabel = null;

        [SerializeField]
        private UILabel _titleLabel = null;

        /// <summary>
        /// Effect names chosen by status in Initialize: the first for WIN, the second for LOSE.
        /// </summary>
        public static readonly string WIN_EFFECT_NAME = "cmn_ui_orb_gp_1";
        public static readonly string LOSE_EFFECT_NAME = "cmn_ui_orb_gp_2";

        private List<string> _loadAssetList = new List<string>();

        /// <summary>
        /// ボスアイコンを初期化
        /// </summary>
        /// <param name="bossData">ボスのデータ</param>
        /// <param name="titleLabel">表示するラベル名</param>
        public void Initialize(BossRushLobbyBossData bossData, string titleLabel)
        {
            // Each object is visible for one status only: WIN shows the win label and icon,
            // NO_BATTLE the empty icon, CURRENT_BATTLE the current icon and cursor effect, LOSE
            // the lose icon and label.
            var battleStatus = bossData.Status;

            _winLabel.gameObject.SetActive(battleStatus == BossRushLobbyBossData.BattleStatus.WIN);
            _winIcon.gameObject.SetActive(battleStatus == BossRushLobbyBossData.BattleStatus.WIN);
            _emptyIcon.gameObject.SetActive(battleStatus == BossRushLobbyBossData.BattleStatus.NO_BATTLE);
            _iconCurrent.gameObject.SetActive(battleStatus == BossRushLobbyBossData.BattleStatus.CURRENT_BATTLE);
            _currentCursorEffect.gameObject.SetActive(battleStatus == BossRushLobbyBossData.BattleStatus.CURRENT_BATTLE);
            _loseIcon.gameObject.SetActive(battleStatus == BossRushLobbyBossData.BattleStatus.LOSE);
            _loseLabel.gameObject.SetActive(battleStatus == BossRushLobbyBossData.BattleStatus.LOSE);

            // Both labels are styled whatever the status, including the one that stays hidden.
            _winLabel.applyGradient = true;
            _winLabel.gradientTop = ColorCode.Get(eColorCodeId.GP_SP_WIN_GRAD_TOP);
            _winLabel.gradientBottom = ColorCode.Get(eColorCodeId.GP_SP_WIN_GRAD_BOTTOM);
            _winLabel.effectStyle = UILabel.Effect.Outline8;
            _winLabel.effectColor = ColorCode.Get(eColorCodeId.GP_SP_WIN_OUTLINE);
            _winLabel.color = LabelDefine.TEXT_COLOR_NORMAL;

            _loseLabel.applyGradient = true;
            _loseLabel.gradientTop = ColorCode.Get(eColorCodeId.GP_SP_LOSE_GRAD_TOP);
            _loseLabel.gradientBottom = ColorCode.Get(eColorCodeId.GP_SP_LOSE_GRAD_BOTTOM);
            _loseLabel.effectStyle = UILabel.Effect.Outline8;
            _loseLabel.effectColor = ColorCode.Get(eColorCodeId.GP_SP_LOSE_OUTLINE);
            _loseLabel.color = LabelDefine.TEXT_COLOR_NORMAL;

            // Only finished battles get an effect; NO_BATTLE and CURRENT_BATTLE create none.
            if (battleStatus == BossRushLobbyBossData.BattleStatus.WIN || battleStatus == BossRushLobbyBossData.BattleStatus.LOSE)
            {
                var effectName = battleStatus == BossRushLobbyBossData.BattleStatus.WIN ? WIN_EFFECT_NAME : LOSE_EFFECT_NAME;
                // The same _loadAssetList instance is handed to the effect creation and later to
                // RemoveAssetGroup in OnDestroy.
                var effectParam = new Effect2dCreateParam()
                {
                    Parent = _winEffectParent,
                    EffectName = effectName,
                    ColorCode = null,
                    InitActive = true,
                    UnloadAssetList = _loadAssetList
                };

                EffectUtility.CreateEffect2D(effectParam);
            }

            // The atlas is loaded by a path built from "GrandPrixSpecial" and assigned to every
            // sprite, replacing whatever atlas the prefab set.
            var atlas = Toolbox.ResourcesManager.LoadObject<GameObject>(Toolbox.ResourcesManager.GetAssetTypePath("GrandPrixSpecial",ResourcesManager.AssetLoadPathType.GrandPrixSpecialAtlas)).GetComponent<UIAtlas>();
            _winIcon.atlas = atlas;
            _iconCurrent.atlas = atlas;
            _emptyIcon.atlas = atlas;
            _iconCurrent.atlas = atlas;
            _loseIcon.atlas = atlas;
            _currentCursorEffect.atlas = atlas;

            _titleLabel.text = titleLabel;
        }

        private void OnDestroy()
        {
            // The asset group named by the list is removed and the list emptied, so a later
            // removal does not reuse the old entries.
            Toolbox.ResourcesManager.RemoveAssetGroup(_loadAssetList);
            _loadAssetList.Clear();
        }
    }
}
