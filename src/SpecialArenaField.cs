/*
 * Builds one battle arena's 3D background. It waits for the field prefab to appear in the scene,
 * then moves it under the game manager object. It registers the particle root and a candle road
 * particle system, and puts a loaded tapestry texture on the tapestry mesh when both exist.
 * IsLoadDone is raised only after the registered objects switch to the UI particle shader. The
 * opening coroutine turns the candle effect on, then runs two camera tweens that end at the battle
 * camera pose; the gimmick and shake coroutines only yield once.
 */
using Cute;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static Cute.Toolbox;

public class SpecialArenaField : BackGroundBase
{
	const string TAPESTRY_OBJECT_PATH = "md_bf_arn2_01_tapestry/tapestry_big";	// Tapestry object

    const string TAPESTRY_TEXTURE_NAME = "tx_bf_arn2_01_tapestry_d";			// Tapestry texture name

    const string CANDLE_ROAD_EFFECT_NAME = "candle_road";						// Candle road effect name

    /// Constructor function
    /// Background music Id
    public SpecialArenaField(string bgmId = "NONE") : base(bgmId){

	}

	
	/// Get ID of battle ground
	public override int FieldId { get { return 1001; } }

    /// Get role to load additional background resource
    /// Resource list or path list of resources to load
    protected override List<string> CollectAdditionalAssets()
    {
        // The same texture name is loaded in BattleFieldBuild, so it appears in this additional
        // asset list.
        return new List<string>()
        {
            Cute.Toolbox.ResourcesManager.GetAssetTypePath(TAPESTRY_TEXTURE_NAME,Cute.ResourcesManager.AssetLoadPathType.Uilang3DField)
        };
    }

    /// Building ground
    protected override void BattleFieldBuild()
    {
        //  Load main field prefab object
        BattleCoroutine.GetInstance().StartCoroutine(BackGroundBase.ObjectChecker(0.5f, _str3DFieldPath, () => {

            //  Get field prefab object
            Field = GameObject.Find(_str3DFieldPath);
            Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;
            GimicAudioList = Field.GetComponent<AudioList>().GimicAudioList;

            //  Setting required field contents
            _fieldModel = Field.transform.Find("md_bf_arn2_root").gameObject;

            _fieldParticles = _fieldModel.transform.Find("Particles09").gameObject;
            // Registering the particle root by its object name puts it in the list that gets the
            // UI particle shader below.
            _fieldObjDictionary.Add(_fieldParticles.name, _fieldParticles);

            // RunFieldOpening fetches this system by CANDLE_ROAD_EFFECT_NAME, so the dictionary
            // key must match that constant.
            ParticleSystem candleRoadParticleSystem = _fieldParticles.transform.Find(CANDLE_ROAD_EFFECT_NAME).GetComponent<ParticleSystem>();
            // The candle road stays hidden until the opening camera work turns it on.
            candleRoadParticleSystem.gameObject.SetActive(false);
            _fieldParticleSystemDictionary.Add(CANDLE_ROAD_EFFECT_NAME,candleRoadParticleSystem);

            //	tapestry texture instantiate
            SkinnedMeshRenderer tapestryMeshRenderer = _fieldModel.transform.Find(TAPESTRY_OBJECT_PATH)?.GetComponent<SkinnedMeshRenderer>();
            // A missing tapestry child, renderer or texture skips retexturing without error, and
            // loading goes on.
            if (tapestryMeshRenderer != null)
            {
                string tapestryTexturePath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(TAPESTRY_TEXTURE_NAME, Cute.ResourcesManager.AssetLoadPathType.Uilang3DField, true);
                Texture tapestryTexture = Cute.Toolbox.ResourcesManager.LoadObject(tapestryTexturePath) as Texture;
                if (tapestryTexture != null)
                {
                    // Unity's renderer.material returns a material instance for this renderer, so
                    // the shared material asset is not modified.
                    tapestryMeshRenderer.material.SetTexture("_MainTex", tapestryTexture);
                }
            }

            // Copies every registered object into a list, including Particles09 and anything the
            // base class added, because SetUIParticleShader takes a list.
            List<string> tempKeys = new List<string>(_fieldObjDictionary.Keys);
            List<GameObject> tempGameObjList = new List<GameObject>();
            for (int i = 0; i < _fieldObjDictionary.Count; i++)
            {
                tempGameObjList.Add(_fieldObjDictionary[tempKeys[i]]);
            }
            GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(tempGameObjList, () => {

                // IsLoadDone is set only in this callback, so callers see the field as loaded only
                // after the shader switch and this lookup.
                SetShaderGlobalColorBG = Field.transform.Find("SetMaterialColorBGManager").GetComponent<SetShaderGlobalColorBG>();

                IsLoadDone = true;
            }, true, true);
        }));
    }

	/// Start the effect in the SetCharacterPos processing character placement
	/// Character location
	public override void StartFieldSetEffect(Vector3 pos)
	{
		GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_SET_1001, pos);
	}
	
	/// Effect start in cell set processing
	public override void StartFieldTapEffect(int areaId, Vector3 pos)
	{
		base.StartFieldTapEffect(areaId, pos);
		GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_1001_1, pos);
	}
	
	/// Opening camera work processing
    protected override IEnumerator RunFieldOpening()
    {
		// The first argument formats as "se_field_<field number>_appear_1", and the second is
		// "se_field_<field number>".
		GameMgr.GetIns().GetSoundMgr().PlaySeByStr(string.Format("se_field_{0}_appear_1",_str3DFieldNo), "se_field_" + _str3DFieldNo, 0.0f);

		GameObject candleRoadEffectObj = _fieldParticleSystemDictionary[CANDLE_ROAD_EFFECT_NAME].gameObject;
		candleRoadEffectObj.SetActive(true);

		// The camera jumps to a distant start pose, then both tweens move it over 2 seconds to a
		// close view.
		_battleCamera.Camera.transform.localPosition = new Vector3(3300, -1070, 50);
		_battleCamera.Camera.transform.localRotation = Quaternion.Euler(new Vector3(-15, -56, 80));

		iTween.MoveTo (_battleCamera.Camera.gameObject, iTween.Hash ("position", new Vector3(20, -10, -70), "time", 2.0f,"islocal", true, "easetype", iTween.EaseType.easeInOutQuad));
		iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash ("rotation", new Vector3(-18, -105, 95), "time", 2.0f,"islocal", true, "easetype", iTween.EaseType.easeInOutQuad));

		// This wait equals the 2.0 second tween time, so the zoom out starts when the close-up
		// arrives.
		yield return new WaitForSeconds(2.0f);


		// The candle road is shown only during the first camera move.
		candleRoadEffectObj.SetActive(false);
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CAMERA_ZOOM_OUT, false);

		iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("position", _battleCamera.BattleCameraPos, "time", 2.0f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
		iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", _battleCamera.BattleCameraRot, "time", 2.0f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));

		// A zero-second wait returns after the expo tweens start, so the coroutine ends while the
		// camera is still moving to BattleCameraPos.
		yield return new WaitForSeconds(0.0f);
    }
	
	/// Ground gimics
	/// Gimmick target object
	protected override IEnumerator RunFieldGimic(GameObject obj)
    {
        // This field has no gimmick; the coroutine yields once and ends.
        yield return new WaitForSeconds(0.0f);
	}
	
	/// The ground vibration
	protected override IEnumerator RunFieldShake()
    {
        yield return new WaitForSeconds(0.0f);
    }
}
