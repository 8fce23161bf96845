/*
 * The opponent's leader when it uses a 3D model: it extends the shared 3D loading with enemy-side
 * placement and collider size. It also anchors the enemy UI widget to the battle camera and
 * reparents the EP and PP panels under it.
 */
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Player.ClassCharacter
{
    public class Enemy3dClassCharacter : Class3dCharacterBase
    {
        private readonly Vector3 PP_PANEL_POSITION = new Vector3(0.0f, -34.22f, -29.25f);
        private readonly Vector3 WIDGET_POSITION = new Vector3(0f, 490f, 30f);
        private readonly int WIDGET_OFFSET_TOP = -1162;
        private readonly int WIDGET_OFFSET_BOTTOM = 195;

        public Enemy3dClassCharacter(int classId)
        {
            // Stores the class ID and marks this character as the opponent; both members are
            // declared in Class3dCharacterBase.
            _classCharacterId = classId;
            IsPlayer = false;
        }

        public override VfxBase CreateLoadResouceVfx()
        {
            var vfx = SequentialVfxPlayer.Create();

            // The base load is registered first, so the adjustments below run only after it in the
            // sequence.
            vfx.Register(base.CreateLoadResouceVfx());

            vfx.Register(InstantVfx.Create(() =>
            {
                // Moves the root to (-10, 0, 0) locally and resizes the "Collider" child's
                // BoxCollider.
                _root.transform.localPosition = Vector3.left * 10.0f;

                GameObject.transform.Find("Collider").gameObject
                    .GetComponent<BoxCollider>()
                    .size = new Vector3(3.8f, 3.9f, 0.2f);
            }));

            return vfx;
        }

        protected override Vector3 MessagePosition
        {
            get
            {
                return _initPosition + new Vector3(0f, -0.3f, 0f);
            }
        }

        protected override string GetTagName()
        {
            return "Enemy";
        }

        protected override Quaternion ConvertBackPanelRotation(Quaternion originalRotation)
        {
            // Ignores the incoming rotation and always returns the same fixed enemy rotation.
            return Quaternion.Euler(0, -180f, 180f);
        }

        protected override Vector3 GetPosition()
        {
            return Global.CLASS_BATTLE_POSITION_ENEMY;
        }

        protected override void SetUpAnchor(GameObject o)
        {
            o.transform.localPosition = WIDGET_POSITION;
            var w = o.AddComponent<UIWidget>();
            // NGUI anchors: the top edge sits 1162 units below the camera's top, and the bottom
            // edge sits 195 units above the camera's vertical middle.
            w.topAnchor.relative = 1f;
            w.topAnchor.absolute = WIDGET_OFFSET_TOP;

            var cameraTransform = BattleManagerBase.GetIns().Battle3DContainer.transform.Find("Camera");
            w.topAnchor.target = cameraTransform;

            w.bottomAnchor.target = cameraTransform;
            w.bottomAnchor.relative = 0.5f;
            w.bottomAnchor.absolute = WIDGET_OFFSET_BOTTOM;
        }

        protected override void AttachOtherUI(GameObject o)
        {
            // Moves the enemy EP panel under the new widget object.
            BattleManagerBase.GetIns().BattleEnemy.BattleView.EpPanel.transform.parent = o.transform;

            var statusPanelControl = BattleManagerBase.GetIns().BattleEnemy.StatusPanelControl as EnemyStatusPanelControl;
            // The PP panel is reparented only when the status panel control is an
            // EnemyStatusPanelControl; the `as` cast yields null otherwise and the step is
            // skipped.
            if (statusPanelControl)
            {
                statusPanelControl.ChangePPPanelParent(o.transform, PP_PANEL_POSITION);
            }
        }
    }
}
