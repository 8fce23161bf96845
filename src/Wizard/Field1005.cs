/*
 * Builds and animates one battle background. BattleFieldBuild gives ObjectChecker a callback along
 * with _str3DFieldPath. That callback finds the scene object, reparents it under the game manager
 * object, and stores its audio list, model and two particle systems in the shared dictionaries.
 * RunFieldOpening and RunFieldShake later look up the "opening" and "shake" entries by key, so
 * they need that callback to have run first. IsLoadDone becomes true only inside the
 * SetUIParticleShader callback, after SetShaderGlobalColorBG is found.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
    public class Field1005 : BackGroundBase
    {
        public Field1005(string bgmId = "NONE") : base(bgmId)
        {
        }

        public override int FieldId => 1005;
        #region BackGround設定

        protected override void BattleFieldBuild()
        {
            BattleCoroutine.GetInstance().StartCoroutine(ObjectChecker(0.5f, _str3DFieldPath, () =>
            {
                // GameObject.Find returns null when nothing has this path, and the next line would
                // then throw, so the object must exist by the time this callback runs.
                Field = GameObject.Find(_str3DFieldPath);
                Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;

                GimicAudioList = Field.GetComponent<AudioList>().GimicAudioList;
                // Child names are built from _str3DFieldNo; a value of 1005 gives md_bf_1005_root
                // and Particles1005. A missing child makes .gameObject throw.
                _fieldModel = Field.transform.Find($"md_bf_{_str3DFieldNo}_root").gameObject;
                _fieldParticles = _fieldModel.transform.Find($"Particles{_str3DFieldNo}").gameObject;
                // Dictionary.Add throws on a duplicate key, so a second run of this callback on
                // the same instance would throw here.
                _fieldParticleSystemDictionary.Add("opening", _fieldParticles.transform.Find("opening").GetComponent<ParticleSystem>());
                _fieldParticleSystemDictionary.Add("shake", _fieldParticles.transform.Find("shake").GetComponent<ParticleSystem>());
                // Copies the dictionary values into a list in key order. This class adds no
                // entries, so the list holds only what the dictionary already contains.
                List<string> uiKeyList = new List<string>(_fieldObjDictionary.Keys);
                List<GameObject> uiObjList = new List<GameObject>();
                for (int i = 0; i < _fieldObjDictionary.Count; i++) uiObjList.Add(_fieldObjDictionary[uiKeyList[i]]);
                GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(uiObjList, () =>
                {
                    SetShaderGlobalColorBG = Field.transform.Find("SetMaterialColorBGManager").GetComponent<SetShaderGlobalColorBG>();
                    IsLoadDone = true;
                }, true, true);
            }));
        }
        #endregion
        #region 演出設定
        public override void StartFieldSetEffect(Vector3 pos)
        {
            GameMgr.GetIns().GetEffectMgr().Start(global::EffectMgr.EffectType.CMN_FIELD_SET_1005, pos);
        }

        /// <summary>
        /// Runs the base tap handling first, then starts the same effect whatever areaId is.
        /// </summary>
        public override void StartFieldTapEffect(int areaId, Vector3 pos)
        {
            base.StartFieldTapEffect(areaId, pos);

            GameMgr.GetIns().GetEffectMgr().Start(global::EffectMgr.EffectType.CMN_FIELD_TAP_1005_1, pos);
        }
        #endregion
        /// <summary>
        /// 演出_BacGround
        /// </summary>
        protected override IEnumerator RunFieldOpening()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySeByStr(@"se_field_" + _str3DFieldNo + "_appear_1", @"se_field_" + _str3DFieldNo, 0, 0);
            _fieldParticleSystemDictionary["opening"].Play();
            // Snaps the camera to a fixed local start pose, then tweens position and rotation
            // together for 2 s with ease-in-out quad.
            _battleCamera.Camera.transform.localPosition = new Vector3(-2305, -1938, -227);
            _battleCamera.Camera.transform.localRotation = Quaternion.Euler(new Vector3(-42, 90, -90));
            iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash(
                "position", new Vector3(332, 300, -218),
                "time", 2.0f,
                "islocal", true,
                "easetype", iTween.EaseType.easeInOutQuad));
            iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash(
                "rotation", new Vector3(-42, 112, -104),
                "time", 2.0f,
                "islocal", true,
                "easetype", iTween.EaseType.easeInOutQuad));
            // Waits out the first tween before easing back to the stored battle pose over another
            // 2 s.
            yield return new WaitForSeconds(2.0f);
            iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash(
                    "position", _battleCamera.BattleCameraPos,
                    "time", 2.0f,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeInOutExpo));
            iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash(
                    "rotation", _battleCamera.BattleCameraRot,
                    "time", 2.0f,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeInOutExpo));
            // The zero-second wait ends the coroutine without waiting for the 2 s return tween,
            // which keeps running afterwards.
            yield return new WaitForSeconds(0.0f);
        }

        protected override IEnumerator RunFieldShake()
        {
            _fieldParticleSystemDictionary["shake"].Play();
            yield return new WaitForSeconds(0.0f);
        }
    }
}
