/*
 * The opponent's leader rendered with the standard Spine renderer, with its placement data fixed
 * for the enemy side. After the base load it resizes the collider, anchors the enemy UI widget to
 * the battle camera, and reparents the EP and PP panels under that widget. Character and skin IDs
 * come from the data manager's enemy values. The Spine X scale is mirrored when the enemy reverse
 * setting is 1. Unlike the high-rank variant, it uses one sorting order for both front and back.
 */
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Player.ClassCharacter
{
    class EnemySpineClassCharacter : SpineClassCharacter
    {
        /// <summary>
        /// Used by SetUpAnchor and AttachOtherUI below.
        /// </summary>
        protected readonly Vector3 WIDGET_POSITION = new Vector3(0f, 490f, 30f);
        protected readonly int WIDGET_OFFSET_BOTTOM = 195;
        protected readonly int WIDGET_OFFSET_TOP = -1162;
        protected readonly Vector3 PP_PANEL_POSITION = new Vector3(0.0f, -34.22f, -29.25f);

        public override VfxBase CreateLoadResouceVfx()
        {
            var vfx = SequentialVfxPlayer.Create();

            // The collider resize is registered after the base load vfx, so it runs once that step
            // has finished in the sequence.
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
            // The top anchor is the camera's top edge minus 1162 units, and the bottom anchor is
            // the camera's middle plus 195 units.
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
            // Reparents the EP panel unconditionally; the PP panel is moved only for an
            // EnemyStatusPanelControl.
            BattleManagerBase.GetIns().BattleEnemy.BattleView.EpPanel.transform.parent = o.transform;

            var statusPanelControl = BattleManagerBase.GetIns().BattleEnemy.StatusPanelControl as EnemyStatusPanelControl;
            if (statusPanelControl)
            {
                statusPanelControl.ChangePPPanelParent(o.transform, PP_PANEL_POSITION);
            }
        }




        public override Vector3 GetSpinePosition()
        {
            // Local Spine offset under the enemy frame, with Z at -0.17.
            return new Vector3(0f, -0.36f, -0.17f);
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
            return Quaternion.Euler(new Vector3(0f, 0f, 180f));
        }

        public override Vector3 ConvertSpineScale(Vector3 originalScale)
        {
            // When reverse is 1, X is negated and scaled by 0.934, then the whole vector is scaled
            // by 1.003125. For example, (2,1,1) becomes about (-1.8738, 1.0031, 1.0031). Otherwise
            // (2,1,1) becomes (1.868, 1, 1).
            if (GameMgr.GetIns().GetDataMgr().GetEnemyBattleSkillReverse() == 1)
            {
                return new Vector3(-originalScale.x * ENEMY_ORTHO_SCALE_X, originalScale.y, originalScale.z) * 1.003125f;
            }

            return new Vector3(originalScale.x * ENEMY_ORTHO_SCALE_X, originalScale.y, originalScale.z);
        }

        public override int GetSpineSortingOrder(bool isBack = false)
        {
            // isBack is ignored, so front and back layers share order -1.
            return -1;
        }

        public override int GetMaskSortingOrder(bool isBack = false)
        {
            return -1;
        }

        protected override int GetEmoteLabelDepth()
        {
            return 0;
        }

        protected override int GetCharaId()
        {
            // The data manager's enemy character ID.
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
            // The enemy side's stencil value.
            return 2;
        }

        protected override Vector3 GetPosition()
        {
            return Global.CLASS_BATTLE_POSITION_ENEMY;
        }

        protected override Quaternion ConvertBackPanelRotation(Quaternion originalRotation)
        {
            // Fixed rotation; the original rotation is not used.
            return Quaternion.Euler(0, -180f, 180f);
        }

        protected override Vector3 MessagePosition
        {
            get
            {
                // Places the voice bubble and environment label 0.3 units below _initPosition.
                return _initPosition + new Vector3(0f, -0.3f, 0f);
            }
        }
    }
}
