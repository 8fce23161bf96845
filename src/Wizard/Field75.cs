/*
 * Builds and animates battle field 75. BattleFieldBuild waits for the field object by path and
 * parents it under the game manager. It then fills the shared dictionaries with the gate and tub
 * objects, their Animators and two particle systems. Loading counts as finished only when the UI
 * particle shader setup calls back and IsLoadDone is set. RunFieldOpening, RunFieldGimic and
 * RunFieldShake read those dictionaries by key, so they rely on the build callback having run
 * first. Tapping an object tagged FieldGimic1 plays one of two tub animations at random, and a
 * counter blocks overlapping runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
    public class Field75 : BackGroundBase
    {
        public Field75(string bgmId = "NONE")
            : base(bgmId)
        {
        }

        public override int FieldId
        {
            get
            {
                return 75;
            }
        }

        protected override void BattleFieldBuild()
        {
            // The lookups run later, as the callback of BackGroundBase.ObjectChecker, which is
            // started as a coroutine below, so nothing here executes synchronously in
            // BattleFieldBuild. The Add calls throw on a key that already exists, so the build
            // must run only once per instance.
            var checker = BackGroundBase.ObjectChecker(0.5f, base._str3DFieldPath, delegate ()
            {
                this.Field = GameObject.Find(base._str3DFieldPath);
                this.Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;
                base._fieldModel = this.Field.transform.Find("md_bf_0075_root").gameObject;
                this._fieldParticles = base._fieldModel.transform.Find("Particles75").gameObject;
                this._fieldObjDictionary.Add("gate", base._fieldModel.transform.Find("md_bf_0075_01_gate").gameObject);
                this.m_FieldAnimatorDictionary.Add("gate", this._fieldObjDictionary["gate"].GetComponent<Animator>());
                this._fieldObjDictionary.Add("tub", base._fieldModel.transform.Find("md_bf_0075_01_tub").gameObject);
                this.m_FieldAnimatorDictionary.Add("tub", this._fieldObjDictionary["tub"].GetComponent<Animator>());
                this._fieldParticleSystemDictionary.Add("gimic_2", this._fieldParticles.transform.Find("gimic_2").GetComponent<ParticleSystem>());
                this._fieldParticleSystemDictionary.Add("shake", this._fieldParticles.transform.Find("shake").GetComponent<ParticleSystem>());
                // Snapshots the keys so the objects can be read by index in key order; the gate
                // and tub objects added above end up in this list, which is handed to the shader
                // setup.
                List<string> keys = new List<string>(this._fieldObjDictionary.Keys);
                var fieldObjects = new System.Collections.Generic.List<UnityEngine.GameObject>();
                for (int i = 0; i < this._fieldObjDictionary.Count; i++)
                {
                    fieldObjects.Add(this._fieldObjDictionary[keys[i]]);
                }
                // IsLoadDone becomes true only inside this callback, after the
                // SetShaderGlobalColorBG component is found, so anything waiting on it also waits
                // for the shader setup to finish.
                GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(fieldObjects, delegate ()
                {
                    this.SetShaderGlobalColorBG = this.Field.transform.Find("SetMaterialColorBGManager").GetComponent<SetShaderGlobalColorBG>();
                    this.IsLoadDone = true;
                }, true, true);
            });
            BattleCoroutine.GetInstance().StartCoroutine(checker);
        }

        public override void StartFieldSetEffect(Vector3 pos)
        {
            GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_SET_41, pos, null);
        }

        public override void StartFieldTapEffect(int areaId, Vector3 pos)
        {
            // Runs the base tap handling for every area first, then adds the field-specific tap
            // effect only when areaId is 1.
            base.StartFieldTapEffect(areaId, pos);
            if (areaId == 1)
            {
                GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_41_1, pos, null);
            }
        }

        protected override IEnumerator RunFieldOpening()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySeByStr(string.Format("se_field_{0}_appear_1", base._str3DFieldNo), "se_field_" + base._str3DFieldNo, 0f, 0L);
            this.m_FieldAnimatorDictionary["gate"].SetTrigger("Open");
            // Snaps the camera to the first point of the Bezier path below before tweening;
            // because of this the path tween uses movetopath false and needs no lead-in leg from
            // the camera's current position.
            this._battleCamera.Camera.transform.localPosition = new Vector3(1742f, -485f, 51f);
            this._battleCamera.Camera.transform.localRotation = Quaternion.Euler(new Vector3(-12f, -90f, 90f));

            // Quadratic Bezier from the start pose through (900,-285,18) to (184,81,-14); the
            // camera follows it over 2 s while rotating in parallel to (-8,-97,90.5).
            Vector3[] bezierQuad = MotionUtils.GetBezierQuad(new Vector3(1742f, -485f, 51f), new Vector3(900f, -285f, 18f), new Vector3(184f, 81f, -14f), 10);
            iTween.MoveTo(this._battleCamera.Camera.gameObject, iTween.Hash(new object[]
            {
                "path",
                bezierQuad,
                "movetopath",
                false,
                "time",
                2f,
                "islocal",
                true,
                "easetype",
                iTween.EaseType.easeInOutQuad
            }));
            iTween.RotateTo(this._battleCamera.Camera.gameObject, iTween.Hash(new object[]
            {
                "rotation",
                new Vector3(-8f, -97f, 90.5f),
                "time",
                2f,
                "islocal",
                true,
                "easetype",
                iTween.EaseType.easeInOutSine
            }));
            // Waits exactly the 2 s of both opening tweens before sending the camera back to its
            // battle pose.
            yield return new WaitForSeconds(2f);
            // The return tweens run 2 s, but the coroutine does not wait for them: it yields once
            // more and ends while the camera is still moving.
            iTween.MoveTo(this._battleCamera.Camera.gameObject, iTween.Hash(new object[]
            {
                "position",
                this._battleCamera.BattleCameraPos,
                "time",
                2f,
                "islocal",
                true,
                "easetype",
                iTween.EaseType.easeInOutExpo
            }));
            iTween.RotateTo(this._battleCamera.Camera.gameObject, iTween.Hash(new object[]
            {
                "rotation",
                this._battleCamera.BattleCameraRot,
                "time",
                2f,
                "islocal",
                true,
                "easetype",
                iTween.EaseType.easeInOutExpo
            }));
            yield return new WaitForSeconds(0f);
            yield break;
        }

        protected override IEnumerator RunFieldGimic(GameObject obj)
        {
            int randGimic = 0;
            string tag = obj.tag;
            // Only objects tagged FieldGimic1 react; any other tag falls through to the final
            // yield. The tag must already be a key of _gimicCntDictionary, or the indexer throws.
            if (tag != null && tag == "FieldGimic1")
            {
                // The counter works as a busy flag: it is raised before the animation and reset
                // after its wait, so taps during a running gimic are ignored.
                if (this._gimicCntDictionary[obj.tag] == 0)
                {
                    this._gimicCntDictionary[obj.tag]++;
                    // The integer overload of Random.Range excludes the maximum, so randGimic is 1
                    // or 2; for example, 2 selects the se_field_{no}_gim_2 sound and the fall
                    // branch.
                    randGimic = UnityEngine.Random.Range(1, 3);
                    GameMgr.GetIns().GetSoundMgr().PlaySeByStr(string.Format("se_field_{0}_gim_{1}", base._str3DFieldNo, randGimic), "se_field_" + base._str3DFieldNo, 0f, 0L);
                    switch (randGimic)
                    {
                        case 1:
                            this.m_FieldAnimatorDictionary["tub"].SetTrigger("tap");
                            // Keeps the busy flag raised for 3 s while the tap animation plays.
                            yield return new WaitForSeconds(3f);
                            
                            break;
                        case 2:
                            {
                                this.m_FieldAnimatorDictionary["tub"].SetTrigger("fall");
                                this._fieldParticleSystemDictionary["gimic_2"].Play();
                                // The fall variant also plays the gimic_2 particles and keeps the
                                // flag raised for 6 s.
                                yield return new WaitForSeconds(6f);
                            }
                            break;
                    }
                    this._gimicCntDictionary[obj.tag] = 0;
                }
            }
            yield return new WaitForSeconds(0f);
            yield break;
        }

        protected override IEnumerator RunFieldShake()
        {
            // Reuses the tub's tap animation and adds the shake particles; the coroutine returns
            // after one yield without waiting for either.
            this.m_FieldAnimatorDictionary["tub"].SetTrigger("tap");
            this._fieldParticleSystemDictionary["shake"].Play();
            yield return new WaitForSeconds(0f);
            yield break;
        }
    }
}
