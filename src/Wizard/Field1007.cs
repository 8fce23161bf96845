/*
 * Builds and animates a battle background. BattleFieldBuild's ObjectChecker callback reparents the
 * scene object and registers "start" and "shake" particle systems, which RunFieldOpening and
 * RunFieldShake later look up by key. IsLoadDone turns true only in the SetUIParticleShader
 * callback. The opening flies the camera along a quadratic Bézier path before easing it to the
 * stored battle pose, and taps can start one of two area-specific effects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
    public class Field1007 : BackGroundBase
    {
        public Field1007(string bgmId = "NONE") : base(bgmId)
        {
        }

        public override int FieldId => 1007;
        #region BackGround設定

        protected override void BattleFieldBuild()
        {
            BattleCoroutine.GetInstance().StartCoroutine(ObjectChecker(0.5f, _str3DFieldPath, () =>
            {
                Field = GameObject.Find(_str3DFieldPath);
                Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;

                GimicAudioList = Field.GetComponent<AudioList>().GimicAudioList;
                _fieldModel = Field.transform.Find($"md_bf_{_str3DFieldNo}_root").gameObject;
                _fieldParticles = _fieldModel.transform.Find($"Particles{_str3DFieldNo}").gameObject;
                // These keys must match the lookups below: "start" for the opening and "shake" for
                // RunFieldShake. Add throws if this callback runs twice on the same instance.
                _fieldParticleSystemDictionary.Add("start", _fieldParticles.transform.Find("start").GetComponent<ParticleSystem>());
                _fieldParticleSystemDictionary.Add("shake", _fieldParticles.transform.Find("shake").GetComponent<ParticleSystem>());
                // No objects are registered in _fieldObjDictionary here, so this list holds only
                // what the dictionary already contains.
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
            GameMgr.GetIns().GetEffectMgr().Start(global::EffectMgr.EffectType.CMN_FIELD_SET_1007, pos);
        }

        public override void StartFieldTapEffect(int areaId, Vector3 pos)
        {
            base.StartFieldTapEffect(areaId, pos);
            // Areas 1 and 2 each map to their own tap effect; any other areaId gets only the base
            // handling.
            switch (areaId)
            {
                case 1:
                    GameMgr.GetIns().GetEffectMgr().Start(global::EffectMgr.EffectType.CMN_FIELD_TAP_1007_1, pos);
                    break;
                case 2:
                    GameMgr.GetIns().GetEffectMgr().Start(global::EffectMgr.EffectType.CMN_FIELD_TAP_1007_2, pos);
                    break;
            }
        }
        #endregion
        /// <summary>
        /// 演出_BacGround
        /// </summary>
        protected override IEnumerator RunFieldOpening()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySeByStr(@"se_field_" + _str3DFieldNo + "_appear_1", @"se_field_" + _str3DFieldNo, 0, 0);
            _fieldParticleSystemDictionary["start"].Play();
            // This start position equals the first control point of the Bézier path below, so the
            // camera begins on the curve.
            _battleCamera.Camera.transform.localPosition = new Vector3(-2454.0f, 22.0f, -1f);
            _battleCamera.Camera.transform.localRotation = Quaternion.Euler(new Vector3(-0.5f, 93f, -90.0f));

            // The control points run from the start position through (-800, 29, -4) to (66, 8,
            // -992), and the result is passed to iTween as a path.
            Vector3[] path = MotionUtils.GetBezierQuad(new Vector3(-2454, 22, -1), new Vector3(-800, 29, -4), new Vector3(66, 8, -992), 10);
            // With movetopath false, iTween does not first move the camera to the path start; the
            // camera was already placed there above.
            iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash(
                "path", path,
                "movetopath", false,
                "time", 2.0f,
                "islocal", true,
                "easetype", iTween.EaseType.easeInOutQuad));
            // Only the Y angle really turns, from 93 to 113, over the same 2 s while the camera
            // follows the curve.
            iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash(
                "rotation", new Vector3(-0.45f, 113, -90),
                "time", 2.0f,
                "islocal", true,
                "easetype", iTween.EaseType.easeInOutQuad));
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
            // The zero-second wait ends the coroutine while the 2 s return tween is still in
            // progress.
            yield return new WaitForSeconds(0.0f);
        }

        protected override IEnumerator RunFieldShake()
        {
            // Plays only the shake particles; no other system is stopped or restarted here.
            _fieldParticleSystemDictionary["shake"].Play();
            yield return new WaitForSeconds(0.0f);
        }
    }
}
