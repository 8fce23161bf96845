/*
 * Fills in the player-side hooks that SpineClassCharacter calls while it builds the character in
 * CreateLoadResouceVfx. SetUpAnchor and AttachOtherUI run on the new root object during that
 * build. The getters supply positions, scale, sorting, label depth and stencil. PlayMotion adds
 * one step to the base behaviour: for a no-evolve shift character, the extra motion also starts a
 * timed reset of the Spine layer.
 */
using UnityEngine;
// using Wizard.Battle.View.Battle.Common;  (no such namespace; nothing here used it)
using Wizard.Battle.Player;

namespace Wizard.Battle.Player.ClassCharacter
{
    /// <summary>
    /// プレイヤー映像クラス(スパインアニメーション)
    /// </summary>
    class PlayerSpineClassCharacter : SpineClassCharacter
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
        /// As in the high rank variant, both anchors are measured from the container's bottom edge,
        /// leaving a band 100 pixels tall between 71 and 171.
        /// </summary>
        protected readonly int WIDGET_OFFSET_TOP = 171;
        /// <summary>
        /// プレイヤーCC画面下にある、カットイン入れ替えパネル
        /// </summary>
        protected readonly Vector3 PP_PANEL_POSITION = new Vector3(0f, -34.22f, -29.25f);

        public PlayerSpineClassCharacter()
        {
        }

        /// <summary>
        /// タグ名
        /// </summary>
        /// <returns>文字列</returns>
        protected override string GetTagName()
        {
            return "Player";
        }

        protected override void SetUpAnchor(GameObject o)
        {
            // Set before anchoring; the UIWidget added next ties the root's vertical edges to
            // Battle3DContainer.
            o.transform.localPosition = WIDGET_POSITION;

            UIWidget widget = o.AddComponent<UIWidget>();
            widget.bottomAnchor.relative = 0.0f;
            widget.bottomAnchor.absolute = WIDGET_OFFSET_BOTTOM;
            Transform target = BattleManagerBase.GetIns().Battle3DContainer.transform;
            widget.bottomAnchor.target = target;

            widget.topAnchor.target = target;
            widget.topAnchor.relative = 0.0f;
            widget.topAnchor.absolute = WIDGET_OFFSET_TOP;
        }

        protected override void AttachOtherUI(GameObject o)
        {
            var ppPanel = BattleManagerBase.GetIns().BattlePlayer.BattleView.EpPanel;
            // Moves the EP panel under the character root so it follows that root; Unity keeps the
            // panel's world position at the moment of reparenting.
            ppPanel.transform.parent = o.transform;
        }

        /// <summary>
        /// モーション種類に応じてモーション再生する
        /// モーションが複数ある場合,SpineClipのクラスの中身で再生するクリップを切り替え
        /// </summary>
        /// <param name="motionType">再生するモーションの種類</param>
        public override void PlayMotion(ClassCharaPrm.MotionType motionType)
        {
            // The base records the motion, fires the animator trigger and starts WaitMotionEnd.
            base.PlayMotion(motionType);

            // _isNoEvolveShift is read from master data inside the load vfx, so it stays false,
            // and this branch is skipped, until that has run.
            if (_isNoEvolveShift && motionType == ClassCharaPrm.MotionType.extra)
            {
                // Runs on the shared battle coroutine host. After about 2.83 or 2.87 seconds,
                // depending on frame rate, it calls SetDefaultLayer(false) on the Spine.
                BattleCoroutine.GetInstance().StartCoroutine(WaitReturnOnAnimation());
            }
        }

        public override Vector3 GetSpinePosition()
        {
            // Its z of -0.17 is shallower than the high rank player's -0.27; WaitReturnFrame moves
            // the Spine back to this point.
            return new Vector3(0, -0.02f, -0.17f);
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
            // Enlarges the scale by 0.3125 percent; for example a unit scale becomes 1.003125 on
            // each axis.
            return originalScale * 1.003125f;
        }

        public override int GetSpineSortingOrder(bool isBack = false)
        {
            // isBack is ignored, so front and back both use -2, unlike the high rank variant.
            return -2;
        }

        public override int GetMaskSortingOrder(bool isBack = false)
        {
            return -2;
        }

        protected override Vector3 MessagePosition
        {
            get
            {
                // Takes the screen point at half the width and 5 percent of the height, for
                // example (960, 54, 0) on a 1920x1080 screen, and converts it through the UI
                // camera into world space, so the message position follows the screen size.
                Vector3 position = UIManager.GetInstance().getCamera().ScreenToWorldPoint(new Vector3(Screen.width * ScreenWidthFraction, Screen.height * ScreenHeightFraction, 0));
                return position;
            }
        }

        protected override int GetEmoteLabelDepth()
        {
            // Becomes the depth of the emotion message's Scale panel, which is set in
            // CreateLoadResouceVfx.
            return 42;
        }
        
        /// <summary>
        /// 顔アイコンの取得
        /// </summary>
        /// <returns></returns>
        protected override int GetCharaId()
        {
            // Drives the master data lookup, the SN collab mesh choice and the face icon for the
            // player.
            return GameMgr.GetIns().GetDataMgr().GetPlayerCharaId();
        }

        /// <summary>
        /// skinIdの取得
        /// </summary>
        /// <returns></returns>
        public override int GetSkinId()
        {
            // Its string form names the Spine asset that SpineObject.LoadAndSet loads.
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
            // Local position given to the cloned character under its root.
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
