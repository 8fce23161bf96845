/*
 * Player-side 3D class character that supplies, through overrides, the tag, board position,
 * anchoring and part offsets the base class asks for. The constructor sets the class id and marks
 * the character as the player's; SetClassId can change the id afterwards.
 */
using UnityEngine;

namespace Wizard.Battle.Player.ClassCharacter
{
    public class Player3dClassCharacter : Class3dCharacterBase
    {
        private readonly float ScreenWidthFraction = 0.5f;
        private readonly float ScreenHeightFraction = 0.05f;

        /// <summary>
        /// Local position given to the root in SetUpAnchor; the two offsets below are NGUI anchor
        /// pixels.
        /// </summary>
        private readonly Vector3 WIDGET_POSITION = new Vector3(0f, -460f, 30f);
        private readonly int     WIDGET_OFFSET_BOTTOM = 71;
        private readonly int     WIDGET_OFFSET_TOP = 171;

        public Player3dClassCharacter(int classId)
        {
            _classCharacterId = classId;
            IsPlayer = true;
        }

        protected override Vector3 MessagePosition
        {
            get
            {
                return UIManager.GetInstance().getCamera().ScreenToWorldPoint(new Vector3(Screen.width * ScreenWidthFraction, Screen.height * ScreenHeightFraction, 0));
            }
        }

        public void SetClassId(int id)
        {
            _classCharacterId = id;
        }

        protected override string GetTagName()
        {
            return "Player";
        }

        /// <summary>
        /// The player's panel keeps its original rotation unchanged.
        /// </summary>
        protected override Quaternion ConvertBackPanelRotation(Quaternion originalRotation)
        {
            return originalRotation;
        }

        protected override Vector3 GetPosition()
        {
            return Global.CLASS_BATTLE_POSITION_PLAYER;
        }

        /// <summary>
        /// Places the root, then anchors a UIWidget's top and bottom to Battle3DContainer with
        /// relative 0, the container's bottom edge. The absolute offsets are 71 and 171, so the
        /// widget spans 100 pixels starting 71 above that edge.
        /// </summary>
        protected override void SetUpAnchor(GameObject o)
        {
            o.transform.localPosition = WIDGET_POSITION;

            var widget = o.AddComponent<UIWidget>();

            widget.bottomAnchor.relative = 0f;
            widget.bottomAnchor.absolute = WIDGET_OFFSET_BOTTOM;

            var container = BattleManagerBase.GetIns().Battle3DContainer.transform;

            widget.bottomAnchor.target = container;

            widget.topAnchor.target = container;
            widget.topAnchor.relative = 0f;
            widget.topAnchor.absolute = WIDGET_OFFSET_TOP;
        }

        protected override void AttachOtherUI(GameObject o)
        {
            // Moves the player's EP panel under the character root so it follows that root.
            BattleManagerBase.GetIns().BattlePlayer.BattleView.EpPanel.transform.parent = o.transform;
        }

        public override Vector3 GetMaskImagePosition()
        {
            return new Vector3(0f, 0.12f, 0f);
        }

        protected override Vector3 GetShieldPosition()
        {
            return new Vector3(2.0f, 1.7f, 0.0f);
        }

        protected override Vector3 GetLifeIconPosition()
        {
            return new Vector3(0.0f, 0.0f, 0.1f);
        }

        public override Quaternion GetMaskImageRotation()
        {
            return Quaternion.identity;
        }
    }
}
