/*
 * Defines the background behaviour of four battle fields, 1009 to 1012, each a BackGroundBase
 * subclass that reports its number through FieldId. BattleFieldBuild starts a coroutine, and once
 * ObjectChecker runs its callback for _str3DFieldPath, the code finds the field object and parents
 * it under the game manager object. It then fills the shared dictionaries of objects, particle
 * systems and animators using fixed child names. The opening, shake and gimmick coroutines read
 * those dictionaries by key, so they depend on the build callback having filled them first.
 * IsLoadDone is set only inside the callback passed to SetUIParticleShader, which is the last step
 * of every build, and field 1009 also applies one texture to its six monitor meshes during the
 * build.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// バトルフィールド1009の背景演出クラス
    /// </summary>
    public class Field1009 : BackGroundBase
    {
        /// <summary>1009のモニター画像ファイル名</summary>
        private const string MONITOR_TEXTURE_NAME = "tx_bf_1009_01_monitor_d";
        /// <summary>1009のアタッチモニター名</summary>
        private readonly string[] MONITOR_OBJECT_PATH_LIST = new string[]{
            "md_bf_1009_01_main/monitor_set/monitor08",
            "md_bf_1009_01_main/monitor_set/monitor09",
            "md_bf_1009_01_main/monitor_set/monitor10",
            "md_bf_1009_01_main/monitor_set/monitor11",
            "md_bf_1009_01_main/monitor_set/monitor12",
            "md_bf_1009_01_main/monitor_set/monitor13"
        };
        //コンストラクタ
        public Field1009(string bgmId = "NONE") : base(bgmId) { }
        /// <inheritdoc />
        public override int FieldId { get { return 1009; } }

        /// <inheritdoc />
        protected override List<string> CollectAdditionalAssets()
        {
            // Holds only the monitor texture path; the build step later resolves the same texture
            // name with the same load path type and loads it.
            List<string> ret = new List<string>();
            // MainTextureを取得する
            string filepath = //ファイルパスの生成
                Cute.Toolbox.ResourcesManager.GetAssetTypePath(
                    MONITOR_TEXTURE_NAME,
                    Cute.ResourcesManager.AssetLoadPathType.Uilang3DField
                );
            // With a single constant name, the returned list always has exactly one element.
            ret.Add(filepath);
            return ret;
        }

        /// <inheritdoc />
        protected override void BattleFieldBuild()
        {
            //シーン上から指定したバトルオブジェクトを探し出す
            BattleCoroutine.GetInstance().StartCoroutine(ObjectChecker(0.5f, _str3DFieldPath, () =>
            {
                // フィールドの親オブジェクトを取得
                Field = GameObject.Find(_str3DFieldPath);
                //GameManagerオブジェクトを親に設定
                Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;

                // フィールドのギミック音声リストを登録
                this.GimicAudioList = Field.GetComponent<AudioList>().GimicAudioList;
                //フィールドのモデルルートオブジェクトを親から取得
                _fieldModel = Field.transform.Find("md_bf_1009_root").gameObject;
                //フィールドのアニメオブジェクトを取得しディクショナリーに保持
                _fieldObjDictionary.Add("door", _fieldModel.transform.Find("md_bf_1009_01_door").gameObject);
                //アニメーターをディクショナリーに保持
                m_FieldAnimatorDictionary.Add("door", _fieldObjDictionary["door"].GetComponent<Animator>());

                // tx_bf_1009_01_monitor_dを取得し、各モニターに貼り付ける
                string filepath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(
                    MONITOR_TEXTURE_NAME,
                    Cute.ResourcesManager.AssetLoadPathType.Uilang3DField,
                    true);
                // The as cast yields null when the load returns nothing or an object that is not a
                // Texture, and the null check below then skips every monitor update.
                Texture tex = Cute.Toolbox.ResourcesManager.LoadObject(
                    filepath,
                    true,
                    false) as Texture;
                if (tex != null)
                {
                    // Walks all six entries of MONITOR_OBJECT_PATH_LIST; each path is resolved
                    // from _fieldModel, the md_bf_1009_root object, not from Field itself.
                    for (int i = 0; i < this.MONITOR_OBJECT_PATH_LIST.Length; i++)
                    {
                        // GetComponent gives null for a monitor object without a MeshRenderer, and
                        // the next check skips that monitor instead of stopping the loop.
                        MeshRenderer monitorRenderer = _fieldModel.transform.Find(this.MONITOR_OBJECT_PATH_LIST[i]).GetComponent<MeshRenderer>();
                        if (monitorRenderer != null)
                        {
                            // Every monitor receives the same Texture in its _MainTex slot, so all
                            // six show one image.
                            monitorRenderer.material.SetTexture("_MainTex", tex);
                        }
                    }
                }

                // ディクショナリー内のオブジェクトをリスト化
                List<string> keysList = new List<string>(_fieldObjDictionary.Keys);
                // The values are copied out in keysList order so SetUIParticleShader receives a
                // plain list; for field 1009 that list holds just the door object.
                List<GameObject> _objList = new List<GameObject>();
                for (int i = 0; i < _fieldObjDictionary.Count; i++)
                {
                    //オブジェクトのリストを生成
                    _objList.Add(_fieldObjDictionary[keysList[i]]);
                }
                //UIパーティクル用シェーダーを設定
                GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(_objList, () =>
                {
                    //背景の色を変えるマネージャー
                    this.SetShaderGlobalColorBG = Field.transform.Find("SetMaterialColorBGManager").GetComponent<SetShaderGlobalColorBG>();
                    //ロード完了
                    this.IsLoadDone = true;
                });
            }));
        }

        /// <summary>
        /// フィールド変更時のパーティクル
        /// </summary>
        public override void StartFieldSetEffect(Vector3 pos)
        {
            // Each field plays its own set effect at pos; only the effect type differs between the
            // four classes.
            GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_SET_1009, pos);
        }

        /// <summary>
        /// フィールドタップ時のパーティクル
        /// </summary>
        public override void StartFieldTapEffect(int areaId, Vector3 pos)
        {
            // The base tap behaviour runs first for every area id, before any field-specific
            // effect.
            base.StartFieldTapEffect(areaId, pos);

            // Only area 1 adds the field's own tap effect; any other id, such as 0 or 2, gets only
            // the base behaviour.
            switch (areaId)
            {
                case 1:
                    GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_1009_1, pos);
                    break;
            }
        }

        /// <summary>
        /// オープニングデモの再生（各フィールドに再定義する）
        /// </summary>
        protected override IEnumerator RunFieldOpening()
        {
            // The sound name is built from _str3DFieldNo; if it held 1009, the call would request
            // se_field_1009_appear_1 with se_field_1009 as the second argument.
            GameMgr.GetIns().GetSoundMgr().PlaySeByStr($"se_field_{_str3DFieldNo}_appear_1", "se_field_" + _str3DFieldNo);
            // ドアをオープン
            m_FieldAnimatorDictionary["door"].SetTrigger("Open");

            // The camera is snapped to the first of the three curve points below, so the path
            // starts where the camera already is, and movetopath false keeps iTween from first
            // moving to the path start.
            _battleCamera.Camera.transform.localPosition = new Vector3(1885f, 0f, -150f);
            _battleCamera.Camera.transform.localRotation = Quaternion.Euler(new Vector3(0f, -85f, 90f));
            // The returned point array is passed unchanged to iTween as the path of the first
            // camera move.
            Vector3[] bezierQuad = MotionUtils.GetBezierQuad(new Vector3(1885f, 0f, -150f), new Vector3(300f, 0f, 100f), new Vector3(-596f, 0f, -170f));
            // Both tweens use a delay of 0.3 and a time of 1.7, so they end at 0.3 + 1.7 = 2.0
            // seconds, the same moment the wait below finishes.
            iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("path", bezierQuad, "movetopath", false, "time", 1.7f, "delay", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad));
            iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", new Vector3(0f, -103f, 90f), "time", 1.7f, "delay", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad));
            yield return new WaitForSeconds(2f);
            // The return uses the stored BattleCameraPos and BattleCameraRot, so every field ends
            // its opening at the same battle pose whatever path it took.
            iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("position", _battleCamera.BattleCameraPos, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
            iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", _battleCamera.BattleCameraRot, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
            // The coroutine finishes here without waiting out the 2-second return, so anything
            // waiting on it sees it end while the camera is still moving.
            yield return new WaitForSeconds(0f);
        }

        /// <summary>
        /// フィールドの小刻みな揺れ演出（各フィールドに再定義する）
        /// </summary>
        protected override IEnumerator RunFieldShake()
        {
            // Field 1009 has no shake effect: the coroutine yields once and ends without touching
            // particles or animators.
            yield return null;
        }
    }



    /// <summary>
    /// バトルフィールド1010の背景演出クラス
    /// </summary>
    public class Field1010 : BackGroundBase
    {
        //コンストラクタ
        public Field1010(string bgmId = "NONE") : base(bgmId) { }
        /// <inheritdoc />
        public override int FieldId { get { return 1010; } }

        /// <inheritdoc />
        protected override void BattleFieldBuild()
        {
            //シーン上から指定したバトルオブジェクトを探し出す
            BattleCoroutine.GetInstance().StartCoroutine(ObjectChecker(0.5f, _str3DFieldPath, () =>
            {
                // フィールドの親オブジェクトを取得
                Field = GameObject.Find(_str3DFieldPath);
                //GameManagerオブジェクトを親に設定
                Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;

                // フィールドのギミック音声リストを登録
                this.GimicAudioList = Field.GetComponent<AudioList>().GimicAudioList;
                //フィールドのモデルルートオブジェクトを親から取得
                _fieldModel = Field.transform.Find("md_bf_1010_root").gameObject;
                //フィールドのパーティクルオブジェクトを親から取得
                _fieldParticles = _fieldModel.transform.Find("Particles1010").gameObject;

                //フィールドのパーティクルを取得しディクショナリーに保持
                _fieldParticleSystemDictionary.Add("opening", _fieldParticles.transform.Find("opening").GetComponent<ParticleSystem>());
                // Dictionary.Add requires a new key, so building twice on the same instance raises
                // an exception at the first repeated key unless the dictionaries were emptied
                // first.
                _fieldParticleSystemDictionary.Add("shake", _fieldParticles.transform.Find("shake").GetComponent<ParticleSystem>());

                //フィールドのオブジェクトを取得しディクショナリーに保持
                _fieldObjDictionary.Add("main", _fieldModel.transform.Find("md_bf_1010_01_main").gameObject);
                // All three objects go to the shader list below, but only volume also gets an
                // animator entry.
                _fieldObjDictionary.Add("move", _fieldModel.transform.Find("md_bf_1010_01_move").gameObject);
                _fieldObjDictionary.Add("volume", _fieldModel.transform.Find("md_bf_1010_01_volume").gameObject);
                //アニメーターをディクショナリーに保持
                m_FieldAnimatorDictionary.Add("volume", _fieldObjDictionary["volume"].GetComponent<Animator>());

                // ディクショナリー内のオブジェクトをリスト化
                List<string> keysList = new List<string>(_fieldObjDictionary.Keys);
                // As in field 1009, the list is filled in key order from _fieldObjDictionary, here
                // main, move and volume.
                List<GameObject> _objList = new List<GameObject>();
                for (int i = 0; i < _fieldObjDictionary.Count; i++)
					{
                        //オブジェクトのリストを生成
                        _objList.Add(_fieldObjDictionary[keysList[i]]);
					}
                //UIパーティクル用シェーダーを設定
                GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(_objList, () =>
                {
                    //背景の色を変えるマネージャー
                    this.SetShaderGlobalColorBG = Field.transform.Find("SetMaterialColorBGManager").GetComponent<SetShaderGlobalColorBG>();
                    //ロード完了
                    this.IsLoadDone = true;
                });
            }));
        }

        /// <summary>
        /// フィールド変更時のパーティクル
        /// </summary>
        public override void StartFieldSetEffect(Vector3 pos)
        {
            // Only the effect type distinguishes this from the other fields' set effects.
            GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_SET_1010, pos);
        }

        /// <summary>
        /// フィールドタップ時のパーティクル
        /// </summary>
        public override void StartFieldTapEffect(int areaId, Vector3 pos)
        {
            // The base tap behaviour runs for every area id before the switch.
            base.StartFieldTapEffect(areaId, pos);

            // Only area 1 adds the 1010-specific tap effect.
            switch (areaId)
            {
                case 1:
                    GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_1010_1, pos);
                    break;
            }
        }

        /// <summary>
        /// オープニングデモの再生（各フィールドに再定義する）
        /// </summary>
        protected override IEnumerator RunFieldOpening()
        {
            // The appear sound and the opening particles start in the same frame as the camera
            // snap below.
            GameMgr.GetIns().GetSoundMgr().PlaySeByStr($"se_field_{_str3DFieldNo}_appear_1", "se_field_" + _str3DFieldNo);

            // オープニングパーティクル再生
            _fieldParticleSystemDictionary["opening"].Play();

            // The opening starts from a fixed local pose with zero rotation and holds it for 2
            // seconds with no tween running.
            _battleCamera.Camera.transform.localPosition = new Vector3(0f, 0f, -750f);
            _battleCamera.Camera.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
            yield return new WaitForSeconds(2f);

            // Only after the hold does the camera ease to the battle pose over 2 seconds with
            // easeInOutExpo.
            iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("position", _battleCamera.BattleCameraPos, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
            iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", _battleCamera.BattleCameraRot, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
            // The coroutine ends without waiting for the 2-second tweens just started.
            yield return new WaitForSeconds(0f);
        }

        /// <summary>
        /// フィールドの小刻みな揺れ演出（各フィールドに再定義する）
        /// </summary>
        protected override IEnumerator RunFieldShake()
        {
            // 揺れパーティクル再生
            _fieldParticleSystemDictionary["shake"].Play();

            // volumeオブジェクトの揺れアニメーション
            m_FieldAnimatorDictionary["volume"].SetTrigger("shake");
            // The 3-second wait only delays the end of the coroutine; the particles and the volume
            // shake trigger are already started.
            yield return new WaitForSeconds(3f);
        }
    }

    /// <summary>
    /// バトルフィールド1011の背景演出クラス
    /// </summary>
    public class Field1011 : BackGroundBase
    {
        //コンストラクタ
        public Field1011(string bgmId = "NONE") : base(bgmId) { }
        /// <inheritdoc />
        public override int FieldId { get { return 1011; } }

        /// <inheritdoc />
        protected override void BattleFieldBuild()
        {
            //シーン上から指定したバトルオブジェクトを探し出す
            BattleCoroutine.GetInstance().StartCoroutine(ObjectChecker(0.5f, _str3DFieldPath, () =>
            {
                // フィールドの親オブジェクトを取得
                Field = GameObject.Find(_str3DFieldPath);
                //GameManagerオブジェクトを親に設定
                Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;

                // フィールドのギミック音声リストを登録
                this.GimicAudioList = Field.GetComponent<AudioList>().GimicAudioList;
                //フィールドのモデルルートオブジェクトを親から取得
                _fieldModel = Field.transform.Find("md_bf_1011_01_root").gameObject;
                //フィールドのパーティクルオブジェクトを親から取得
                _fieldParticles = _fieldModel.transform.Find("Particles1011").gameObject;

                //フィールドのパーティクルを取得しディクショナリーに保持
                _fieldParticleSystemDictionary.Add("gimic_1", _fieldParticles.transform.Find("gimic_1").GetComponent<ParticleSystem>());
                // Three particle keys are registered, and gimmick, shake and opening each play one
                // of them by name.
                _fieldParticleSystemDictionary.Add("shake", _fieldParticles.transform.Find("shake").GetComponent<ParticleSystem>());
                _fieldParticleSystemDictionary.Add("opening", _fieldParticles.transform.Find("opening").GetComponent<ParticleSystem>());

                //フィールドのアニメオブジェクトを取得しディクショナリーに保持
                _fieldObjDictionary.Add("lotuscenter", _fieldModel.transform.Find("md_bf_1011_01_lotuscenter").gameObject);
                //アニメーターをディクショナリーに保持
                m_FieldAnimatorDictionary.Add("lotuscenter", _fieldObjDictionary["lotuscenter"].GetComponent<Animator>());

                // The lotus objects are found through the lotuscenter hierarchy, so renaming
                // lotuscenter or its root or pibot children breaks these paths as well.
                _fieldObjDictionary.Add("lotus_1", _fieldModel.transform.Find("md_bf_1011_01_lotuscenter/root/pibot/md_bf_1011_01_lotus_1").gameObject);
                m_FieldAnimatorDictionary.Add("lotus_1", _fieldObjDictionary["lotus_1"].GetComponent<Animator>());

                _fieldObjDictionary.Add("lotus_2", _fieldModel.transform.Find("md_bf_1011_01_lotuscenter/root/pibot/md_bf_1011_01_lotus_2").gameObject);
                m_FieldAnimatorDictionary.Add("lotus_2", _fieldObjDictionary["lotus_2"].GetComponent<Animator>());

                // flower is animated both by the tap gimmick and by the shake, with the triggers
                // tap and shake.
                _fieldObjDictionary.Add("flower", _fieldModel.transform.Find("md_bf_1011_01_flower").gameObject);
                m_FieldAnimatorDictionary.Add("flower", _fieldObjDictionary["flower"].GetComponent<Animator>());

                // ディクショナリー内のオブジェクトをリスト化
                List<string> keysList = new List<string>(_fieldObjDictionary.Keys);
                List<GameObject> _objList = new List<GameObject>();
                // The list holds lotuscenter, lotus_1, lotus_2 and flower in key order.
                for (int i = 0; i < _fieldObjDictionary.Count; i++)
					{
                        //オブジェクトのリストを生成
                        _objList.Add(_fieldObjDictionary[keysList[i]]);
					}
                //UIパーティクル用シェーダーを設定
                GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(_objList, () =>
                {
                    //背景の色を変えるマネージャー
                    this.SetShaderGlobalColorBG = Field.transform.Find("SetMaterialColorBGManager").GetComponent<SetShaderGlobalColorBG>();
                    //ロード完了
                    this.IsLoadDone = true;
                });
            }));
        }

        /// <summary>
        /// フィールド変更時のパーティクル
        /// </summary>
        public override void StartFieldSetEffect(Vector3 pos)
        {
            // Only the effect type distinguishes this from the other fields' set effects.
            GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_SET_1011, pos);
        }

        /// <summary>
        /// フィールドタップ時のパーティクル
        /// </summary>
        public override void StartFieldTapEffect(int areaId, Vector3 pos)
        {
            // The base tap behaviour runs for every area id before the switch.
            base.StartFieldTapEffect(areaId, pos);

            switch (areaId)
            {
                case 1:
                    GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_1011_1, pos);
                    break;
            }
        }

        /// <summary>
        /// オープニングデモの再生（各フィールドに再定義する）
        /// </summary>
        protected override IEnumerator RunFieldOpening()
        {
            // The sound and the opening particles start before the camera is placed.
            GameMgr.GetIns().GetSoundMgr().PlaySeByStr($"se_field_{_str3DFieldNo}_appear_1", "se_field_" + _str3DFieldNo);

            // オープニングパーティクル再生
            _fieldParticleSystemDictionary["opening"].Play();

            // The start pose and the first target are fixed local values; the first leg takes 2
            // seconds with easeInOutQuad, matched by the 2-second wait.
            _battleCamera.Camera.transform.localPosition = new Vector3(2078.8f, -637f, 5.5f);
            _battleCamera.Camera.transform.localRotation = Quaternion.Euler(new Vector3(-18.9f, -87.8f, 88.9f));
            iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("position", new Vector3(55.6f, 28.2f, -121.5f), "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad));
            iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", new Vector3(-17.2f, -106.5f, 94.9f), "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad));
            yield return new WaitForSeconds(2f);
            // No wait follows, so the coroutine ends as soon as these 2-second tweens toward the
            // battle pose start.
            iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("position", _battleCamera.BattleCameraPos, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
            iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", _battleCamera.BattleCameraRot, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
        }

        /// <summary>
        /// タップしたフィールドギミックを再生（各フィールドに再定義する）
        /// </summary>
        /// <param name="obj">タップしたオブジェクト</param>
        protected override IEnumerator RunFieldGimic(GameObject obj)
        {
            // Only objects tagged FieldGimic1 do anything; any other tag leaves the switch, and
            // the coroutine ends at once.
            switch (obj.tag)
            {
                case "FieldGimic1":
                    // _gimicCntDictionary acts as a busy flag per tag: it must already hold the
                    // FieldGimic1 key, and a nonzero count makes taps skip the gimmick.
                    if (_gimicCntDictionary[obj.tag] == 0)
                    {
                        // Raising the count to 1 before the wait means a tap arriving within the
                        // next 2 seconds finds 1 and is ignored.
                        _gimicCntDictionary[obj.tag]++;
                        GameMgr.GetIns().GetSoundMgr().PlaySeByStr($"se_field_{_str3DFieldNo}_gim_1", "se_field_" + _str3DFieldNo);

                        // ギミックアニメーション再生
                        m_FieldAnimatorDictionary["flower"].SetTrigger("tap");
                        _fieldParticleSystemDictionary["gimic_1"].Play();
                        // For example, taps at 0.0 s and 1.0 s play the gimmick once, and a tap at
                        // 2.5 s plays it again because the count went back to 0 at 2.0 s.
                        yield return new WaitForSeconds(2f);
                        _gimicCntDictionary[obj.tag] = 0;
                    }
                    break;
            }
        }

        /// <summary>
        /// フィールドの小刻みな揺れ演出（各フィールドに再定義する）
        /// </summary>
        protected override IEnumerator RunFieldShake()
        {
            // 揺れパーティクル再生
            _fieldParticleSystemDictionary["shake"].Play();

            // アニメーション再生
            m_FieldAnimatorDictionary["lotus_1"].SetTrigger("shake");
            // All three animators get the same shake trigger in one frame; lotuscenter's own
            // animator is not triggered.
            m_FieldAnimatorDictionary["lotus_2"].SetTrigger("shake");
            m_FieldAnimatorDictionary["flower"].SetTrigger("shake");

            // The coroutine ends right after starting the effects, without waiting for them.
            yield return new WaitForSeconds(0f);
        }
    }

    /// <summary>
    /// バトルフィールド1012の背景演出クラス
    /// </summary>
    public class Field1012 : BackGroundBase
    {
        //コンストラクタ
        public Field1012(string bgmId = "NONE") : base(bgmId) { }
        /// <inheritdoc />
        public override int FieldId { get { return 1012; } }

        /// <inheritdoc />
        protected override void BattleFieldBuild()
        {
            //シーン上から指定したバトルオブジェクトを探し出す
            BattleCoroutine.GetInstance().StartCoroutine(ObjectChecker(0.5f, _str3DFieldPath, () =>
            {
                // フィールドの親オブジェクトを取得
                Field = GameObject.Find(_str3DFieldPath);
                //GameManagerオブジェクトを親に設定
                Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;

                // フィールドのギミック音声リストを登録
                this.GimicAudioList = Field.GetComponent<AudioList>().GimicAudioList;
                //フィールドのモデルルートオブジェクトを親から取得
                _fieldModel = Field.transform.Find("md_bf_1012_01_root").gameObject;
                //フィールドのパーティクルオブジェクトを親から取得
                _fieldParticles = _fieldModel.transform.Find("Particles1012").gameObject;

                //フィールドのパーティクルを取得しディクショナリーに保持
                _fieldParticleSystemDictionary.Add("base", _fieldParticles.transform.Find("base").GetComponent<ParticleSystem>());
                // Only particle systems are registered for field 1012; this class adds no object
                // or animator entries.
                _fieldParticleSystemDictionary.Add("shake", _fieldParticles.transform.Find("shake").GetComponent<ParticleSystem>());

                // ディクショナリー内のオブジェクトをリスト化
                List<string> keysList = new List<string>(_fieldObjDictionary.Keys);
                // This class does not add to _fieldObjDictionary, so the list holds only what it
                // already contains, and SetUIParticleShader is still called, so its callback still
                // sets IsLoadDone.
                List<GameObject> _objList = new List<GameObject>();
                for (int i = 0; i < _fieldObjDictionary.Count; i++)
					{
                        //オブジェクトのリストを生成
                        _objList.Add(_fieldObjDictionary[keysList[i]]);
					}
                //UIパーティクル用シェーダーを設定
                GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(_objList, () =>
                {
                    //背景の色を変えるマネージャー
                    this.SetShaderGlobalColorBG = Field.transform.Find("SetMaterialColorBGManager").GetComponent<SetShaderGlobalColorBG>();
                    //ロード完了
                    this.IsLoadDone = true;
                });
            }));
        }

        /// <summary>
        /// フィールド変更時のパーティクル
        /// </summary>
        public override void StartFieldSetEffect(Vector3 pos)
        {
            // Only the effect type distinguishes this from the other fields' set effects.
            GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_SET_1012, pos);
        }

        /// <summary>
        /// フィールドタップ時のパーティクル
        /// </summary>
        public override void StartFieldTapEffect(int areaId, Vector3 pos)
        {
            // The base tap behaviour runs for every area id before the switch.
            base.StartFieldTapEffect(areaId, pos);

            switch (areaId)
            {
                case 1:
                    GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_1012_1, pos);
                    break;
            }
        }

        /// <summary>
        /// オープニングデモの再生（各フィールドに再定義する）
        /// </summary>
        protected override IEnumerator RunFieldOpening()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySeByStr($"se_field_{_str3DFieldNo}_appear_1", "se_field_" + _str3DFieldNo);
            // The base particles start together with the appear sound, before any camera motion.
            _fieldParticleSystemDictionary["base"].Play();

            // Three legs follow: 1.5 s with easeInQuart, 0.5 s with easeOutQuad, then 2 s to the
            // battle pose; the waits of 1.5 and 0.5 seconds line up with the first two legs.
            _battleCamera.Camera.transform.localPosition = new Vector3(-678f, -2223f, -8.5f);
            _battleCamera.Camera.transform.localRotation = Quaternion.Euler(new Vector3(-69.4f, 54.5f, -56.56f));
            iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("position", new Vector3(-380f, -1292f, -8.5f), "time", 1.5f, "islocal", true, "easetype", iTween.EaseType.easeInQuart));
            // The rotation target equals the rotation just set, so the angle stays fixed through
            // this leg and through the next one.
            iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", new Vector3(-69.4f, 54.5f, -56.56f), "time", 1.5f, "islocal", true, "easetype", iTween.EaseType.easeInQuart));
            yield return new WaitForSeconds(1.5f);
            // Snapping to the first leg's end point before the second tween makes the second leg
            // start exactly there, even if the first tween has not fully arrived.
            _battleCamera.Camera.transform.localPosition = new Vector3(-380f, -1292f, -8.5f);
            _battleCamera.Camera.transform.localRotation = Quaternion.Euler(new Vector3(-69.4f, 54.5f, -56.56f));
            iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("position", new Vector3(-132.6f, -553.3f, -8.5f), "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
            iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", new Vector3(-69.4f, 54.5f, -56.56f), "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
            yield return new WaitForSeconds(0.5f);
            // No wait follows, so the coroutine ends while the final 2-second tween is still
            // running.
            iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("position", _battleCamera.BattleCameraPos, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
            iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", _battleCamera.BattleCameraRot, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
        }

        /// <summary>
        /// フィールドの小刻みな揺れ演出（各フィールドに再定義する）
        /// </summary>
        protected override IEnumerator RunFieldShake()
        {
            // 揺れパーティクル再生
            _fieldParticleSystemDictionary["shake"].Play();

            // Field 1012 shakes only through particles, with no animator trigger, and ends without
            // waiting.
            yield return new WaitForSeconds(0f);
        }
    }
}
