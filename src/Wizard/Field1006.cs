/*
 * Builds and animates a battle background whose model has two animated monitors and a set of
 * swappable screens. BattleFieldBuild's ObjectChecker callback reparents the scene object and
 * registers seven child objects and two Animators in the shared dictionaries. It then leaves
 * screen_01 as the only visible screen, and IsLoadDone waits for the SetUIParticleShader callback.
 * RunFieldOpening triggers both animators, restores that resting screen state and flies the camera
 * in. RunFieldGimic handles FieldGimic1 taps by swapping screen_01 for one of three other screens
 * through a noise frame, and uses _gimicCntDictionary to ignore taps while a swap runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
    public class Field1006 : BackGroundBase
    {
        public Field1006(string bgmId = "NONE") : base(bgmId)
        {
        }

        public override int FieldId => 1006;
        #region BackGround設定

        protected override void BattleFieldBuild()
        {
            BattleCoroutine.GetInstance().StartCoroutine(ObjectChecker(0.5f, _str3DFieldPath, () =>
            {
                Field = GameObject.Find(_str3DFieldPath);
                Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;

                GimicAudioList = Field.GetComponent<AudioList>().GimicAudioList;
                _fieldModel = Field.transform.Find($"md_bf_{_str3DFieldNo}_root").gameObject;
                // Each child path follows md_bf_{no}_01_..., so a field number of 1006 gives
                // md_bf_1006_01_monitor_main. A missing child throws at .gameObject, and a
                // repeated key throws in Add.
                _fieldObjDictionary.Add("main", _fieldModel.transform.Find($"md_bf_{_str3DFieldNo}_01_monitor_main").gameObject);
                _fieldObjDictionary.Add("sub", _fieldModel.transform.Find($"md_bf_{_str3DFieldNo}_01_monitor_sub").gameObject);
                _fieldObjDictionary.Add("noise", _fieldModel.transform.Find($"md_bf_{_str3DFieldNo}_01_noise").gameObject);
                _fieldObjDictionary.Add("screen_01", _fieldModel.transform.Find($"md_bf_{_str3DFieldNo}_01_screen_01").gameObject);
                _fieldObjDictionary.Add("screen_02", _fieldModel.transform.Find($"md_bf_{_str3DFieldNo}_01_screen_02").gameObject);
                _fieldObjDictionary.Add("screen_03", _fieldModel.transform.Find($"md_bf_{_str3DFieldNo}_01_screen_03").gameObject);
                _fieldObjDictionary.Add("screen_04", _fieldModel.transform.Find($"md_bf_{_str3DFieldNo}_01_screen_04").gameObject);
                // Only main and sub get Animator entries, and both objects need an Animator, or
                // the later SetTrigger calls hit null.
                m_FieldAnimatorDictionary.Add("main", _fieldObjDictionary["main"].GetComponent<Animator>());
                m_FieldAnimatorDictionary.Add("sub", _fieldObjDictionary["sub"].GetComponent<Animator>());
                // Here the list passed to SetUIParticleShader holds all seven registered objects,
                // in dictionary key order.
                List<string> uiKeyList = new List<string>(_fieldObjDictionary.Keys);
                List<GameObject> uiObjList = new List<GameObject>();
                for (int i = 0; i < _fieldObjDictionary.Count; i++) uiObjList.Add(_fieldObjDictionary[uiKeyList[i]]);
                GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(uiObjList, () =>
                {
                    SetShaderGlobalColorBG = Field.transform.Find("SetMaterialColorBGManager").GetComponent<SetShaderGlobalColorBG>();
                    IsLoadDone = true;
                }, true, true);
                // These activations run right after SetUIParticleShader is called, independent of
                // its callback. They set the resting state: screen_01 on, and noise and the other
                // screens off.
                _fieldObjDictionary["screen_01"].gameObject.SetActive(true);
                _fieldObjDictionary["noise"].gameObject.SetActive(false);
                _fieldObjDictionary["screen_02"].gameObject.SetActive(false);
                _fieldObjDictionary["screen_03"].gameObject.SetActive(false);
                _fieldObjDictionary["screen_04"].gameObject.SetActive(false);
            }));
        }
        #endregion
        #region 演出設定
        public override void StartFieldSetEffect(Vector3 pos)
        {
            GameMgr.GetIns().GetEffectMgr().Start(global::EffectMgr.EffectType.CMN_FIELD_SET_1006, pos);
        }

        public override void StartFieldTapEffect(int areaId, Vector3 pos)
        {
            base.StartFieldTapEffect(areaId, pos);

            GameMgr.GetIns().GetEffectMgr().Start(global::EffectMgr.EffectType.CMN_FIELD_TAP_1006_1, pos);
        }
        #endregion
        /// <summary>
        /// 演出_BacGround
        /// </summary>
        protected override IEnumerator RunFieldOpening()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySeByStr(@"se_field_" + _str3DFieldNo + "_appear_1", @"se_field_" + _str3DFieldNo, 0, 0);
            // Both monitor animators receive the opening trigger before the camera move starts.
            m_FieldAnimatorDictionary["main"].SetTrigger("opening");
            m_FieldAnimatorDictionary["sub"].SetTrigger("opening");
            // Re-applies the resting screen state, so the opening starts from screen_01 even if a
            // gimmick swap left another screen active.
            _fieldObjDictionary["screen_01"].gameObject.SetActive(true);
            _fieldObjDictionary["noise"].gameObject.SetActive(false);
            _fieldObjDictionary["screen_02"].gameObject.SetActive(false);
            _fieldObjDictionary["screen_03"].gameObject.SetActive(false);
            _fieldObjDictionary["screen_04"].gameObject.SetActive(false);
            // Places the camera at a fixed local start pose, then tweens it to an intermediate
            // pose over 2 s with ease-in-out quad.
            _battleCamera.Camera.transform.localPosition = new Vector3(7, -650, -699);
            _battleCamera.Camera.transform.localRotation = Quaternion.Euler(new Vector3(-74.1f, -179.8f, 179.8f));
            iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash(
                "position", new Vector3(-871, -736, -139),
                "time", 2.0f,
                "islocal", true,
                "easetype", iTween.EaseType.easeInOutQuad));
            iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash(
                "rotation", new Vector3(-36, 109, -107),
                "time", 2.0f,
                "islocal", true,
                "easetype", iTween.EaseType.easeInOutQuad));
            // After the first 2 s tween, the camera eases to the stored battle pose. The final
            // zero-second wait lets the coroutine end while that second 2 s tween is still
            // running.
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
            yield return new WaitForSeconds(0.0f);
        }

        protected override IEnumerator RunFieldGimic(GameObject obj)
        {
            // Only FieldGimic1 is handled. Any other tag, or a FieldGimic1 tap while the counter
            // is not 0, falls through to the final yield and does nothing.
            switch (obj.tag)
            {
                // The when clause is checked only after the tag matches. It reads
                // _gimicCntDictionary["FieldGimic1"], so that key must already exist or a
                // KeyNotFoundException is thrown.
                case "FieldGimic1" when _gimicCntDictionary[obj.tag] == 0:
                    // Raising the counter to 1 blocks re-entry for the whole 2.6 s sequence: 0.3 s
                    // of noise, 2 s of screen, then 0.3 s of noise.
                    _gimicCntDictionary[obj.tag]++;
                    // Integer Range excludes the maximum, so randId is 0, 1 or 2, which picks
                    // screen_02, screen_03 or screen_04.
                    int randId = UnityEngine.Random.Range(0, 3);
                    // The cue name is fixed to 1006, while the sheet name follows _str3DFieldNo.
                    GameMgr.GetIns().GetSoundMgr().PlaySeByStr(@"se_field_1006_gim_1", @"se_field_" + _str3DFieldNo, 0, 0);

                    switch (randId)
                    {
                        case 0:
                            // Each branch triggers the sub animator and hides screen_01 behind
                            // noise for 0.3 s. It then shows its own screen for 2 s and noise
                            // again for 0.3 s before restoring screen_01; only the middle screen
                            // differs between branches.
                            m_FieldAnimatorDictionary["sub"].SetTrigger("tap");
                            _fieldObjDictionary["screen_01"].gameObject.SetActive(false);
                            _fieldObjDictionary["noise"].gameObject.SetActive(true);
                            yield return new WaitForSeconds(0.3f);
                            _fieldObjDictionary["noise"].gameObject.SetActive(false);
                            _fieldObjDictionary["screen_02"].gameObject.SetActive(true);
                            yield return new WaitForSeconds(2.0f);
                            _fieldObjDictionary["screen_02"].gameObject.SetActive(false);
                            _fieldObjDictionary["noise"].gameObject.SetActive(true);
                            yield return new WaitForSeconds(0.3f);
                            _fieldObjDictionary["noise"].gameObject.SetActive(false);
                            _fieldObjDictionary["screen_01"].gameObject.SetActive(true);
                            _gimicCntDictionary[obj.tag]--;
                            break;
                        case 1:
                            m_FieldAnimatorDictionary["sub"].SetTrigger("tap");
                            _fieldObjDictionary["screen_01"].gameObject.SetActive(false);
                            _fieldObjDictionary["noise"].gameObject.SetActive(true);
                            yield return new WaitForSeconds(0.3f);
                            _fieldObjDictionary["noise"].gameObject.SetActive(false);
                            _fieldObjDictionary["screen_03"].gameObject.SetActive(true);
                            yield return new WaitForSeconds(2.0f);
                            _fieldObjDictionary["screen_03"].gameObject.SetActive(false);
                            _fieldObjDictionary["noise"].gameObject.SetActive(true);
                            yield return new WaitForSeconds(0.3f);
                            _fieldObjDictionary["noise"].gameObject.SetActive(false);
                            _fieldObjDictionary["screen_01"].gameObject.SetActive(true);
                            _gimicCntDictionary[obj.tag]--;
                            break;
                        case 2:
                            m_FieldAnimatorDictionary["sub"].SetTrigger("tap");
                            _fieldObjDictionary["screen_01"].gameObject.SetActive(false);
                            _fieldObjDictionary["noise"].gameObject.SetActive(true);
                            yield return new WaitForSeconds(0.3f);
                            _fieldObjDictionary["noise"].gameObject.SetActive(false);
                            _fieldObjDictionary["screen_04"].gameObject.SetActive(true);
                            yield return new WaitForSeconds(2.0f);
                            _fieldObjDictionary["screen_04"].gameObject.SetActive(false);
                            _fieldObjDictionary["noise"].gameObject.SetActive(true);
                            yield return new WaitForSeconds(0.3f);
                            _fieldObjDictionary["noise"].gameObject.SetActive(false);
                            _fieldObjDictionary["screen_01"].gameObject.SetActive(true);
                            _gimicCntDictionary[obj.tag]--;
                            break;
                    }
                    // Forces the counter back to 0 after the branch, so the next FieldGimic1 tap
                    // is accepted regardless of the decrement above.
                    _gimicCntDictionary[obj.tag] = 0;
                    break;
            }
            // Every path ends with this one null yield, so the coroutine yields at least once even
            // when no case matched.
            yield return null;
        }
    }
}
