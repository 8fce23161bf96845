/*
 * Sets up and animates battle field 41, which has a gate and a tub with Animators plus gimmick and
 * shake particle systems. The build callback runs once the field object is found and caches these
 * by key in shared dictionaries. The opening, gimmick and shake coroutines later index those
 * dictionaries, so they depend on the build having finished. The opening opens the gate and flies
 * the camera along a curve before easing it to the battle pose. The gimmick randomly plays one of
 * two tub reactions, guarded by a per-tag counter so taps during a reaction are ignored.
 */
using System.Collections;
using UnityEngine;

public class RivayleField : BackGroundBase
{
  public RivayleField(string bgmId = "NONE") : base(bgmId)
  {
  }

  public override int FieldId
  {
    get
    {
      return 41;
    }
  }

  protected override void BattleFieldBuild()
  {
    BattleCoroutine.GetInstance().StartCoroutine((IEnumerator) BackGroundBase.ObjectChecker(0.5f, this._str3DFieldPath, (System.Action) (() =>
    {
      this.Field = GameObject.Find(this._str3DFieldPath);
      this.Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;
      this.GimicAudioList = this.Field.GetComponent<AudioList>().GimicAudioList;
      this._fieldModel = this.Field.transform.Find("md_bf_0041_root").gameObject;
      this._fieldParticles = this._fieldModel.transform.Find("Particles41").gameObject;
      // Each object is registered before its Animator is read through the same key, so this Add
      // order matters. A second run of this callback would throw on the duplicate keys.
      this._fieldObjDictionary.Add("gate", this._fieldModel.transform.Find("md_bf_0041_01_gate").gameObject);
      this.m_FieldAnimatorDictionary.Add("gate", this._fieldObjDictionary["gate"].GetComponent<Animator>());
      this._fieldObjDictionary.Add("tub", this._fieldModel.transform.Find("md_bf_0041_01_tub").gameObject);
      this.m_FieldAnimatorDictionary.Add("tub", this._fieldObjDictionary["tub"].GetComponent<Animator>());
      this._fieldParticleSystemDictionary.Add("gimic_2", this._fieldParticles.transform.Find("gimic_2").GetComponent<ParticleSystem>());
      this._fieldParticleSystemDictionary.Add("shake", this._fieldParticles.transform.Find("shake").GetComponent<ParticleSystem>());
      // Gate and tub are the entries this class adds, so both get the UI particle shader setup, in
      // key enumeration order.
      System.Collections.Generic.List<string> stringList = new System.Collections.Generic.List<string>((System.Collections.Generic.IEnumerable<string>) this._fieldObjDictionary.Keys);
      System.Collections.Generic.List<GameObject> gameObjectList = new System.Collections.Generic.List<GameObject>();
      for (int index = 0; index < this._fieldObjDictionary.Count; ++index)
        gameObjectList.Add(this._fieldObjDictionary[stringList[index]]);
      GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(gameObjectList, (System.Action) (() => {
        this.SetShaderGlobalColorBG = this.Field.transform.Find("SetMaterialColorBGManager").GetComponent<SetShaderGlobalColorBG>();
        // Loading counts as done only after the shader manager is cached.
        this.IsLoadDone = true;
      }), true, true);
    })));
  }

