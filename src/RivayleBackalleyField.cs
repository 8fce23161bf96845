/*
 * Sets up and animates battle field 42. Once the field's scene object is found, the build callback
 * reparents it and caches its model, particles and gimmick audio. It then hands the registered
 * field objects to the effect manager, and loading is marked done only from that manager's
 * callback. The opening coroutine sweeps the camera in from a fixed pose and then eases it to the
 * battle pose. The shake coroutine plays one cached particle system, and the gimmick coroutine
 * only yields once.
 */
using System.Collections;
using UnityEngine;

public class RivayleBackalleyField : BackGroundBase
{
  public RivayleBackalleyField(string bgmId = "NONE") : base(bgmId)
  {
  }

  public override int FieldId
  {
    get
    {
      return 42;
    }
  }

  protected override void BattleFieldBuild()
  {
    // The lambda runs when ObjectChecker (given 0.5 and the field path) invokes it, and every Find
    // below assumes the object exists by then. IsLoadDone stays false until the nested shader
    // callback runs.
    BattleCoroutine.GetInstance().StartCoroutine((IEnumerator) BackGroundBase.ObjectChecker(0.5f, this._str3DFieldPath, (System.Action) (() =>
    {
      this.Field = GameObject.Find(this._str3DFieldPath);
      // Places the field in the game manager object's hierarchy, so its transform follows that
      // object.
      this.Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;
      this.GimicAudioList = this.Field.GetComponent<AudioList>().GimicAudioList;
      this._fieldModel = this.Field.transform.Find("md_bf_0042_root").gameObject;
      this._fieldParticles = this._fieldModel.transform.Find("Particles42").gameObject;
      // Dictionary.Add throws on an existing key, so this callback must run at most once per
      // instance. RunFieldShake later reads this entry by key.
      this._fieldParticleSystemDictionary.Add("shake", this._fieldParticles.transform.Find("shake").GetComponent<ParticleSystem>());
      // Keys are copied into a list so the values can be read by index, in the dictionary's key
      // enumeration order. This class adds no entries itself, so the list holds only what is
      // already registered.
      System.Collections.Generic.List<string> stringList = new System.Collections.Generic.List<string>((System.Collections.Generic.IEnumerable<string>) this._fieldObjDictionary.Keys);
      System.Collections.Generic.List<GameObject> gameObjectList = new System.Collections.Generic.List<GameObject>();
      for (int index = 0; index < this._fieldObjDictionary.Count; ++index)
        gameObjectList.Add(this._fieldObjDictionary[stringList[index]]);
      GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(gameObjectList, (System.Action) (() => {
        this.SetShaderGlobalColorBG = this.Field.transform.Find("SetMaterialColorBGManager").GetComponent<SetShaderGlobalColorBG>();
        // Set after the shader manager is cached, so anything waiting on IsLoadDone finds
        // SetShaderGlobalColorBG populated.
        this.IsLoadDone = true;
      }), true, true);
    })));
  }

  public override void StartFieldSetEffect(Vector3 pos)
  {
    GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_SET_42, pos, (GameObject) null);
  }

  public override void StartFieldTapEffect(int areaId, Vector3 pos)
  {
    // Base tap handling runs first, then the field-specific tap effect plays at the same position.
    base.StartFieldTapEffect(areaId, pos);
    GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_42_1, pos, (GameObject) null);
  }

  protected override IEnumerator RunFieldOpening()
  {
    GameMgr.GetIns().GetSoundMgr().PlaySeByStr(string.Format("se_field_{0}_appear_1", (object) this._str3DFieldNo), "se_field_" + this._str3DFieldNo, 0.0f, 0L);
    // The start pose is in the camera's local space, matching the islocal tweens below.
    this._battleCamera.Camera.transform.localPosition = new Vector3(-1252f, -1507f, -155f);
    this._battleCamera.Camera.transform.localRotation = Quaternion.Euler(new Vector3(-78f, 60f, -60f));
    iTween.MoveTo(this._battleCamera.Camera.gameObject, iTween.Hash((object) "position", (object) new Vector3(-394f, 340f, -273f), (object) "time", (object) 2f, (object) "islocal", (object) true, (object) "easetype", (object) iTween.EaseType.easeInSine));
    iTween.RotateTo(this._battleCamera.Camera.gameObject, iTween.Hash((object) "rotation", (object) new Vector3(-90f, 0.0f, 0.0f), (object) "time", (object) 2f, (object) "islocal", (object) true, (object) "easetype", (object) iTween.EaseType.easeInSine));
    // Waits for the 2 s sweep to finish before easing to the battle pose.
    yield return (object) new WaitForSeconds(2f);
    iTween.MoveTo(this._battleCamera.Camera.gameObject, iTween.Hash((object) "position", (object) this._battleCamera.BattleCameraPos, (object) "time", (object) 2f, (object) "islocal", (object) true, (object) "easetype", (object) iTween.EaseType.easeInOutExpo));
    iTween.RotateTo(this._battleCamera.Camera.gameObject, iTween.Hash((object) "rotation", (object) this._battleCamera.BattleCameraRot, (object) "time", (object) 2f, (object) "islocal", (object) true, (object) "easetype", (object) iTween.EaseType.easeInOutExpo));
    // This zero wait ends the coroutine before the 2 s ease to BattleCameraPos completes, so the
    // camera may still be moving afterwards.
    yield return (object) new WaitForSeconds(0.0f);
  }

  protected override IEnumerator RunFieldGimic(GameObject obj)
  {
    // This field has no gimmick; the coroutine just yields once.
    yield return (object) new WaitForSeconds(0.0f);
  }

  protected override IEnumerator RunFieldShake()
  {
    // The indexer throws KeyNotFoundException if the build callback has not yet registered
    // "shake".
    this._fieldParticleSystemDictionary["shake"].Play();
    yield return (object) new WaitForSeconds(0.0f);
  }
}
