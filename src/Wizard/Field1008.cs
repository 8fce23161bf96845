/*
 * Builds and animates a battle background with five monitor objects and a looping base particle
 * system. CollectAdditionalAssets returns the monitor texture's asset path to the base class.
 * BattleFieldBuild's ObjectChecker callback loads that texture onto four monitor meshes, registers
 * the monitors and four particle systems, starts the base particles and shows monitor_2 as the
 * resting screen. RunFieldGimic swaps monitor_2 for monitor_1 or monitor_3 through a monitor_5
 * frame while the base particles pause, and RunFieldShake pauses them for 3 s. Both restart base
 * when done, and _gimicCntDictionary blocks overlapping gimmicks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
    public class Field1008 : BackGroundBase
    {
        //モニター部分のテクスチャ名
        private const string MONITOR_TEXTURE_NAME = "tx_bf_1008_01_monitor_d";

        //モニターのオブジェクト指定パス
        private readonly string[] MONITOR_OBJECT_PATH_LIST = new[]
        {
            "md_bf_1008_01_main/monitor/monitor000__combine_freeze_/monitor000_monitor",
            "md_bf_1008_01_main/monitor/monitor000__combine_freeze_/monitor000_monitor_L",
            "md_bf_1008_01_main/monitor/monitor000__combine_freeze_/monitor000_monitor_R",
            "md_bf_1008_01_monitor_2/monitor002"
        };
        public Field1008(string bgmId = "NONE") : base(bgmId)
        {
        }

        public override int FieldId => 1008;
        #region BackGround設定

        /// <summary>
        /// 指定のオブジェクトリストを追加で読み込む
        /// </summary>
        protected override List<string> CollectAdditionalAssets()
        {
            // Returns a single path built with the false flag. BattleFieldBuild builds the path
            // for the same name with true before loading it.
            return new List<string>
            {
                Cute.Toolbox.ResourcesManager.GetAssetTypePath(MONITOR_TEXTURE_NAME, Cute.ResourcesManager.AssetLoadPathType.Uilang3DField, false)
            };
        }

        protected override void BattleFieldBuild()
        {
            BattleCoroutine.GetInstance().StartCoroutine(ObjectChecker(0.5f, _str3DFieldPath, () =>
            {
                Field = GameObject.Find(_str3DFieldPath);
                Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;

                GimicAudioList = Field.GetComponent<AudioList>().GimicAudioList;
                _fieldModel = Field.transform.Find($"md_bf_{_str3DFieldNo}_root").gameObject;
                _fieldParticles = _fieldModel.transform.Find($"Particles{_str3DFieldNo}").gameObject;
                _fieldParticleSystemDictionary.Add("opening", _fieldParticles.transform.Find("opening").GetComponent<ParticleSystem>());
                _fieldParticleSystemDictionary.Add("base", _fieldParticles.transform.Find("base").GetComponent<ParticleSystem>());
                _fieldParticleSystemDictionary.Add("gimic_1", _fieldParticles.transform.Find("gimic_1").GetComponent<ParticleSystem>());
                _fieldParticleSystemDictionary.Add("shake", _fieldParticles.transform.Find("shake").GetComponent<ParticleSystem>());
                // Registers five monitor objects. Later code treats monitor_2 as the resting
                // screen, monitor_5 as the transition frame, and monitor_1 and monitor_3 as
                // gimmick screens.
                _fieldObjDictionary.Add("monitor_1", _fieldModel.transform.Find($"md_bf_{_str3DFieldNo}_01_monitor_1").gameObject);
                _fieldObjDictionary.Add("monitor_2", _fieldModel.transform.Find($"md_bf_{_str3DFieldNo}_01_monitor_2").gameObject);
                _fieldObjDictionary.Add("monitor_3", _fieldModel.transform.Find($"md_bf_{_str3DFieldNo}_01_monitor_3").gameObject);
                _fieldObjDictionary.Add("monitor_4", _fieldModel.transform.Find($"md_bf_{_str3DFieldNo}_01_monitor_4").gameObject);
                _fieldObjDictionary.Add("monitor_5", _fieldModel.transform.Find($"md_bf_{_str3DFieldNo}_01_monitor_5").gameObject);
                // モニター部分のテクスチャを取得して割り当てる
                string texturePath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(MONITOR_TEXTURE_NAME, Cute.ResourcesManager.AssetLoadPathType.Uilang3DField, true);
                //バンドルアセットからテクスチャ取得
                var texture = Cute.Toolbox.ResourcesManager.LoadObject(texturePath, true, false) as Texture;
                // If loading fails or the object is not a Texture, the as-cast gives null and the
                // monitors keep their existing textures.
                if (texture != null)
                {
                    for (int i = 0; i < MONITOR_OBJECT_PATH_LIST.Length; i++)
                    {
                        // Reading .material gives each renderer its own material instance, so the
                        // texture change touches only these renderers. A path without a
                        // MeshRenderer is skipped.
                        var monitorRenderer = _fieldModel.transform.Find(MONITOR_OBJECT_PATH_LIST[i]).GetComponent<MeshRenderer>();
                        if (monitorRenderer != null) monitorRenderer.material.SetTexture("_MainTex", texture);
                    }
                }

                // All five monitors go into the UI particle shader setup, in key order.
                List<string> uiKeyList = new List<string>(_fieldObjDictionary.Keys);
                List<GameObject> uiObjList = new List<GameObject>();
                for (int i = 0; i < _fieldObjDictionary.Count; i++) uiObjList.Add(_fieldObjDictionary[uiKeyList[i]]);
                GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(uiObjList, () =>
                {
                    SetShaderGlobalColorBG = Field.transform.Find("SetMaterialColorBGManager").GetComponent<SetShaderGlobalColorBG>();
                    IsLoadDone = true;
                }, true, true);
                // Starts the looping base particles and leaves only monitor_2 visible, right after
                // SetUIParticleShader is called and without waiting for its callback.
                _fieldParticleSystemDictionary["base"].Play();
                _fieldObjDictionary["monitor_1"].gameObject.SetActive(false);
                _fieldObjDictionary["monitor_2"].gameObject.SetActive(true);
                _fieldObjDictionary["monitor_3"].gameObject.SetActive(false);
                _fieldObjDictionary["monitor_4"].gameObject.SetActive(false);
                _fieldObjDictionary["monitor_5"].gameObject.SetActive(false);
            }));
        }
        #endregion
        #region 演出設定
        public override void StartFieldSetEffect(Vector3 pos)
        {
            GameMgr.GetIns().GetEffectMgr().Start(global::EffectMgr.EffectType.CMN_FIELD_SET_1008, pos);
        }

        public override void StartFieldTapEffect(int areaId, Vector3 pos)
        {
            base.StartFieldTapEffect(areaId, pos);
            if (areaId == 1) GameMgr.GetIns().GetEffectMgr().Start(global::EffectMgr.EffectType.CMN_FIELD_TAP_1008_1, pos);
        }
        #endregion
        /// <summary>
        /// 演出_BacGround
        /// </summary>
        protected override IEnumerator RunFieldOpening()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySeByStr(@"se_field_" + _str3DFieldNo + "_appear_1", @"se_field_" + _str3DFieldNo, 0, 0);
            _fieldParticleSystemDictionary["opening"].Play();
            // The opening replays base and resets the monitors to the resting state, so it does
            // not depend on what a gimmick left active.
            _fieldParticleSystemDictionary["base"].Play();
            _fieldObjDictionary["monitor_1"].gameObject.SetActive(false);
            _fieldObjDictionary["monitor_2"].gameObject.SetActive(true);
            _fieldObjDictionary["monitor_3"].gameObject.SetActive(false);
            _fieldObjDictionary["monitor_4"].gameObject.SetActive(false);
            _fieldObjDictionary["monitor_5"].gameObject.SetActive(false);
            _battleCamera.Camera.transform.localPosition = new Vector3(3564, -1182, -224);
            _battleCamera.Camera.transform.localRotation = Quaternion.Euler(new Vector3(-18f, -88f, 94.4f));
            // Moves the camera to (197, -103, -224) over 2 s while tweening rotation to the angles
            // it already has, so the camera only translates.
            iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash(
                "position", new Vector3(197, -103, -224),
                "time", 2.0f,
                "islocal", true,
                "easetype", iTween.EaseType.easeInOutQuad));
            iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash(
                "rotation", new Vector3(-18f, -88f, 94.4f),
                "time", 2.0f,
                "islocal", true,
                "easetype", iTween.EaseType.easeInOutQuad));
            // After 2 s the camera eases to the battle pose. The zero-second wait below ends the
            // coroutine while that tween still runs.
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
            switch (obj.tag)
            {
                // The tag must match first, and then _gimicCntDictionary must hold "FieldGimic1"
                // or the indexer throws. A nonzero counter makes the tap fall through to the final
                // yield.
                case "FieldGimic1" when _gimicCntDictionary[obj.tag] == 0:
                    // A counter of 1 blocks re-entry for the 2.6 s sequence.
                    _gimicCntDictionary[obj.tag]++;
                    // Integer Range excludes 2, so randId is 0 (monitor_1) or 1 (monitor_3).
                    int randId = UnityEngine.Random.Range(0, 2);
                    GameMgr.GetIns().GetSoundMgr().PlaySeByStr(@"se_field_1008_gim_1", @"se_field_" + _str3DFieldNo, 0, 0);

                    switch (randId)
                    {
                        case 0:
                            _fieldObjDictionary["monitor_2"].gameObject.SetActive(false);
                            _fieldObjDictionary["monitor_5"].gameObject.SetActive(true);
                            // Clear before Stop removes the particles already alive, so base
                            // vanishes at once instead of fading out, and gimic_1 plays in its
                            // place.
                            _fieldParticleSystemDictionary["base"].Clear();
                            _fieldParticleSystemDictionary["base"].Stop();
                            _fieldParticleSystemDictionary["gimic_1"].Play();
                            // The sequence is monitor_5 for 0.3 s, monitor_1 for 2 s, monitor_5
                            // for 0.3 s, then back to monitor_2 with base restarted.
                            yield return new WaitForSeconds(0.3f);
                            _fieldObjDictionary["monitor_5"].gameObject.SetActive(false);
                            _fieldObjDictionary["monitor_1"].gameObject.SetActive(true);
                            yield return new WaitForSeconds(2.0f);
                            _fieldObjDictionary["monitor_1"].gameObject.SetActive(false);
                            _fieldObjDictionary["monitor_5"].gameObject.SetActive(true);
                            yield return new WaitForSeconds(0.3f);
                            _fieldObjDictionary["monitor_5"].gameObject.SetActive(false);
                            _fieldObjDictionary["monitor_2"].gameObject.SetActive(true);
                            _fieldParticleSystemDictionary["base"].Play();
                            _gimicCntDictionary[obj.tag]--;
                            break;
                        case 1:
                            // Same as branch 0, except that monitor_3 is the screen shown for 2 s.
                            _fieldObjDictionary["monitor_2"].gameObject.SetActive(false);
                            _fieldObjDictionary["monitor_5"].gameObject.SetActive(true);
                            _fieldParticleSystemDictionary["base"].Clear();
                            _fieldParticleSystemDictionary["base"].Stop();
                            _fieldParticleSystemDictionary["gimic_1"].Play();
                            yield return new WaitForSeconds(0.3f);
                            _fieldObjDictionary["monitor_5"].gameObject.SetActive(false);
                            _fieldObjDictionary["monitor_3"].gameObject.SetActive(true);
                            yield return new WaitForSeconds(2.0f);
                            _fieldObjDictionary["monitor_3"].gameObject.SetActive(false);
                            _fieldObjDictionary["monitor_5"].gameObject.SetActive(true);
                            yield return new WaitForSeconds(0.3f);
                            _fieldObjDictionary["monitor_5"].gameObject.SetActive(false);
                            _fieldObjDictionary["monitor_2"].gameObject.SetActive(true);
                            _fieldParticleSystemDictionary["base"].Play();
                            _gimicCntDictionary[obj.tag]--;
                            break;
                    }
                    // Forces the counter to 0 so the next FieldGimic1 tap starts a new sequence.
                    _gimicCntDictionary[obj.tag] = 0;
                    break;
            }
            yield return null;
        }

        protected override IEnumerator RunFieldShake()
        {

            // Base particles are cleared and stopped for the shake. They resume after a fixed 3 s
            // wait, regardless of how long the shake system itself runs.
            _fieldParticleSystemDictionary["base"].Clear();
            _fieldParticleSystemDictionary["base"].Stop();
            _fieldParticleSystemDictionary["shake"].Play();
            yield return new WaitForSeconds(3.0f);
            _fieldParticleSystemDictionary["base"].Play();
            yield return null;
        }
    }
}
