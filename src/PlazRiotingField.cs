/*
 * A variant of the plaza field that reports FieldId and FieldEffectId 20 and builds from a
 * different model root and particle group. It inherits the opening, gimmick and shake coroutines
 * and the set and tap effect switches.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlazRiotingField : PlazField
{
	public PlazRiotingField(string bgmId = "NONE")
		: base(bgmId)
	{
	}

	/// <summary>
	/// With 20 here, the inherited StartFieldSetEffect and StartFieldTapEffect take their case 20
	/// branches.
	/// </summary>
	public override int FieldId => 20;

	public override int FieldEffectId => 20;

	protected override void BattleFieldBuild()
	{
		BattleCoroutine.GetInstance().StartCoroutine(ObjectChecker(0.5f, _str3DFieldPath, delegate
		{
			this.Field = GameObject.Find(this._str3DFieldPath);
			this.Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;
			this.GimicAudioList = this.Field.GetComponent<AudioList>().GimicAudioList;
			this._fieldModel = this.Field.transform.Find("md_bf_plz2_root").gameObject;
			this._fieldParticles = this._fieldModel.transform.Find("Particles20").gameObject;
			// Uses the same keys as the base build so the inherited RunFieldGimic and
			// RunFieldShake find their particle systems.
			this._fieldParticleSystemDictionary.Add("gimic_1", this._fieldParticles.transform.Find("gimic_1").GetComponent<ParticleSystem>());
			this._fieldParticleSystemDictionary.Add("shake_1", this._fieldParticles.transform.Find("shake_1").GetComponent<ParticleSystem>());
			List<string> fieldKeys = new List<string>(this._fieldObjDictionary.Keys);
			List<GameObject> fieldObjects = new List<GameObject>();
			for (int i = 0; i < this._fieldObjDictionary.Count; i++)
			{
				fieldObjects.Add(this._fieldObjDictionary[fieldKeys[i]]);
			}
			GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(fieldObjects, delegate
			{
				this.SetShaderGlobalColorBG = this.Field.transform.Find("SetMaterialColorBGManager").GetComponent<SetShaderGlobalColorBG>();
				this.IsLoadDone = true;
			}, true, true);
		}));
	}
}
