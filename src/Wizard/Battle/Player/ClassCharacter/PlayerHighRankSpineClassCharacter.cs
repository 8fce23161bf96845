/*
 * Overrides the hooks of HighRankSpineClassCharacter with player-side layout values. SetUpAnchor
 * ties the character root to the battle 3D container, and AttachOtherUI moves the EP panel under
 * that root. The getters return fixed positions, scale, sorting orders, label depth and stencil,
 * while the character and skin ids are read from the player's data on each call.
 */
using Cute;
using UnityEngine;
// using Wizard.Battle.View.Battle.Common;  (no such namespace; nothing here used it)

namespace Wizard.Battle.Player.ClassCharacter
{
    /// <summary>
    /// 上位ランクのプレイヤー用CCスパインクラス
    /// </summary>
    class PlayerHighRankSpineClassCharacter : HighRankSpineClassCharacter
    {
        /// <summary>
        /// UIWidgetを配置する位置
        /// </summary>
        protected readonly Vector3 WIDGET_POSITION = new Vector3(0, -460, 30);
        /// <summary>
        /// UIWidgetをBattle3DContainerの上辺と何ピクセル離すか
        /// </summary>
        protected readonly int  WIDGET_OFFSET_BOTTOM = 71;
        /// <summary>
        /// Both anchors use relative 0, so both offsets are measured from the same bottom edge of
        /// Battle3DContainer. With 71 and 171 the widget spans a band 100 pixels tall.
        /// </summary>
        protected readonly int WIDGET_OFFSET_TOP = 171;
        /// <summary>
        /// プレイヤーCC画面下にある、カットイン入れ替えパネル
        /// </summary>
        protected readonly Vector3 PP_PANEL_POSITION = new Vector3(0f, -34.22f, -29.25f);

        protected override string GetTagName()
        {
            return "Player";
        }

        protected override void SetUpAnchor(GameObject o)
        {
            // This is the initial local position of the root; the anchors set below then tie its
            // vertical edges to Battle3DContainer.
            o.transform.localPosition = WIDGET_POSITION;

            UIWidget widget = o.AddComponent<UIWidget>();
            widget.bottomAnchor.relative = 0.0f;
            widget.bottomAnchor.absolute = WIDGET_OFFSET_BOTTOM;
            // The same container transform is the target for both anchors.
            Transform target = BattleManagerBase.GetIns().Battle3DContainer.transform;
            widget.bottomAnchor.target = target;

            widget.topAnchor.target = target;
            widget.topAnchor.relative = 0.0f;
            widget.topAnchor.absolute = WIDGET_OFFSET_TOP;
        }

        protected override void AttachOtherUI(GameObject o)
        {
            var ppPanel = BattleManagerBase.GetIns().BattlePlayer.BattleView.EpPanel;
            // Reparenting keeps the panel's current world position, but from now on the panel
            // follows the character root, including when the root is moved or deactivated.
            ppPanel.transform.parent = o.transform;
        }

        public override Vector3 GetSpinePosition()
        {
            // Its z of -0.27 sits deeper than the plain player Spine character's -0.17.
            return new Vector3(0, -0.02f, -0.27f);
        }

        protected override string GetTextureName()
        {
            return "mt_Encampment_Chara_1";
        }

        public override Vector3 GetMaskImagePosition()
        {
            return new Vector3(0, 0.12f, 0);
        }

        protected override Vector3 GetShieldPosition()
        {
            Vector3 position = new Vector3(2.0f, 1.7f, 0);
            return position;
        }

        protected override Vector3 GetLifeIconPosition()
        {
            return new Vector3(0, 0, 0.1f);
        }

        public override Quaternion GetMaskImageRotation()
        {
            return Quaternion.identity;
        }

        public override Vector3 ConvertSpineScale(Vector3 originalScale)
        {
            // Enlarges the scale by 0.3125 percent; for example (100, 100, 1) becomes (100.3125,
            // 100.3125, 1.003125).
            return originalScale * 1.003125f;
        }

        public override int GetSpineSortingOrder(bool isBack = false)
        {
            // The back layer is -10 and the front is -2. The mask returns the same pair, so the
            // Spine and its mask stay at matching sorting levels.
            return isBack ? -10 : -2;
        }

        public override int GetMaskSortingOrder(bool isBack = false)
        {
            return isBack ? -10 : -2;
        }

        protected override int GetEmoteLabelDepth()
        {
            return 42;
        }

        /// <summary>
        /// 顔アイコンの取得
        /// </summary>
        /// <returns></returns>
        protected override int GetCharaId()
        {
            // Read from the data manager on every call rather than cached.
            return GameMgr.GetIns().GetDataMgr().GetPlayerCharaId();
        }

        /// <summary>
        /// skinIdの取得
        /// </summary>
        /// <returns></returns>
        public override int GetSkinId()
        {
            return GameMgr.GetIns().GetDataMgr().GetPlayerSkinId();
        }

        /// <summary>
        /// ステンシルの取得
        /// </summary>
        /// <returns></returns>
        public override int GetStencil()
        {
            return 3;
        }

        protected override Vector3 GetPosition()
        {
            // Local position of the cloned character under its root.
            return Global.CLASS_BATTLE_POSITION_PLAYER;
        }

        /// <summary>
        /// 裏面のパネルのrotationを取得
        /// </summary>
        /// <returns></returns>
        protected override Quaternion ConvertBackPanelRotation(Quaternion originalRotation)
        {
            // The player side keeps the back panel rotation unchanged.
            return originalRotation;
        }
    }
}