  public override void StartFieldSetEffect(Vector3 pos)
  {
    GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_SET_41, pos, (GameObject) null);
  }

  public override void StartFieldTapEffect(int areaId, Vector3 pos)
  {
    base.StartFieldTapEffect(areaId, pos);
    GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_41_1, pos, (GameObject) null);
  }

  protected override IEnumerator RunFieldOpening()
  {
    GameMgr.GetIns().GetSoundMgr().PlaySeByStr(string.Format("se_field_{0}_appear_1", (object) this._str3DFieldNo), "se_field_" + this._str3DFieldNo, 0.0f, 0L);
    // The gate opening is triggered together with the camera flight, so both run in parallel.
    this.m_FieldAnimatorDictionary["gate"].SetTrigger("Open");
    this._battleCamera.Camera.transform.localPosition = new Vector3(1742f, -485f, 51f);
    this._battleCamera.Camera.transform.localRotation = Quaternion.Euler(new Vector3(-12f, -90f, 90f));
    // A quadratic Bezier from the start position through the control point (900, -285, 18) to
    // (184, 81, -14), with 10 as the last argument. Its first point equals the position just set.
    Vector3[] bezierQuad = MotionUtils.GetBezierQuad(new Vector3(1742f, -485f, 51f), new Vector3(900f, -285f, 18f), new Vector3(184f, 81f, -14f), 10);
    // With movetopath false, iTween adds no leg to the path start; none is needed because the
    // camera already sits on it.
    iTween.MoveTo(this._battleCamera.Camera.gameObject, iTween.Hash((object) "path", (object) bezierQuad, (object) "movetopath", (object) false, (object) "time", (object) 2f, (object) "islocal", (object) true, (object) "easetype", (object) iTween.EaseType.easeInOutQuad));
    iTween.RotateTo(this._battleCamera.Camera.gameObject, iTween.Hash((object) "rotation", (object) new Vector3(-8f, -97f, 90.5f), (object) "time", (object) 2f, (object) "islocal", (object) true, (object) "easetype", (object) iTween.EaseType.easeInOutSine));
    // The 2 s wait matches the curve and rotation time before easing to the battle pose.
    yield return (object) new WaitForSeconds(2f);
    iTween.MoveTo(this._battleCamera.Camera.gameObject, iTween.Hash((object) "position", (object) this._battleCamera.BattleCameraPos, (object) "time", (object) 2f, (object) "islocal", (object) true, (object) "easetype", (object) iTween.EaseType.easeInOutExpo));
    iTween.RotateTo(this._battleCamera.Camera.gameObject, iTween.Hash((object) "rotation", (object) this._battleCamera.BattleCameraRot, (object) "time", (object) 2f, (object) "islocal", (object) true, (object) "easetype", (object) iTween.EaseType.easeInOutExpo));
    // Ends without waiting for the 2 s ease to the battle pose.
    yield return (object) new WaitForSeconds(0.0f);
  }

  protected override IEnumerator RunFieldGimic(GameObject obj)
  {
    // Stays 0 for tags other than FieldGimic1 or while the gimmick is busy; in those cases the
    // method only yields.
    int variation = 0;
    // Only FieldGimic1 has a gimmick; other tags fall through to the final zero wait.
    switch (obj.tag)
    {
      case "FieldGimic1":
        // The counter acts as a busy flag: it is raised to 1 for the reaction and reset to 0 after
        // its wait, so taps during the 3 or 6 s are skipped. The indexer throws if the tag has no
        // entry.
        if (this._gimicCntDictionary[obj.tag] == 0)
        {
          ++this._gimicCntDictionary[obj.tag];
          // The int overload excludes the upper bound, so variation is 1 or 2.
          variation = Random.Range(1, 3);
          // For example, with _str3DFieldNo "41" and variation 2 this plays "se_field_41_gim_2".
          GameMgr.GetIns().GetSoundMgr().PlaySeByStr(string.Format("se_field_{0}_gim_{1}", (object) this._str3DFieldNo, (object) variation), "se_field_" + this._str3DFieldNo, 0.0f, 0L);
          switch (variation)
          {
            case 1:
              // Variation 1: the tub plays its tap animation, held for 3 s.
              this.m_FieldAnimatorDictionary["tub"].SetTrigger("tap");
              yield return (object) new WaitForSeconds(3f);
              break;
            case 2:
              // Variation 2: the tub falls and the gimic_2 particles play, held for 6 s.
              this.m_FieldAnimatorDictionary["tub"].SetTrigger("fall");
              this._fieldParticleSystemDictionary["gimic_2"].Play();
              yield return (object) new WaitForSeconds(6f);
              break;
          }
          // Re-enables the gimmick only after the chosen reaction's wait.
          this._gimicCntDictionary[obj.tag] = 0;
        }
        break;
    }
    yield return (object) new WaitForSeconds(0.0f);
  }

  protected override IEnumerator RunFieldShake()
  {
    // Shake reuses the tub's tap trigger and does not touch the gimmick counter, so it can fire
    // during a running gimmick.
    this.m_FieldAnimatorDictionary["tub"].SetTrigger("tap");
    this._fieldParticleSystemDictionary["shake"].Play();
    yield return (object) new WaitForSeconds(0.0f);
  }
}
