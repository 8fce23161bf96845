/*
 * Loads and drives one 3D battle background. It hangs the field prefab under the game manager
 * object and caches its particle systems, branch objects and their Animators in the base-class
 * dictionaries by short key. The opening camera flight, the tap gimmick on the right light rig and
 * the shake reaction all read those caches. BattleFieldBuild has to finish first, because the
 * coroutines index the dictionaries and throw on a missing key. IsLoadDone turns true only after
 * the UI particle shader setup calls back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Bpl;

namespace Wizard
{
    public class Field51 : BackGroundBase
    {
        public Field51(string bgmId = "NONE")
            : base(bgmId)
        {
            ;
        }

        public override int FieldId
        {
            get { return 51; }
        }

        /// <summary>
        /// Every scene lookup runs inside the callback given to BackGroundBase.ObjectChecker, not
        /// during BattleFieldBuild itself. Until that callback runs, the caches hold nothing from
        /// this field.
        /// </summary>
        protected override void BattleFieldBuild()
        {
            BattleCoroutine.GetInstance().StartCoroutine(BackGroundBase.ObjectChecker(0.5f, _str3DFieldPath, () =>
            {
                Field = GameObject.Find(_str3DFieldPath);
                // Assigning transform.parent keeps the world position, so the field does not move
                // when it joins the game manager hierarchy.
                Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;
                GimicAudioList = Field.GetComponent<AudioList>().GimicAudioList;

                _fieldModel = Field.transform.Find("md_bf_0051_root").gameObject;
                _fieldParticles = _fieldModel.transform.Find("Particles51").gameObject;

                // Each particle path runs down the light rig's joint chain. A renamed node makes
                // Find return null, and the chained GetComponent call then throws. Dictionary.Add
                // also throws on a key that is already present, so each key here can be added only
                // once per instance.
                _fieldParticleSystemDictionary.Add("light", _fieldModel.transform.Find("md_bf_0051_01_movebranchlight_r/position/root/joint1/joint2/joint3/light").GetComponent<ParticleSystem>());
                _fieldParticleSystemDictionary.Add("light_gimic", _fieldModel.transform.Find("md_bf_0051_01_movebranchlight_r/position/root/joint1/joint2/joint3/light_gimic").GetComponent<ParticleSystem>());
                _fieldParticleSystemDictionary.Add("light_shake", _fieldModel.transform.Find("md_bf_0051_01_movebranchlight_r/position/root/joint1/joint2/joint3/light_shake").GetComponent<ParticleSystem>());
                _fieldParticleSystemDictionary.Add("light_l", _fieldModel.transform.Find("md_bf_0051_01_movebranchlight_l/position/root/joint1/joint2/joint3/light_l").GetComponent<ParticleSystem>());
                _fieldParticleSystemDictionary.Add("light_shake_l", _fieldModel.transform.Find("md_bf_0051_01_movebranchlight_l/position/root/joint1/joint2/joint3/light_shake_l").GetComponent<ParticleSystem>());

                // The Animator block below reads these entries, so the objects must be cached
                // before their Animators.
                _fieldObjDictionary.Add("movebranch_a", _fieldModel.transform.Find("md_bf_0051_01_movebranch_a").gameObject);
                _fieldObjDictionary.Add("movebranch_b", _fieldModel.transform.Find("md_bf_0051_01_movebranch_b").gameObject);
                _fieldObjDictionary.Add("movebranch_c", _fieldModel.transform.Find("md_bf_0051_01_movebranch_c").gameObject);
                _fieldObjDictionary.Add("movebranch_d", _fieldModel.transform.Find("md_bf_0051_01_movebranch_d").gameObject);
                _fieldObjDictionary.Add("movebranch_e", _fieldModel.transform.Find("md_bf_0051_01_movebranch_e").gameObject);
                _fieldObjDictionary.Add("movebranch_f", _fieldModel.transform.Find("md_bf_0051_01_movebranch_f").gameObject);

                _fieldObjDictionary.Add("movebranchlight_l", _fieldModel.transform.Find("md_bf_0051_01_movebranchlight_l").gameObject);
                _fieldObjDictionary.Add("movebranchlight_r", _fieldModel.transform.Find("md_bf_0051_01_movebranchlight_r").gameObject);

                // RunFieldShake triggers all eight of these Animators, while RunFieldGimic uses
                // only movebranchlight_r.
                m_FieldAnimatorDictionary.Add("movebranch_a", _fieldObjDictionary["movebranch_a"].GetComponent<Animator>());
                m_FieldAnimatorDictionary.Add("movebranch_b", _fieldObjDictionary["movebranch_b"].GetComponent<Animator>());
                m_FieldAnimatorDictionary.Add("movebranch_c", _fieldObjDictionary["movebranch_c"].GetComponent<Animator>());
                m_FieldAnimatorDictionary.Add("movebranch_d", _fieldObjDictionary["movebranch_d"].GetComponent<Animator>());
                m_FieldAnimatorDictionary.Add("movebranch_e", _fieldObjDictionary["movebranch_e"].GetComponent<Animator>());
                m_FieldAnimatorDictionary.Add("movebranch_f", _fieldObjDictionary["movebranch_f"].GetComponent<Animator>());
                m_FieldAnimatorDictionary.Add("movebranchlight_l", _fieldObjDictionary["movebranchlight_l"].GetComponent<Animator>());
                m_FieldAnimatorDictionary.Add("movebranchlight_r", _fieldObjDictionary["movebranchlight_r"].GetComponent<Animator>());

                _fieldParticleSystemDictionary.Add("shake", _fieldParticles.transform.Find("shake").GetComponent<ParticleSystem>());

                // Copies the keys so the loop can read values by index in enumeration order. The
                // list takes whatever _fieldObjDictionary holds at this point, including the six
                // branches and two light rigs added above.
                List<string> targetNames = new List<string>(_fieldObjDictionary.Keys);
                List<GameObject> targetObjects = new List<GameObject>();

                for (int i = 0; i < _fieldObjDictionary.Count; i++)
                {
                    targetObjects.Add(_fieldObjDictionary[targetNames[i]]);
                }

                // IsLoadDone is set only in this callback, after the SetShaderGlobalColorBG
                // lookup, so anything waiting on IsLoadDone also waits for the shader pass.
                GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(targetObjects, () =>
                {
                    SetShaderGlobalColorBG = Field.transform.Find("SetMaterialColorBGManager").GetComponent<SetShaderGlobalColorBG>();
                    IsLoadDone = true;
                }, true);
            }));
        }

        public override void StartFieldSetEffect(Vector3 pos = default(Vector3))
        {
            GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_SET_51, pos, null);
        }

        public override void StartFieldTapEffect(int areaId = default(int), Vector3 pos = default(Vector3))
        {
            // The base effect plays first. areaId is only forwarded to the base, so every area
            // gets CMN_FIELD_TAP_51_1.
            base.StartFieldTapEffect(areaId, pos);

            GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_51_1, pos, null);
        }

        protected override IEnumerator RunFieldOpening()
        {
            // The sound key is built from _str3DFieldNo. For example, with "0051" the request
            // becomes se_field_0051_appear_1, with se_field_0051 as the second argument.
            GameMgr.GetIns().GetSoundMgr().PlaySeByStr(string.Format("se_field_{0}_appear_1", _str3DFieldNo), "se_field_" + _str3DFieldNo);

            _fieldParticleSystemDictionary["light"].Play();
            _fieldParticleSystemDictionary["light_l"].Play();

            // The camera is placed on the curve's first point before tweening, which is why
            // movetopath is false: iTween then adds no extra leg from the current position to the
            // path start.
            _battleCamera.Camera.transform.localPosition = new Vector3(3322, -1847, 36);
            _battleCamera.Camera.transform.localRotation = Quaternion.Euler(new Vector3(-84, -90, 90));
            // Quadratic Bezier from (3322, -1847, 36) through control point (2800, 40, 36) to
            // (1036, -27.7, 0). The camera rides it for 1.5 s while its pitch goes from -84 to -8.
            Vector3[] pathArray = MotionUtils.GetBezierQuad(new Vector3(3322, -1847, 36), new Vector3(2800, 40, 36), new Vector3(1036f, -27.7f, 0), 10);
            iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("path", pathArray, "movetopath", false, "time", 1.5f, "islocal", true, "easetype", iTween.EaseType.easeInSine));
            iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", new Vector3(-8, -90, 90), "time", 1.5f, "islocal", true, "easetype", iTween.EaseType.easeInSine));

            yield return new WaitForSeconds(1.5f);

            // The wait equals the tween time. Snapping to the end pose makes the 0.5 s leg to
            // (-323, -19, -18) start from exact values, even if the last tween frame fell short.
            _battleCamera.Camera.transform.localPosition = new Vector3(1036, -27.7f, 0);
            _battleCamera.Camera.transform.localRotation = Quaternion.Euler(new Vector3(-8, -90, 90));

            iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("position", new Vector3(-323, -19, -18), "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
            iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", new Vector3(-1, -90, 90), "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
            yield return new WaitForSeconds(0.5f);

            // This 2 s move to the battle pose is not awaited. The zero wait resumes on a later
            // frame, so the coroutine ends while the tween is still running.
            iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("position", _battleCamera.BattleCameraPos, "time", 2.0f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
            iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", _battleCamera.BattleCameraRot, "time", 2.0f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));

            yield return new WaitForSeconds(0);
        }

        protected override IEnumerator RunFieldGimic(GameObject obj)
        {
            switch (obj.tag)
            {
                case "FieldGimic1":

                    // The per-tag counter works as a busy flag: 0 means idle, so a second
                    // FieldGimic1 tap within the 2 s window is skipped. Any other tag reaches only
                    // the final zero wait.
                    if (_gimicCntDictionary[obj.tag] == 0)
                    {
                        GameMgr.GetIns().GetSoundMgr().PlaySeByStr(string.Format("se_field_{0}_gim_1", _str3DFieldNo), "se_field_" + _str3DFieldNo);
                        _gimicCntDictionary[obj.tag]++;

                        m_FieldAnimatorDictionary["movebranchlight_r"].SetTrigger("tap");
                        // The steady light is swapped for light_gimic while the rig plays its tap
                        // animation. After 2 s it is restored, then the counter is cleared so the
                        // next tap is accepted.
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
            m_FieldAnimatorDictionary["movebranch_f"].SetTrigger("shake");
            m_FieldAnimatorDictionary["movebranchlight_l"].SetTrigger("shake");
            m_FieldAnimatorDictionary["movebranchlight_r"].SetTrigger("shake");

            _fieldParticleSystemDictionary["shake"].Play();
            _fieldParticleSystemDictionary["light_shake"].Play();
            _fieldParticleSystemDictionary["light_shake_l"].Play();

            // Keeps the coroutine running for 3 s after all triggers and the three particle
            // systems have started.
            yield return new WaitForSeconds(3);
        }
    }
}
