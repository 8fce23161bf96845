/*
 * Builds and drives a class character drawn with Spine on the battle field, and leaves
 * side-specific layout to subclass hooks. CreateLoadResouceVfx returns a vfx whose delegate does
 * the following: it loads master data, clones the class prefab under a new root, and lets the
 * subclass anchor that root and attach UI. It then sets up meshes, materials, shield, life icon,
 * frame effect, the SpineObject and the message labels, and hides everything. After that, motion
 * and face requests go to the SpineObject's animator and skeleton, and coroutines on
 * BattleCoroutine restore the face after a motion or reset the Spine layer. Most methods
 * dereference _spine, so they expect that load delegate to have run.
 */
using System.Collections;
using UnityEngine;
// using Wizard.Battle.View.Battle.Common;  (no such namespace; nothing here used it)
using Wizard.Battle.Player;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Player.ClassCharacter
{
    public abstract class SpineClassCharacter : ClassCharacterBase
    {
        /// <summary>
        /// スクーリンの横の比率
        /// </summary>
        protected readonly float ScreenWidthFraction = 0.5f;
        /// <summary>
        /// スクリーンの上の比率
        /// </summary>
        protected readonly float ScreenHeightFraction = 0.05f;
        /// <summary>
        /// 現在再生しているモーション
        /// </summary>
        /// <returns></returns>
        private ClassCharaPrm.MotionType _currentMotion = ClassCharaPrm.MotionType.idle;

        /// <summary>
        /// 身代わりスキルでもらったスキル(無進化シフトスキル)かどうか
        /// </summary>
        protected bool _isNoEvolveShift;

        /// <summary>
        /// 対戦相手の大将スキルが右から左に使うかどうか
        /// </summary>
        protected bool _isOpponentReverse;
        
        /// <summary>
        /// スパインクラス
        /// </summary>
        private SpineObject _spine;

        /// <summary>
        /// SNコラボ専用スキンかどうか
        /// </summary>
        /// <returns></returns>
        private bool IsSnCollabSkin => Global.IsSnCollabSkin(GetCharaId());

        /// <summary>
        /// Everything below runs inside the delegate handed to InstantVfx.Create, not when this
        /// method is called; _spine, GameObject and the labels stay null until then.
        /// </summary>
        public override VfxBase CreateLoadResouceVfx()
        {
            return InstantVfx.Create(() =>
            {
                // The master data for the character id supplies the prefab path, the no-evolve
                // shift and reverse flags, and the class colour id.
                ClassCharacterMasterData classCharacterMasterData = GameMgr.GetIns().GetDataMgr().GetCharaPrmByCharaId(GetCharaId());

                var card = new ClassCardCreator(Cute.Toolbox.ResourcesManager.LoadObject<GameObject>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(classCharacterMasterData.path, Cute.ResourcesManager.AssetLoadPathType.ClassCharaMesh, true), true, false));
                GameObject prefab = card.LoadRootObject();

                // Read later by subclass PlayMotion and by IsNoEvolveShift.
                _isNoEvolveShift = classCharacterMasterData.IsNoEvolveShift;
                // Only enemy Spine instances can be reversed; for every other subclass the flag
                // stays false whatever the master data says.
                _isOpponentReverse = (this is EnemySpineClassCharacter) && classCharacterMasterData.IsOpponentReverse;

                //親
                GameObject rootClassObject = NGUITools.AddChild(BattleManagerBase.GetIns().Battle3DContainer);
                rootClassObject.name = "ClassCharacterRoot";
                GameObject clone = GameMgr.GetIns().GetPrefabMgr().CloneObjectToParent(prefab, rootClassObject);
                // The subclass hooks run on the root before the clone is configured; the player
                // versions add an anchored UIWidget and move the EP panel under the root.
                SetUpAnchor(rootClassObject);
                AttachOtherUI(rootClassObject);
                //ラッパー
                GameObject wrapObject = clone.transform.Find("ClassObj").gameObject;
                //コライダー
                GameObject col = clone.transform.Find("Collider").gameObject;
                // From here on, GameObject refers to the cloned prefab, not the root. The clone,
                // the wrapper and the collider all receive the side tag from GetTagName.
                GameObject = clone;
                GameObject.tag = GetTagName();

                GameObject.transform.localPosition = GetPosition();
                // Captured right after GetPosition is applied, so it holds the resulting world
                // position.
                _initPosition = GameObject.transform.position;
                wrapObject.transform.localScale = Global.CLASS_BATTLE_SCALE;
                wrapObject.tag = GetTagName();
                col.tag = GetTagName();

                //ラッパー内のクラス表示部分
                Component com = wrapObject.transform.Find("Class");
                //烏賊の場合
                string meshName = IsSnCollabSkin ? "md_Encampment_sn_Base" : "md_Encampment_Base";
                // The base mesh switches to the SN collab variant when the character id is an SN
                // collab skin. The outline mesh and the frame material and texture below follow
                // the same rule.
                com.GetComponent<MeshFilter>().sharedMesh = Cute.Toolbox.ResourcesManager.LoadObject<Mesh>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(meshName, Cute.ResourcesManager.AssetLoadPathType.ClassCharaMesh, true), true, false);
                // The class body goes to layer 15 and its outline child to layer 10.
                MotionUtils.SetLayerAll(com.gameObject, 15);

                //ラッパー内のクラスのアウトライン表示部分
                Transform outSide = com.transform.GetChild(0);
                //烏賊の場合
                string outsideMeshName = IsSnCollabSkin ? "md_Encampment_sn_Outside" : "md_Encampment_outside";
                outSide.GetComponent<MeshFilter>().sharedMesh = Cute.Toolbox.ResourcesManager.LoadObject<Mesh>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(outsideMeshName, Cute.ResourcesManager.AssetLoadPathType.ClassCharaMesh, true), true, false);
                MotionUtils.SetLayerAll(outSide.gameObject, 10);

                //カードテンプレート
                CardTemplate tmpl = clone.AddComponent<CardTemplate>();
                // The CardTemplate on the clone collects the wrapper, the collider, the normal
                // frame effect and the life label as they are set up.
                tmpl.CardWrapObjTemp = wrapObject;
                tmpl.Collider = col.GetComponent<BoxCollider>();

                //裏面
                Transform rotate = com.transform;
                // Subclass hook for the back panel; the player versions return the rotation
                // unchanged.
                rotate.localRotation = ConvertBackPanelRotation(rotate.localRotation);

                //ラッパー内のバリア部分
                GameObject shield = wrapObject.transform.Find("Shield").gameObject;
                shield.GetComponent<MeshFilter>().sharedMesh = Cute.Toolbox.ResourcesManager.LoadObject<Mesh>(Cute.Toolbox.ResourcesManager.GetAssetTypePath("md_Encampment_Shield", Cute.ResourcesManager.AssetLoadPathType.ClassCharaMesh, true), true, false);
                shield.GetComponent<MeshRenderer>().sharedMaterial = Cute.Toolbox.ResourcesManager.LoadObject<Material>(Cute.Toolbox.ResourcesManager.GetAssetTypePath("mt_Encampment_Shield", Cute.ResourcesManager.AssetLoadPathType.ClassCharaMaterial, true), true, false);
                // Setting mainTexture on a sharedMaterial changes the material asset itself, so
                // every renderer sharing that material shows this texture.
                shield.GetComponent<MeshRenderer>().sharedMaterial.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath("tx_Encampment_Shield", Cute.ResourcesManager.AssetLoadPathType.ClassCharaTexture, true), true, false);

                shield.transform.localPosition = GetShieldPosition();
                // The shield's position comes from a subclass hook, while its scale of (1.5, 1.5,
                // 1) is fixed.
                shield.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
                GameMgr.GetIns().GetEffectMgr().SetParticleShader(shield);

                //追加パーツを適用
                //烏賊の場合
                string frameMaterialName = IsSnCollabSkin ? "mt_Encampment_sn_Frame" : "mt_Encampment_Frame";
                //烏賊の場合
                string texName = IsSnCollabSkin ? "tx_Encampment_sn_Frame" : "tx_Encampment_Frame";

                MeshRenderer meshRenderer = com.GetComponent<MeshRenderer>();
                MeshRenderer meshRendererOutline = outSide.GetComponent<MeshRenderer>();

                var frameMat = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(frameMaterialName, Cute.ResourcesManager.AssetLoadPathType.ClassCharaMaterial, true), true, false) as Material;
                // If the frame material fails to load, only its texture step is skipped and null
                // is passed on as frameMat.
                if (frameMat != null)
                {
                    frameMat.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(texName, Cute.ResourcesManager.AssetLoadPathType.ClassCharaFrameTexture, true), true, false);
                }
                Material charaMat = Cute.Toolbox.ResourcesManager.LoadObject<Material>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(GetTextureName(), Cute.ResourcesManager.AssetLoadPathType.ClassCharaMaterial, true), true, false);
                // The class colour id is formatted with two digits, so 7 becomes "07", to build
                // the encampment texture path.
                charaMat.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(classCharacterMasterData.ClassColorId.ToString("00"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaEncampment, true), true, false);
                CardCreatorBase.SetupClassMaterialToCenterCharacterMesh(meshRenderer, meshRendererOutline, charaMat, frameMat);
                shield.SetActive(true);

                SBattleLoad loader = BattleManagerBase.GetIns().SBattleLoad;
                // Cloned under Battle3DContainer and then reparented to the wrapper; after the
                // reparent, its local position, rotation and scale are overwritten.
                GameObject spriteFlame = GameMgr.GetIns().GetPrefabMgr().CloneObjectToParent(Cute.Toolbox.ResourcesManager.LoadObject<GameObject>(Cute.Toolbox.ResourcesManager.GetAssetTypePath("cmn_frame_class_1", Cute.ResourcesManager.AssetLoadPathType.Effect2D, true), true, false), BattleManagerBase.GetIns().Battle3DContainer);
                GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(spriteFlame, null, true, true);
                spriteFlame.transform.parent = wrapObject.transform;
                spriteFlame.transform.localPosition = new Vector3(0, 0.1f, 0.15f);
                spriteFlame.transform.localRotation = GetMaskImageRotation();
                spriteFlame.transform.localScale = new Vector3(6.4f, 6.4f, 20.48f);
                // Hidden until something enables it through tmpl.FrameEffectNormal.
                spriteFlame.SetActive(false);

                //通常の枠エフェクト
                tmpl.FrameEffectNormal = spriteFlame;

                //ライフアイコン
                GameObject lifeIcon = GameMgr.GetIns().GetPrefabMgr().CloneObjectToParent(loader.LifePoolIcon, BattleManagerBase.GetIns().Battle3DContainer);
                lifeIcon.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                // Parented to the shield so it moves with it; its local position comes from
                // GetLifeIconPosition.
                lifeIcon.transform.parent = shield.transform;
                lifeIcon.transform.localPosition = GetLifeIconPosition();

                //シールド情報
                wrapObject.transform.localScale = new Vector3(80f, 80f, 25f);
                col.transform.localScale = new Vector3(80f, 80f, 25f);

                // The life text comes from the card parameter with id 0.
                CardParameter param = CardMaster.GetInstanceForBattle().GetCardParameterFromId(0);

                UILabel lifeLabel = lifeIcon.transform.Find("LifeLabel").GetComponent<UILabel>();
                //シールドライフ
                tmpl.LifeLabelTemp = lifeLabel;
                lifeLabel.text = param.Life.ToString();

                _spine = new SpineObject();
                // The skin id in string form names the Spine asset, which is attached under the
                // wrapper so it moves and scales with it.
                _spine.LoadAndSet(GetSkinId().ToString(), this, wrapObject.transform, false);

                //感情メッセージの設定
                GameMgr.GetIns().GetPrefabMgr().Load("UI/Battle/EmotionMessage");
                // The emotion and environment labels live under BtlUIContainer, not under the
                // class root; both start hidden.
                _emotionLabel = NGUITools.AddChild(BattleManagerBase.GetIns().BtlUIContainer, GameMgr.GetIns().GetPrefabMgr().Get("UI/Battle/EmotionMessage"));
                // Depth comes from the subclass, for example 42 for the player Spine character.
                _emotionLabel.transform.Find("Scale").GetComponent<UIPanel>().depth = GetEmoteLabelDepth();
                _emotionLabel.SetActive(false);

                //環境メッセージの設定
                GameMgr.GetIns().GetPrefabMgr().Load("UI/Battle/EnvironmentMessage");
                _enviromentLabel = NGUITools.AddChild(BattleManagerBase.GetIns().BtlUIContainer, GameMgr.GetIns().GetPrefabMgr().Get("UI/Battle/EnvironmentMessage"));
                _enviromentLabel.SetActive(false);

                // The whole character starts inactive after loading.
                GameObject.SetActive(false);
            });
        }

        public override void ClearResourceObject()
        {
            // _spine is null until the load delegate has run, so clearing is skipped before that.
            if (_spine != null)
            {
                _spine.Clear();
            }
        }

        /// <summary>
        /// モーション種類に応じてモーション再生する
        /// モーションが複数ある場合,SpineClipのクラスの中身で再生するクリップを切り替え
        /// </summary>
        /// <param name="motionType">再生するモーションの種類</param>
        public override void PlayMotion(ClassCharaPrm.MotionType motionType)
        {
            // During recovery the motion is not recorded either, so GetMotion keeps returning the
            // previous value.
            if (BattleManagerBase.GetIns().IsRecovery)
            {
                return;
            }

            // Recorded before the animation check, so GetMotion returns the requested motion even
            // when animation is off or the animator is missing.
            _currentMotion = motionType;
            if (!_isAnimation || _spine._animator == null)
            {
                return;
            }
            // The trigger name is the enum name; for example MotionType.extra fires "extra".
            _spine._animator.SetTrigger(motionType.ToString());
            // Starts the coroutine that sets the face back to skin_01 once the motion's time has
            // passed.
            BattleCoroutine.GetInstance().StartCoroutine(WaitMotionEnd());
        }

        /// <summary>
        /// モーションを待機状態に戻し表情リセット
        /// </summary>
        public override void ResetMotion()
        {
            _currentMotion = ClassCharaPrm.MotionType.idle;
            // Jumps straight to the idle state on layer 0 at normalized time 0, without a
            // transition, before resetting the face.
            _spine._animator.Play(ClassCharaPrm.MotionType.idle.ToString(), 0, 0);
            _spine.WaitChangeFace(ClassCharaPrm.FaceType.skin_01.ToString());
        }

        /// <summary>
        /// アニメーターのSetTriggerを呼び出します
        /// クリップや指定済みのトランジションなら、開始時間だけ変えて再生できるので使う
        /// </summary>
        /// <param name="triggerName"></param>
        public override void SetTrigger(string triggerName)
        {
            // Goes straight to the animator, with no recovery or animation-enabled check, and
            // leaves _currentMotion unchanged.
            _spine._animator.SetTrigger(triggerName);
        }

        /// <summary>
        /// 再生中のモーションを取得
        /// </summary>
        public override ClassCharaPrm.MotionType GetMotion()
        {
            return _currentMotion;
        }

        /// <summary>
        /// 画面外に飛ばす
        /// </summary>
        public override void OutFrame()
        {
            // With animation off, the character stays where it is.
            if (!_isAnimation)
            {
                return;
            }
            _spine.OutFrame(false);
        }

        /// <summary>
        /// 表情切り替え
        /// </summary>
        /// <param name="faceType">表情の種類</param>
        public override void ChangeFace(ClassCharaPrm.FaceType faceType)
        {
            // Returns when there is no battle manager or while recovery is running.
            if (BattleManagerBase.GetIns() == null || BattleManagerBase.GetIns().IsRecovery)
            {
                return;
            }

            if (!_isAnimation || _spine._skeletonMecanim == null)
            {
                return;
            }
            // The face change is deferred to a coroutine so it lands after the frame in which a
            // motion resets the face.
            BattleCoroutine.GetInstance().StartCoroutine(WaitChangeFace(faceType));
        }

        public override IEnumerator WaitChangeFace(ClassCharaPrm.FaceType faceType)
        {
            yield return null;//モーション呼び出しで強制的に顔に戻されるより後に呼ぶために1Update待つ
            string faceAnimName = faceType.ToString();
            _spine.WaitChangeFace(faceAnimName);
        }

        /// <summary>
        /// アニメーションを有効にする
        /// </summary>
        /// <param name="enable"></param>
        public override void SetAnimationEnable(bool enable)
        {
            bool preEnable = _isAnimation;
            _isAnimation = enable;
            // Hands SpineObject both the new and the previous state.
            _spine.SetAnimationEnable(_isAnimation, preEnable, false, false);
        }

        /// <summary>
        /// アニメーションが有効かを調べる
        /// </summary>
        public override bool IsAnimationEnable()
        {
            return _isAnimation;
        }

        /// <summary>
        /// モーションの再生が終了するまで待機し顔を戻す
        /// </summary>
        /// <returns></returns>
        public override IEnumerator WaitMotionEnd()
        {
            // Waits one frame so the animator state reflects the trigger that was just set before
            // its length is read.
            yield return null;

            float waitTime = 0.0f;
            //カットインのみメインテクスチャを待機中に使っているため、モーションの長さを半分にする
            if (GetCurrentClipIsName(ClassCharaPrm.MotionType.idle))
            {
                // When the current state is idle, only half its length is waited; for example 2.0
                // seconds becomes 1.0.
                waitTime = (_spine._animator.GetCurrentAnimatorStateInfo(0).length * 0.5f);
            }
            else
            {
                // Any other state waits its full length.
                waitTime = _spine._animator.GetCurrentAnimatorStateInfo(0).length;
            }

            //誤差を生じさせないように余裕を見て戻す
            waitTime -= Time.deltaTime * 2.0f;

            //あらかじめ指定した長さ待機し削除
            yield return new WaitForSeconds(waitTime);

            // Worked example: a 2.0 second non-idle state at 60 fps waits 2.0 - 2 × 0.0167 ≈ 1.967
            // seconds. ChangeFace then waits one more frame, and skips the change during recovery
            // or while animation is off.
            ChangeFace(ClassCharaPrm.FaceType.skin_01);
        }

        /// <summary>
        /// 無進化へのシフトスキルの場合,StandByAnimationのモーションに戻る前に,中心画像の轍がへんてになるため,
        /// 一定時間,画像を待機状態にする
        /// </summary>
        /// <returns></returns>
        public IEnumerator WaitReturnOnAnimation()
        {
            //60Hz、30Hz対策
            float waitTime = (Cute.Toolbox.QualityManager.GetFrameRate() == 60 ? 85 : 86) / 30f;

            // At 60 fps this waits 85 / 30 ≈ 2.833 seconds; at any other frame rate it waits 86 /
            // 30 ≈ 2.867 seconds.
            yield return new WaitForSeconds(waitTime);

            _spine.SetDefaultLayer(false);
        }

        /// <summary>
        /// 画面内の待機位置に戻る
        /// </summary>
        /// <returns></returns>
        protected override IEnumerator WaitReturnFrame()
        {
            // Moves the Spine back to the subclass's GetSpinePosition, for example (0, -0.02,
            // -0.17) for the plain player character.
            yield return _spine.WaitReturnFrame(GetSpinePosition(), false);
        }

        /// <summary>
        /// 現在の再生クリップの時間を返す
        /// </summary>
        /// <returns></returns>
        public override float GetCurrentClipTime()
        {
            if (_spine._animator == null)
            {
                return 0.0f;
            }

            // The full length in seconds of the current layer 0 state, not the elapsed time; the
            // method returns 0 when there is no animator.
            return _spine._animator.GetCurrentAnimatorStateInfo(0).length;
        }
        /// <summary>
        /// 現在の再生クリップが指定クリップかどうか返す
        /// </summary>
        /// <returns></returns>
        public override bool GetCurrentClipIsName(ClassCharaPrm.MotionType motionType)
        {
            if (_spine._animator == null)
            {
                return false;
            }
            // Compares the layer 0 state name with the enum name, and returns false when there is
            // no animator.
            return _spine._animator.GetCurrentAnimatorStateInfo(0).IsName(motionType.ToString());
        }

        /// <summary>
        /// 無進化シフトスキルかどうか
        /// </summary>
        /// <returns></returns>
        public override bool IsNoEvolveShift()
        {
            // Set from master data during loading, and false before that.
            return _isNoEvolveShift;
        }

        /// <summary>
        /// 対戦相手の大将スキルの表示方向が反転しているかどうか
        /// true:右から左
        /// false:左から右
        /// </summary>
        /// <returns></returns>
        public override bool IsOpponentReverse()
        {
            // Always false for subclasses other than EnemySpineClassCharacter, and false before
            // loading.
            return _isOpponentReverse;
        }
    }
}
