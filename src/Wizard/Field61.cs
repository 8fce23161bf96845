/*
 * Sets up a 3D battle background with two monster models. After parenting the prefab, it caches
 * two particle systems and the monsters' Animators. These then drive a straight two-leg camera
 * opening, a 10-second monster gimmick and a particle-only shake. Tap effects pick one of two
 * variants by area id, and IsLoadDone is set only when the UI particle shader setup calls back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Bpl;

namespace Wizard
{
    public class Field61 : BackGroundBase
    {
        public Field61(string bgmId = "NONE")
            : base(bgmId)
        {
            ;
        }

        public override int FieldId
        {
            get { return 61; }
        }

        protected override void BattleFieldBuild()
        {
            // Lookups run in the ObjectChecker callback. A missing child makes Find return null,
            // and the chained call throws.
            BattleCoroutine.GetInstance().StartCoroutine(BackGroundBase.ObjectChecker(0.5f, _str3DFieldPath, () =>
            {
                Field = GameObject.Find(_str3DFieldPath);
                Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;
                GimicAudioList = Field.GetComponent<AudioList>().GimicAudioList;

                _fieldModel = Field.transform.Find("md_bf_0061_root").gameObject;
                _fieldParticles = _fieldModel.transform.Find("Particles61").gameObject;

                // Both systems sit under the Particles child: shake is used by RunFieldShake,
                // gimic_1 by the gimmick.
                _fieldParticleSystemDictionary.Add("shake", _fieldParticles.transform.Find("shake").GetComponent<ParticleSystem>());
                _fieldParticleSystemDictionary.Add("gimic_1", _fieldParticles.transform.Find("gimic_1").GetComponent<ParticleSystem>());

                // Each monster is cached as object then Animator, so the Animator lookup always
                // reads an entry that was just added.
                _fieldObjDictionary.Add("monster", _fieldModel.transform.Find("md_bf_0061_01_monster").gameObject);
                m_FieldAnimatorDictionary.Add("monster", _fieldObjDictionary["monster"].GetComponent<Animator>());

                _fieldObjDictionary.Add("monster_2", _fieldModel.transform.Find("md_bf_0061_01_monster_2").gameObject);
                m_FieldAnimatorDictionary.Add("monster_2", _fieldObjDictionary["monster_2"].GetComponent<Animator>());

                // The key snapshot lets the loop collect both monsters, plus anything else already
                // in the dictionary, for the shader setup.
                List<string> targetNames = new List<string>(_fieldObjDictionary.Keys);
                List<GameObject> targetObjects = new List<GameObject>();

                for (int i = 0; i < _fieldObjDictionary.Count; i++)
                {
                    targetObjects.Add(_fieldObjDictionary[targetNames[i]]);
                }

                // IsLoadDone waits for this callback, after SetShaderGlobalColorBG is found.
                GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(targetObjects, () =>
                {
                    SetShaderGlobalColorBG = Field.transform.Find("SetMaterialColorBGManager").GetComponent<SetShaderGlobalColorBG>();
                    IsLoadDone = true;
                }, true);
            }));
        }

        public override void StartFieldSetEffect(Vector3 pos = default(Vector3))
        {
            GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_SET_61, pos, null);
        }

        public override void StartFieldTapEffect(int areaId = default(int), Vector3 pos = default(Vector3))
        {
            // Areas 1 and 2 add their own effect after the base one. Any other id, including the
            // default 0, gets only the base effect.
            base.StartFieldTapEffect(areaId, pos);

            switch (areaId)
            {
                case 1:
                    GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_61_1, pos, null);
                    break;

                case 2:
                    GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_61_2, pos, null);
                    break;
            }
        }

        protected override IEnumerator RunFieldOpening()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySeByStr(string.Format("se_field_{0}_appear_1", _str3DFieldNo), "se_field_" + _str3DFieldNo);

            // Starts at (0, -3032, -194) pitched -58, then rises over 2 s to (0, -790, -633)
            // looking straight down at -90.
            _battleCamera.Camera.transform.localPosition = new Vector3(0, -3032, -194);
            _battleCamera.Camera.transform.localRotation = Quaternion.Euler(new Vector3(-58, 0, 0));

            iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("position", new Vector3(0, -790, -633), "time", 2.0f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad));
            iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", new Vector3(-90, 0, 0), "time", 2.0f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad));
            yield return new WaitForSeconds(2.0f);

            // This last 2 s move to the battle pose is not awaited; the coroutine ends on its next
            // resume.
            iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("position", _battleCamera.BattleCameraPos, "time", 2.0f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
            iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", _battleCamera.BattleCameraRot, "time", 2.0f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));

            yield return new WaitForSeconds(0);
        }

        protected override IEnumerator RunFieldGimic(GameObject obj)
        {
            switch (obj.tag)
            {
                case "FieldGimic1":

                    // The counter acts as a busy flag that locks the gimmick for 10 s, so taps in
                    // that time are ignored. Other tags only hit the final zero wait.
                    if (_gimicCntDictionary[obj.tag] == 0)
                    {
                        GameMgr.GetIns().GetSoundMgr().PlaySeByStr(string.Format("se_field_{0}_gim_1", _str3DFieldNo), "se_field_" + _str3DFieldNo);
                        _gimicCntDictionary[obj.tag]++;

                        // Both monsters take the same monster trigger, together with the gimic_1
                        // particles.
                        m_FieldAnimatorDictionary["monster"].SetTrigger("monster");
                        m_FieldAnimatorDictionary["monster_2"].SetTrigger("monster");

                        _fieldParticleSystemDictionary["gimic_1"].Play();
                        
                        yield return new WaitForSeconds(10);

                        _gimicCntDictionary[obj.tag] = 0;
                    }

                    break;
            }

            yield return new WaitForSeconds(0);
        }

        protected override IEnumerator RunFieldShake()
        {
            // The shake here only plays particles; no Animator is triggered, and the coroutine
            // holds for 3 s.
            _fieldParticleSystemDictionary["shake"].Play();

            yield return new WaitForSeconds(3);
        }
    }
}
