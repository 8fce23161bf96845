/*
 * Builds and animates battle field 76, whose effects are driven by particles with no Animators.
 * BattleFieldBuild waits for the field object and parents it under the game manager. It then
 * registers nested particle paths through AddParticleToFieldObjDictionary and stores the opening,
 * shake and gimic_1 particle systems by key. Loading is marked done only in the UI particle shader
 * callback. The opening plays a particle burst and a camera dolly, the gimic plays gimic_1 guarded
 * by a busy counter, and the shake only plays particles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
    public class Field76 : BackGroundBase
    {
        public Field76(string bgmId = "NONE")
            : base(bgmId)
        {
        }

        public override int FieldId
        {
            get
            {
                return 76;
            }
        }

        protected override void BattleFieldBuild()
        {
            // The lookups run later, as the ObjectChecker callback started on BattleCoroutine
            // below. Repeated Add calls with the same keys would throw, so the build must run only
            // once per instance.
            var checker = BackGroundBase.ObjectChecker(0.5f, base._str3DFieldPath, delegate ()
            {
                this.Field = GameObject.Find(base._str3DFieldPath);
                this.Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;
                base._fieldModel = this.Field.transform.Find("md_bf_gate_01").gameObject;
                this._fieldParticles = base._fieldModel.transform.Find("Particles76").gameObject;
                // These paths start at the gimic_1 and shake branches that are also looked up as
                // particle systems below; whatever these calls put into _fieldObjDictionary is
                // collected by the loop below, so they must come before it.
                base.AddParticleToFieldObjDictionary("gimic_1/Null_Adjust/ef_nemesis1_add_nor_1/ef_nemesis1_mlt_inv_1");
                base.AddParticleToFieldObjDictionary("gimic_1/Null_Adjust/ef_nemesis1_add_nor_1/ef_circle4_mlt_inv_1");
                base.AddParticleToFieldObjDictionary("gimic_1/Null_Adjust/ef_nemesis1_add_nor_1/ef_radial15_add_nor_1/ef_circle9_mlt_inv_1");
                base.AddParticleToFieldObjDictionary("gimic_1/Null_Adjust/ef_nemesis1_add_nor_1/ef_nemesis1_add_nor_1/ef_nemesis1_mlt_inv_1");
                base.AddParticleToFieldObjDictionary("shake/Null_Adjust/ef_circle4_mlt_inv_1");
                this._fieldParticleSystemDictionary.Add("opening", this._fieldParticles.transform.Find("opening").GetComponent<ParticleSystem>());
                this._fieldParticleSystemDictionary.Add("shake", this._fieldParticles.transform.Find("shake").GetComponent<ParticleSystem>());
                this._fieldParticleSystemDictionary.Add("gimic_1", this._fieldParticles.transform.Find("gimic_1").GetComponent<ParticleSystem>());
                // Flattens the dictionary values into a list for the shader pass; the keys are
                // snapshotted so items are read by index in key order.
                List<string> keys = new List<string>(this._fieldObjDictionary.Keys);
                var fieldObjects = new System.Collections.Generic.List<UnityEngine.GameObject>();
                for (int i = 0; i < this._fieldObjDictionary.Count; i++)
                {
                    fieldObjects.Add(this._fieldObjDictionary[keys[i]]);
                }
                // IsLoadDone is set only here, after SetShaderGlobalColorBG is found, so load
                // completion waits for the shader setup.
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
            GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_SET_76, pos, null);
        }

        public override void StartFieldTapEffect(int areaId, Vector3 pos)
        {
            // Runs the base tap handling for every area first, then adds this field's tap effect
            // only when areaId is 1.
            base.StartFieldTapEffect(areaId, pos);
            if (areaId == 1)
            {
                GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_76_1, pos, null);
            }
        }

        protected override IEnumerator RunFieldOpening()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySeByStr(string.Format("se_field_{0}_appear_1", base._str3DFieldNo), "se_field_" + base._str3DFieldNo, 0f, 0L);
            this._fieldParticleSystemDictionary["opening"].Play();
            // Starts the camera at z -1330 pitched -3 degrees, then dollies it to (0,0,-700) with
            // level rotation. With a 0.3 s delay and a 1.7 s duration, both tweens end at 2.0 s,
            // matching the wait below.
            this._battleCamera.Camera.transform.localPosition = new Vector3(0f, -20f, -1330f);
            this._battleCamera.Camera.transform.localRotation = Quaternion.Euler(new Vector3(-3f, 0f, 0f));
            iTween.MoveTo(this._battleCamera.Camera.gameObject, iTween.Hash(new object[]
            {
                "position",
                new Vector3(0f, 0f, -700f),
                "time",
                1.7f,
                "delay",
                0.3f,
                "islocal",
                true,
                "easetype",
                iTween.EaseType.easeInOutQuart
            }));
            iTween.RotateTo(this._battleCamera.Camera.gameObject, iTween.Hash(new object[]
            {
                "rotation",
                new Vector3(0f, 0f, 0f),
                "time",
                1.7f,
                "delay",
                0.3f,
                "islocal",
                true,
                "easetype",
                iTween.EaseType.easeInOutQuart
            }));
            yield return new WaitForSeconds(2f);
            // The return to the battle pose takes 2 s, but the coroutine ends after one more yield
            // without waiting for it.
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
            string tag = obj.tag;
            // Only FieldGimic1 objects react, and the tag must already be a key in
            // _gimicCntDictionary, or the indexer throws.
            if (tag != null && tag == "FieldGimic1")
            {
                // Zero means idle: the counter is raised before the particles play and reset after
                // 3 s, so taps during that window do nothing.
                if (this._gimicCntDictionary[obj.tag] == 0)
                {
                    GameMgr.GetIns().GetSoundMgr().PlaySeByStr(string.Format("se_field_{0}_gim_1", base._str3DFieldNo), "se_field_" + base._str3DFieldNo, 0f, 0L);
                    this._gimicCntDictionary[obj.tag]++;
                    this._fieldParticleSystemDictionary["gimic_1"].Play();
                    yield return new WaitForSeconds(3f);
                    this._gimicCntDictionary[obj.tag] = 0;
                }
            }
            yield return new WaitForSeconds(0f);
            yield break;
        }

        protected override IEnumerator RunFieldShake()
        {
            // Plays only the shake particles and returns after one yield.
            this._fieldParticleSystemDictionary["shake"].Play();
            yield return new WaitForSeconds(0f);
            yield break;
        }
    }
}
