/*
 * The opponent's leader rendered with the high-rank Spine renderer. It adds a resized collider
 * after the base load, anchors the enemy UI widget to the battle camera, and reparents the EP and
 * PP panels under it. It returns enemy-side positions, a 180° mask rotation, stencil 2, and
 * separate front and back sorting orders. The character and skin IDs come from the data manager's
 * enemy values, and the Spine X scale is mirrored when the enemy reverse setting is 1.
 */
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Player.ClassCharacter
{
    class EnemyHighRankSpineClassCharacter : HighRankSpineClassCharacter
    {
        /// <summary>
        /// Widget placement and anchor offsets used by SetUpAnchor, plus the local PP panel
        /// position passed on by AttachOtherUI.
        /// </summary>
        protected readonly Vector3 WIDGET_POSITION = new Vector3(0f, 490f, 30f);
        protected readonly int WIDGET_OFFSET_BOTTOM = 195;
        protected readonly int WIDGET_OFFSET_TOP = -1162;
        protected readonly Vector3 PP_PANEL_POSITION = new Vector3(0.0f, -34.22f, -29.25f);

        public override VfxBase CreateLoadResouceVfx()
        {
            var vfx = SequentialVfxPlayer.Create();

            // Runs the base loading step first, then resizes the collider on the loaded object.
            vfx.Register(base.CreateLoadResouceVfx());

            vfx.Register(InstantVfx.Create(() =>
            {
                GameObject.transform.Find("Collider").gameObject
                    .GetComponent<BoxCollider>()
                    .size = new Vector3(3.8f, 3.9f, 0.2f);
            }));

            return vfx;
        }

        protected override string GetTagName()
        {
            return "Enemy";
        }

        protected override void SetUpAnchor(GameObject o)
        {
            o.transform.localPosition = WIDGET_POSITION;
            var w = o.AddComponent<UIWidget>();
            // The top edge is anchored 1162 units below the camera's top, and the bottom edge 195
            // units above the camera's vertical middle.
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
            BattleManagerBase.GetIns().BattleEnemy.BattleView.EpPanel.transform.parent = o.transform;

            // Only an EnemyStatusPanelControl has its PP panel moved; any other control type skips
            // this step.
            var statusPanelControl = BattleManagerBase.GetIns().BattleEnemy.StatusPanelControl as EnemyStatusPanelControl;
            if (statusPanelControl)
            {
                statusPanelControl.ChangePPPanelParent(o.transform, PP_PANEL_POSITION);
            }
        }




        public override Vector3 GetSpinePosition()
        {
            // Fixed local offset for the Spine object under the enemy frame.
            return new Vector3(0f, -0.36f, -0.27f);
        }

        protected override string GetTextureName()
        {
            return "mt_Encampment_Chara_1_Rev";
        }

        public override Vector3 GetMaskImagePosition()
        {
            return new Vector3(0.0f, 0.04f, 0f);
        }

        protected override Vector3 GetShieldPosition()
        {
            return new Vector3(1.86f, 0.4f, 0f);
        }

        protected override Vector3 GetLifeIconPosition()
        {
            return new Vector3(0f, 0f, 0.1f);
        }

        public override Quaternion GetMaskImageRotation()
        {
            // The mask image is turned 180° around Z for the enemy side.
            return Quaternion.Euler(new Vector3(0f, 0f, 180f));
        }

        public override Vector3 ConvertSpineScale(Vector3 originalScale)
        {
            // Only the value 1 mirrors the sprite. For example, scale (1,1,1) becomes about
            // (-0.9369, 1.0031, 1.0031), because the whole vector is multiplied by 1.003125. Any
            // other value gives (0.934, 1, 1).
            if (GameMgr.GetIns().GetDataMgr().GetEnemyBattleSkillReverse() == 1)
            {
                return new Vector3(-originalScale.x * ENEMY_ORTHO_SCALE_X, originalScale.y, originalScale.z) * 1.003125f;
            }

            return new Vector3(originalScale.x * ENEMY_ORTHO_SCALE_X, originalScale.y, originalScale.z);
        }

        public override int GetSpineSortingOrder(bool isBack = false)
        {
            // The front layer uses -1 and the back layer uses -9, for both Spine and mask.
            if (!isBack)
            {
                return -1 ;
            }
            return -9;
        }

        public override int GetMaskSortingOrder(bool isBack = false)
        {
            if (!isBack)
            {
                return -1;
            }
            return -9;
        }

        protected override int GetEmoteLabelDepth()
        {
            return 0;
        }

        protected override int GetCharaId()
        {
            // The character and skin IDs are always the enemy's values from the data manager.
            return GameMgr.GetIns().GetDataMgr().GetEnemyCharaId();
        }

        /// <summary>
        /// スキン (着せ替え) ID
        /// </summary>
        public override int GetSkinId()
        {
            return GameMgr.GetIns().GetDataMgr().GetEnemySkinId();
        }

        public override int GetStencil()
        {
            // Stencil value used for the enemy side.
            return 2;
        }

        protected override Vector3 GetPosition()
        {
            return Global.CLASS_BATTLE_POSITION_ENEMY;
        }

        protected override Quaternion ConvertBackPanelRotation(Quaternion originalRotation)
        {
            return Quaternion.Euler(0, -180f, 180f);
        }

        protected override Vector3 MessagePosition
        {
            get
            {
                // The bubble and environment label sit 0.3 units below _initPosition.
                return _initPosition + new Vector3(0f, -0.3f, 0f);
            }
        }
    }
}
