/*
 * Sets up and runs one battle background. BattleFieldBuild finds the loaded field, puts it under
 * the game manager object, and caches its audio list, model and two particle systems. It flags
 * loading done once the shader callback returns. The other overrides read that cached state: set
 * and tap effects are picked by FieldId, the opening moves the camera in two tweened stages, the
 * gimmick plays with a cooldown, and the shake plays a particle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlazField : BackGroundBase
{
	public PlazField(string bgmId = "NONE")
		: base(bgmId)
	{
	}

	/// <summary>
	/// PlazRiotingField overrides this with 20, which is why the switches below also handle case
	/// 20.
	/// </summary>
	public override int FieldId => 10;

	protected override void BattleFieldBuild()
	{
		// All setup runs inside the delegate handed to ObjectChecker with the field path, so
		// nothing here touches Field until that coroutine invokes it.
		BattleCoroutine.GetInstance().StartCoroutine(ObjectChecker(0.5f, _str3DFieldPath, delegate
		{
			this.Field = GameObject.Find(this._str3DFieldPath);
			this.Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;
			this.GimicAudioList = this.Field.GetComponent<AudioList>().GimicAudioList;
			this._fieldModel = this.Field.transform.Find("md_bf_plaz_root").gameObject;
			this._fieldParticles = this._fieldModel.transform.Find("Particles10").gameObject;
			// Dictionary.Add throws on a key already present; RunFieldGimic and RunFieldShake
			// later read these two keys by indexer.
			this._fieldParticleSystemDictionary.Add("gimic_1", this._fieldParticles.transform.Find("gimic_1").GetComponent<ParticleSystem>());
			this._fieldParticleSystemDictionary.Add("shake_1", this._fieldParticles.transform.Find("shake_1").GetComponent<ParticleSystem>());
			// The keys are snapshotted so every value of _fieldObjDictionary can be copied into
			// the list passed to the shader call.
			List<string> fieldKeys = new List<string>(this._fieldObjDictionary.Keys);
			List<GameObject> fieldObjects = new List<GameObject>();
			for (int i = 0; i < this._fieldObjDictionary.Count; i++)
			{
				fieldObjects.Add(this._fieldObjDictionary[fieldKeys[i]]);
			}
			GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(fieldObjects, delegate
			{
				this.SetShaderGlobalColorBG = this.Field.transform.Find("SetMaterialColorBGManager").GetComponent<SetShaderGlobalColorBG>();
				// IsLoadDone is set only here, after SetUIParticleShader calls back, so loading is
				// never reported complete before the shader step finishes.
				this.IsLoadDone = true;
			}, true, true);
		}));
	}

	public override void StartFieldSetEffect(Vector3 pos)
	{
		switch (FieldId)
		{
		case 10:
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_SET_10, pos);
			break;
		case 20:
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_SET_20, pos);
			break;
		}
	}

	public override void StartFieldTapEffect(int areaId, Vector3 pos)
	{
		base.StartFieldTapEffect(areaId, pos);
		switch (FieldId)
		{
		case 10:
			// An areaId other than 1 or 2 gets only the base behaviour.
			switch (areaId)
			{
			case 1:
				GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_10_1, pos);
				break;
			case 2:
				GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_10_2, pos);
				break;
			}
			break;
		case 20:
			switch (areaId)
			{
			case 1:
				GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_20_1, pos);
				break;
			case 2:
				GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_20_2, pos);
				break;
			}
			break;
		}
	}

	protected override IEnumerator RunFieldOpening()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySeByStr($"se_field_{_str3DFieldNo}_appear_1", "se_field_" + _str3DFieldNo, 0f, 0L);
		_battleCamera.Camera.transform.localPosition = new Vector3(-510f, 140f, -55f);
		_battleCamera.Camera.transform.localRotation = Quaternion.Euler(new Vector3(-11f, -113f, 95f));
		// First stage goes from the fixed start pose to an intermediate pose over 2 seconds,
		// matching the wait below.
		iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("position", new Vector3(15f, -95f, -150f), "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad));
		iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", new Vector3(-21f, -87f, 90f), "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad));
		yield return new WaitForSeconds(2f);
		iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("position", _battleCamera.BattleCameraPos, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
		iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", _battleCamera.BattleCameraRot, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
		// Yields once instead of waiting out the second 2-second tween, so the coroutine ends
		// while the camera is still easing to its battle pose.
		yield return new WaitForSeconds(0f);
	}

	protected override IEnumerator RunFieldGimic(GameObject obj)
	{
		switch (obj.tag)
		{
		case "FieldGimic1":
			// The counter works as a cooldown: the first trigger raises it to 1, and further
			// triggers in the next 6 seconds are skipped until it is reset to 0.
			if (_gimicCntDictionary[obj.tag] == 0)
			{
				GameMgr.GetIns().GetSoundMgr().PlaySeByStr($"se_field_{_str3DFieldNo}_gim_1", "se_field_" + _str3DFieldNo, 0f, 0L);
				_gimicCntDictionary[obj.tag]++;
				_fieldParticleSystemDictionary["gimic_1"].Play();
				yield return new WaitForSeconds(6f);
				_gimicCntDictionary[obj.tag] = 0;
			}
			break;
		}
		// Tags other than FieldGimic1 come straight here and do nothing beyond this single yield.
		yield return new WaitForSeconds(0f);
	}

	protected override IEnumerator RunFieldShake()
	{
		_fieldParticleSystemDictionary["shake_1"].Play();
		yield return new WaitForSeconds(0f);
	}
}
