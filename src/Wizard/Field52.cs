/*
 * Sets up and animates a 3D battle background with five moving branches and two light rigs. The
 * prefab is parented to the game manager object, and its particle systems, objects and Animators
 * go into the base-class dictionaries. The opening, gimmick and shake coroutines then drive these
 * by key and assume the build callback has already filled every key they read. IsLoadDone is
 * raised only once the UI particle shader setup reports back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Bpl;

namespace Wizard
{
    public class Field52 : BackGroundBase
    {
        public Field52(string bgmId = "NONE")
            : base(bgmId)
        {
            ;
        }

        public override int FieldId
        {
            get { return 52; }
        }

        /// <summary>
        /// The lookups wait inside the callback handed to BackGroundBase.ObjectChecker. Until that
        /// callback runs, the dictionaries hold nothing from this field.
        /// </summary>
        protected override void BattleFieldBuild()
        {
            BattleCoroutine.GetInstance().StartCoroutine(BackGroundBase.ObjectChecker(0.5f, _str3DFieldPath, () =>
            {
                Field = GameObject.Find(_str3DFieldPath);
                // Setting the parent this way preserves the field's world placement.
                Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;
                GimicAudioList = Field.GetComponent<AudioList>().GimicAudioList;

                _fieldModel = Field.transform.Find("md_bf_0052_root").gameObject;
                _fieldParticles = _fieldModel.transform.Find("Particles52").gameObject;

                // Keys read later: light and light_l by the opening, light and light_gimic by the
                // gimmick, light_shake and light_shake_l by the shake. A renamed joint node makes
                // Find return null, and GetComponent then throws.
                _fieldParticleSystemDictionary.Add("light", _fieldModel.transform.Find("md_bf_0052_01_movebranchlight_r/position/root/joint1/joint2/joint3/light").GetComponent<ParticleSystem>());
                _fieldParticleSystemDictionary.Add("light_gimic", _fieldModel.transform.Find("md_bf_0052_01_movebranchlight_r/position/root/joint1/joint2/joint3/light_gimic").GetComponent<ParticleSystem>());
                _fieldParticleSystemDictionary.Add("light_shake", _fieldModel.transform.Find("md_bf_0052_01_movebranchlight_r/position/root/joint1/joint2/joint3/light_shake").GetComponent<ParticleSystem>());
                _fieldParticleSystemDictionary.Add("light_l", _fieldModel.transform.Find("md_bf_0052_01_movebranchlight_l/position/root/joint1/joint2/joint3/light_l").GetComponent<ParticleSystem>());
                _fieldParticleSystemDictionary.Add("light_shake_l", _fieldModel.transform.Find("md_bf_0052_01_movebranchlight_l/position/root/joint1/joint2/joint3/light_shake_l").GetComponent<ParticleSystem>());

                // Four dust emitter paths are registered before the branches. The three base
                // emitters and the shake emitter share the same leaf name, so only the full path
                // tells them apart.
                AddParticleToFieldObjDictionary("base/emitter_T/ef_dust1_mlt_inv_1");
                AddParticleToFieldObjDictionary("base/emitter_B/ef_dust1_mlt_inv_1");
                AddParticleToFieldObjDictionary("base/emitter_L/ef_dust1_mlt_inv_1");
                AddParticleToFieldObjDictionary("shake/ef_dust1_mlt_inv_1");

                // Only branches a to e exist in this rig. RunFieldShake triggers exactly these
                // five plus both light rigs, so a key added here also needs a matching trigger
                // there.
                _fieldObjDictionary.Add("movebranch_a", _fieldModel.transform.Find("md_bf_0052_01_movebranch_a").gameObject);
                _fieldObjDictionary.Add("movebranch_b", _fieldModel.transform.Find("md_bf_0052_01_movebranch_b").gameObject);
                _fieldObjDictionary.Add("movebranch_c", _fieldModel.transform.Find("md_bf_0052_01_movebranch_c").gameObject);
                _fieldObjDictionary.Add("movebranch_d", _fieldModel.transform.Find("md_bf_0052_01_movebranch_d").gameObject);
                _fieldObjDictionary.Add("movebranch_e", _fieldModel.transform.Find("md_bf_0052_01_movebranch_e").gameObject);

                _fieldObjDictionary.Add("movebranchlight_l", _fieldModel.transform.Find("md_bf_0052_01_movebranchlight_l").gameObject);
                _fieldObjDictionary.Add("movebranchlight_r", _fieldModel.transform.Find("md_bf_0052_01_movebranchlight_r").gameObject);

                // Each Animator is read from the object cached under the same key, so this block
                // must follow the object block.
                m_FieldAnimatorDictionary.Add("movebranch_a", _fieldObjDictionary["movebranch_a"].GetComponent<Animator>());
                m_FieldAnimatorDictionary.Add("movebranch_b", _fieldObjDictionary["movebranch_b"].GetComponent<Animator>());
                m_FieldAnimatorDictionary.Add("movebranch_c", _fieldObjDictionary["movebranch_c"].GetComponent<Animator>());
                m_FieldAnimatorDictionary.Add("movebranch_d", _fieldObjDictionary["movebranch_d"].GetComponent<Animator>());
                m_FieldAnimatorDictionary.Add("movebranch_e", _fieldObjDictionary["movebranch_e"].GetComponent<Animator>());
                m_FieldAnimatorDictionary.Add("movebranchlight_l", _fieldObjDictionary["movebranchlight_l"].GetComponent<Animator>());
                m_FieldAnimatorDictionary.Add("movebranchlight_r", _fieldObjDictionary["movebranchlight_r"].GetComponent<Animator>());

                _fieldParticleSystemDictionary.Add("shake", _fieldParticles.transform.Find("shake").GetComponent<ParticleSystem>());

                // The key snapshot lets the loop pull values by index. Every entry present at this
                // point, branches and light rigs included, goes to the shader setup.
                List<string> targetNames = new List<string>(_fieldObjDictionary.Keys);
                List<GameObject> targetObjects = new List<GameObject>();

                for (int i = 0; i < _fieldObjDictionary.Count; i++)
                {
                    targetObjects.Add(_fieldObjDictionary[targetNames[i]]);
                }

                // IsLoadDone flips inside this callback, after SetShaderGlobalColorBG is found, so
                // load completion implies the shader pass has run.
                GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(targetObjects, () =>
                {
                    SetShaderGlobalColorBG = Field.transform.Find("SetMaterialColorBGManager").GetComponent<SetShaderGlobalColorBG>();
                    IsLoadDone = true;
                }, true);
            }));
        }

        public override void StartFieldSetEffect(Vector3 pos = default(Vector3))
        {
            GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_SET_52, pos, null);
        }

        public override void StartFieldTapEffect(int areaId = default(int), Vector3 pos = default(Vector3))
        {
            // The base effect runs first. areaId affects only the base call, and this field always
            // adds CMN_FIELD_TAP_52_1.
            base.StartFieldTapEffect(areaId, pos);

            GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_52_1, pos, null);
        }

        protected override IEnumerator RunFieldOpening()
        {
            // With _str3DFieldNo of "0052", for example, this requests se_field_0052_appear_1,
            // with se_field_0052 as the second argument.
            GameMgr.GetIns().GetSoundMgr().PlaySeByStr(string.Format("se_field_{0}_appear_1", _str3DFieldNo), "se_field_" + _str3DFieldNo);

            _fieldParticleSystemDictionary["light"].Play();
            _fieldParticleSystemDictionary["light_l"].Play();

            // The start pose at (3322, -1847, 36), pitched -84, is the curve's first point, so
            // movetopath false skips iTween's lead-in leg from the current position.
            _battleCamera.Camera.transform.localPosition = new Vector3(3322, -1847, 36);
            _battleCamera.Camera.transform.localRotation = Quaternion.Euler(new Vector3(-84, -90, 90));
            // The curve bends through (2800, 40, 36) and lands at (1036, -27.7, 0). Pitch eases
            // from -84 to -8 over the same 1.5 s.
            Vector3[] pathArray = MotionUtils.GetBezierQuad(new Vector3(3322, -1847, 36), new Vector3(2800, 40, 36), new Vector3(1036f, -27.7f, 0), 10);
            iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("path", pathArray, "movetopath", false, "time", 1.5f, "islocal", true, "easetype", iTween.EaseType.easeInSine));
            iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", new Vector3(-8, -90, 90), "time", 1.5f, "islocal", true, "easetype", iTween.EaseType.easeInSine));

            yield return new WaitForSeconds(1.5f);

            // Re-pinning the end pose after the matching 1.5 s wait removes any gap a short final
            // frame would leave before the 0.5 s leg.
            _battleCamera.Camera.transform.localPosition = new Vector3(1036, -27.7f, 0);
            _battleCamera.Camera.transform.localRotation = Quaternion.Euler(new Vector3(-8, -90, 90));

            iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("position", new Vector3(-323, -19, -18), "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
            iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", new Vector3(-1, -90, 90), "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
            yield return new WaitForSeconds(0.5f);

            // Not awaited: the coroutine finishes on its next resume while this 2 s easeInOutExpo
            // move to the battle pose continues.
            iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("position", _battleCamera.BattleCameraPos, "time", 2.0f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
            iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", _battleCamera.BattleCameraRot, "time", 2.0f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));

            yield return new WaitForSeconds(0);
        }

        protected override IEnumerator RunFieldGimic(GameObject obj)
        {
            switch (obj.tag)
            {
                case "FieldGimic1":

                    // A counter of 0 means idle. Raising it blocks further FieldGimic1 taps until
                    // the 2 s sequence resets it. Other tags fall through to the zero wait.
                    if (_gimicCntDictionary[obj.tag] == 0)
                    {
                        GameMgr.GetIns().GetSoundMgr().PlaySeByStr(string.Format("se_field_{0}_gim_1", _str3DFieldNo), "se_field_" + _str3DFieldNo);
                        _gimicCntDictionary[obj.tag]++;

                        // The right rig plays tap, the steady light goes off and light_gimic
                        // plays. Two seconds later the steady light returns and the flag clears,
                        // reopening the gimmick.
                        m_FieldAnimatorDictionary["movebranchlight_r"].SetTrigger("tap");
                        _fieldParticleSystemDictionary["light"].Stop();
                        _fieldParticleSystemDictionary["light_gimic"].Play();
                        yield return new WaitForSeconds(2);
                        _fieldParticleSystemDictionary["light"].Play();
                        _gimicCntDictionary[obj.tag] = 0;
                    }

                    break;
            }

            yield return new WaitForSeconds(0);
        }

        protected override IEnumerator RunFieldShake()
        {
            m_FieldAnimatorDictionary["movebranch_a"].SetTrigger("shake");
            m_FieldAnimatorDictionary["movebranch_b"].SetTrigger("shake");
            m_FieldAnimatorDictionary["movebranch_c"].SetTrigger("shake");
            m_FieldAnimatorDictionary["movebranch_d"].SetTrigger("shake");
            m_FieldAnimatorDictionary["movebranch_e"].SetTrigger("shake");
            m_FieldAnimatorDictionary["movebranchlight_l"].SetTrigger("shake");
            m_FieldAnimatorDictionary["movebranchlight_r"].SetTrigger("shake");

            _fieldParticleSystemDictionary["shake"].Play();
            _fieldParticleSystemDictionary["light_shake"].Play();
            _fieldParticleSystemDictionary["light_shake_l"].Play();

            // The coroutine lasts 3 s after the triggers and all three particle systems start.
            yield return new WaitForSeconds(3);
        }
    }
}
