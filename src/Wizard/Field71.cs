/*
 * Builds and animates battle field 71 on BackGroundBase. The load callback finds the scene model,
 * registers two particle paths through AddParticleToFieldObjDictionary and two ParticleSystems by
 * key, then runs shader setup before flagging the load done. The opening coroutine moves the
 * battle camera through an intermediate pose to the battle pose, and gimmick hits are throttled
 * through a per-tag counter for 5 s. No opening particle is stored or played for this field.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
// using com.pellarel.Wizard;  (no such namespace; nothing here used it)

namespace Wizard
{
	public class Field71 : BackGroundBase
	{
		// ---------  定義
		// ---------  変数
		// ---------  構成
		// コンストラクタ

		// 継承ロード
		public Field71 (string bgmId = "NONE") : base (bgmId:bgmId)
		{
		}

		// フィールドID
		public override int FieldId
		{
			get { return 71; }
		}

		/// <summary>
		/// バトルで使用するフィールドビルド
		/// データ化する際はこの関数の内容を書き換えればOK
		/// </summary>
		protected override void BattleFieldBuild()
		{
			BattleCoroutine.GetInstance().StartCoroutine(
				BackGroundBase.ObjectChecker(0.5f, _str3DFieldPath,
					(() => {
						// GameObject.Find yields null when no active object matches the path, and
						// the parent assignment below would then throw.
						this.Field = GameObject.Find(_str3DFieldPath);
						this.Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;

						// MOC (3D)
						this._fieldModel = this.Field.transform.Find("md_bf_0071_root").gameObject;

						// エフェクト
						this._fieldParticles = this._fieldModel.transform.Find("Particles" + this.FieldId).gameObject;
						this.AddParticleToFieldObjDictionary("gimic_1/Null_Adjust/ef_circle4_mlt_inv_1");
						this.AddParticleToFieldObjDictionary("shake/Null_Adjust/ef_bird2_mlt_inv_1");

						// The keys "gimic_1" and "shake" must match the ones RunFieldGimic and
						// RunFieldShake index. Add throws if the callback runs twice on one
						// instance.
						this._fieldParticleSystemDictionary.Add("gimic_1", this._fieldParticles.transform.Find("gimic_1").GetComponent<ParticleSystem>());
						this._fieldParticleSystemDictionary.Add("shake", this._fieldParticles.transform.Find("shake").GetComponent<ParticleSystem>());

						// オブジェクトリストを作ってUIパーティクルにshader設定
						List<string> keys = new List<string>(this._fieldObjDictionary.Keys);
						List<GameObject> objs = new List<GameObject>();
						// Keys were copied to a list first so the loop can read the dictionary by
						// index, in its enumeration order.
						for (int i=0; i<this._fieldObjDictionary.Count; i++)
						{
							objs.Add (this._fieldObjDictionary[keys[i]]);
						}
						GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(objs, (() => {
							this.SetShaderGlobalColorBG = this.Field.transform.Find("SetMaterialColorBGManager").GetComponent<SetShaderGlobalColorBG>();
							// The load flag is raised only from the shader setup callback, as its
							// final step.
							this.IsLoadDone = true;
						}), true, true);
					})
				));
		}
		
		/// <summary>
		/// 敵出現エフェクト生成
		/// </summary>
		/// <param name="pos">座標</param>
		public override void StartFieldSetEffect(Vector3 pos)
		{
			GameMgr.GetIns().GetEffectMgr().Start((EffectMgr.EffectType.CMN_FIELD_SET_71), pos, null);
		}

		/// <summary>
		/// タップエフェクト再生
		/// </summary>
		public override void StartFieldTapEffect(int areaId, Vector3 pos)
		{
			base.StartFieldTapEffect(areaId, pos);

			// Only area 1 has a field-specific tap effect, added after the base one.
			switch (areaId)
			{
			case 1:
				GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_71_1, pos, null);
				break;
			}
		}

		/// <summary>
		/// フィールド登場時の演出
		/// </summary>
		/// <returns>RunFieldOpening</returns>
		protected override IEnumerator RunFieldOpening () {
			GameMgr.GetIns().GetSoundMgr().PlaySeByStr("se_field_"+_str3DFieldNo+"_appear_1", "se_field_" + _str3DFieldNo, 0f, 0);

			// 敵が出現した後にカメラ移動するためここで初期位置移動
			_battleCamera.Camera.transform.localPosition = new Vector3(2127f, -563f, -362f);
			// The start pose is set outright so the first tweens, which work in local space via
			// "islocal", begin here. That first pair runs 2 s with easeInOutQuad.
			_battleCamera.Camera.transform.localRotation = Quaternion.Euler(new Vector3 (-16f, -47f, 80f));

			// カメラ移動
			iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("position", new Vector3(-308f, 102f, -142f), "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad));
			iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", new Vector3 (-20f, -88f, 89.3f), "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad));
			// Waits out the first 2 s tweens before starting the move to the battle pose.
			yield return new WaitForSeconds (2f);

			// カメラ移動
			iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("position", _battleCamera.BattleCameraPos, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
			iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", _battleCamera.BattleCameraRot, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
			// Returns with the final 2 s easeInOutExpo tween still in progress.
			yield return new WaitForSeconds (0f);
		}

		protected override IEnumerator RunFieldGimic(GameObject obj)
		{
			switch (obj.tag)
			{
			case "FieldGimic1":
				// A counter of 0 means idle: the SE plays, the counter goes to 1 and the particle
				// starts. Repeat hits on this tag then do nothing for the 5 s until the reset, and
				// an unknown tag key throws.
				if (this._gimicCntDictionary[obj.tag] == 0)
				{
					// SE
					GameMgr.GetIns().GetSoundMgr().PlaySeByStr("se_field_"+_str3DFieldNo+"_gim_1", "se_field_" + _str3DFieldNo, 0f, 0);			
					
					this._gimicCntDictionary[obj.tag]++;
					// パーティクル
					this._fieldParticleSystemDictionary["gimic_1"].Play();
					yield return new WaitForSeconds (5f);

					this._gimicCntDictionary[obj.tag] = 0;
				}
				break;
			}
			yield return new WaitForSeconds (0f);
		}

		protected override IEnumerator RunFieldShake () {
			this._fieldParticleSystemDictionary["shake"].Play();
			yield return new WaitForSeconds (0f);
		}
	}
}
