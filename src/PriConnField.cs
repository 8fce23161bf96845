/*
 * Sets up a battle background whose FieldId and FieldEffectId are 1003. The build step caches the
 * field, its audio list and a single shake particle system, and flags loading done after the
 * shader callback. Its set and tap effects are fixed rather than chosen by id. Its opening swings
 * the camera along a curved path before easing to the battle pose.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PriConnField : BackGroundBase
{
	public PriConnField(string bgmId = "NONE")
		: base(bgmId)
	{
	}

	public override int FieldId => 1003;

	public override int FieldEffectId => 1003;

	protected override void BattleFieldBuild()
	{
		BattleCoroutine.GetInstance().StartCoroutine(ObjectChecker(0.5f, _str3DFieldPath, delegate
		{
			this.Field = GameObject.Find(this._str3DFieldPath);
			this.Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;
			this.GimicAudioList = this.Field.GetComponent<AudioList>().GimicAudioList;
			this._fieldModel = this.Field.transform.Find("md_bf_1003_root").gameObject;
			this._fieldParticles = this._fieldModel.transform.Find("Particles1003").gameObject;
			// Only the "shake" key is registered; RunFieldShake reads it by indexer.
			this._fieldParticleSystemDictionary.Add("shake", this._fieldParticles.transform.Find("shake").GetComponent<ParticleSystem>());
			List<string> fieldKeys = new List<string>(this._fieldObjDictionary.Keys);
			List<GameObject> fieldObjects = new List<GameObject>();
			for (int i = 0; i < this._fieldObjDictionary.Count; i++)
			{
				fieldObjects.Add(this._fieldObjDictionary[fieldKeys[i]]);
			}
			GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(fieldObjects, delegate
			{
				this.SetShaderGlobalColorBG = this.Field.transform.Find("SetMaterialColorBGManager").GetComponent<SetShaderGlobalColorBG>();
				// Loading is flagged complete only inside the shader callback, not when the outer
				// delegate returns.
				this.IsLoadDone = true;
			}, true, true);
		}));
	}

	public override void StartFieldSetEffect(Vector3 pos)
	{
		GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_SET_1003, pos);
	}

	public override void StartFieldTapEffect(int areaId, Vector3 pos)
	{
		base.StartFieldTapEffect(areaId, pos);
		// Every areaId gets the same tap effect; areaId is only forwarded to the base method.
		GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_1003_1, pos);
	}

	protected override IEnumerator RunFieldOpening()
	{
		_battleCamera.Camera.transform.localPosition = new Vector3(910f, -307f, -270f);
		_battleCamera.Camera.transform.localRotation = Quaternion.Euler(new Vector3(-18.5f, -80f, 87f));
		// The curve starts at the position just assigned to the camera, so the camera does not
		// jump when the path tween begins.
		Vector3[] bezierQuad = MotionUtils.GetBezierQuad(new Vector3(910f, -307f, -270f), new Vector3(48f, -18f, -18.5f), new Vector3(-211f, 57f, -95f), 10);
		// With movetopath false, iTween follows the given points directly instead of first adding
		// a lead-in from the current position.
		iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("path", bezierQuad, "movetopath", false, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad));
		iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", new Vector3(-17.5f, -108.5f, 95.5f), "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad));
		yield return new WaitForSeconds(2f);
		iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("position", _battleCamera.BattleCameraPos, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
		iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", _battleCamera.BattleCameraRot, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
		// Like the plaza opening, this ends without waiting for the second 2-second tween to
		// finish.
		yield return new WaitForSeconds(0f);
	}

	protected override IEnumerator RunFieldShake()
	{
		_fieldParticleSystemDictionary["shake"].Play();
		yield return new WaitForSeconds(0f);
	}
}
