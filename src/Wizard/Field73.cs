/*
 * Builds and animates battle field 73 on BackGroundBase. The load callback stores "gimic_1" and
 * "shake_1" particle systems from Particles73 and sets IsLoadDone after shader setup; the hooks
 * then play them. Its enemy-appear and tap effects are the types named with 10, not 73, and tap
 * areas 1 and 2 each map to one of them. The opening sweeps the camera in two 2 s stages, and
 * gimmick hits are throttled by a per-tag counter for 6 s.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
// using com.pellarel.Wizard;  (no such namespace; nothing here used it)

namespace Wizard
{
	public class Field73 : BackGroundBase
	{
		// ---------  定義
		// ---------  変数
		// ---------  構成
		// コンストラクタ

		// 継承ロード
		public Field73 (string bgmId = "NONE") : base (bgmId:bgmId)
		{
		}

		// フィールドID
		public override int FieldId
		{
			get { return 73; }
		}

		/// <summary>
		/// バトルで使用するフィールドビルド
		/// データ化する際はこの関数の内容を書き換えればOK
		/// </summary>
		protected override void BattleFieldBuild()
		{
			// Everything runs in the callback given to ObjectChecker along with 0.5f and the field
			// path, not during this call.
			BattleCoroutine.GetInstance().StartCoroutine(
				BackGroundBase.ObjectChecker(0.5f, _str3DFieldPath,
					(() => {
						this.Field = GameObject.Find(_str3DFieldPath);
						this.Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;

						// MOC (3D)
						this._fieldModel = this.Field.transform.Find("md_bf_0073_root").gameObject;

						// エフェクト
						this._fieldParticles = this._fieldModel.transform.Find("Particles" + this.FieldId).gameObject;
						this._fieldParticleSystemDictionary.Add("gimic_1", this._fieldParticles.transform.Find("gimic_1").GetComponent<ParticleSystem>());
						// The shake key here is "shake_1", not "shake". RunFieldShake must index
						// the same string or it throws KeyNotFoundException.
						this._fieldParticleSystemDictionary.Add("shake_1", this._fieldParticles.transform.Find("shake_1").GetComponent<ParticleSystem>());

						// オブジェクトリストを作ってUIパーティクルにshader設定
						List<string> keys = new List<string>(this._fieldObjDictionary.Keys);
						List<GameObject> objs = new List<GameObject>();
						// Builds the object list from _fieldObjDictionary, to which this class
						// adds no entries.
						for (int i=0; i<this._fieldObjDictionary.Count; i++)
						{
							objs.Add (this._fieldObjDictionary[keys[i]]);
						}
						GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(objs, (() => {
							this.SetShaderGlobalColorBG = this.Field.transform.Find("SetMaterialColorBGManager").GetComponent<SetShaderGlobalColorBG>();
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
			// Because this is the CMN_FIELD_SET_10 type, changing that type also changes this
			// field's enemy-appear effect.
			GameMgr.GetIns().GetEffectMgr().Start((EffectMgr.EffectType.CMN_FIELD_SET_10), pos, null);
		}

		/// <summary>
		/// タップエフェクト再生
		/// </summary>
		public override void StartFieldTapEffect(int areaId, Vector3 pos)
		{
			base.StartFieldTapEffect(areaId, pos);

			// Areas 1 and 2 each add their own effect; other ids get only the base call.
			switch (areaId)
			{
			case 1:
				GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_10_1, pos, null);
				break;
			case 2:
				GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_10_2, pos, null);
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
			_battleCamera.Camera.transform.localPosition = new Vector3(-510f, 140f, -55f);
			_battleCamera.Camera.transform.localRotation = Quaternion.Euler(new Vector3 (-11f, -113f, 95f));

			// カメラ移動
			iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("position", new Vector3(15f, -95f, -150f), "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad));
			iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", new Vector3 (-21f, -87f, 90f), "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad));
			// Holds until the first 2 s tweens finish.
			yield return new WaitForSeconds (2f);

			// カメラ移動
			iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("position", _battleCamera.BattleCameraPos, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
			iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", _battleCamera.BattleCameraRot, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
			// Returns right away, leaving the 2 s easeInOutExpo move to the battle pose running.
			yield return new WaitForSeconds (0f);
		}

		protected override IEnumerator RunFieldGimic(GameObject obj)
		{
			switch (obj.tag)
			{
			case "FieldGimic1":
				// Busy flag: at 0 the SE and particle fire and the counter becomes 1. Further hits
				// on this tag are then skipped for 6 s, until the counter is set back to 0.
				if (this._gimicCntDictionary[obj.tag] == 0)
				{
					// SE
					GameMgr.GetIns().GetSoundMgr().PlaySeByStr("se_field_"+_str3DFieldNo+"_gim_1", "se_field_" + _str3DFieldNo, 0f, 0);			
					
					this._gimicCntDictionary[obj.tag]++;
					// パーティクル
					this._fieldParticleSystemDictionary["gimic_1"].Play();
					yield return new WaitForSeconds (6f);

					this._gimicCntDictionary[obj.tag] = 0;
				}
				break;
			}
			yield return new WaitForSeconds (0f);
		}

		protected override IEnumerator RunFieldShake () {
			this._fieldParticleSystemDictionary["shake_1"].Play();
			yield return new WaitForSeconds (0f);
		}
	}
}
