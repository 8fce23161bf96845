/*
 * Builds and animates battle field 62 on top of BackGroundBase. BattleFieldBuild looks up the
 * scene model and fills the base's shared particle dictionary. The opening, tap, gimmick and shake
 * hooks then play entries from that dictionary. The build must complete first, because the
 * coroutines index keys it adds and IsLoadDone is set only at its very end. Sound effect names are
 * composed from _str3DFieldNo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
// using com.pellarel.Wizard;  (no such namespace; nothing here used it)

namespace Wizard
{
	public class Field62 : BackGroundBase
	{
		// ---------  定義
		// ---------  変数
		// ---------  構成
		// コンストラクタ

		// 継承ロード
		public Field62 (string bgmId = "NONE") : base (bgmId:bgmId)
		{
		}

		// フィールドID
		public override int FieldId
		{
			get { return 62; }
		}

		/// <summary>
		/// バトルで使用するフィールドビルド
		/// データ化する際はこの関数の内容を書き換えればOK
		/// </summary>
		protected override void BattleFieldBuild()
		{
			// The work runs in the callback handed to ObjectChecker, together with 0.5f and the
			// same path, not synchronously inside this call.
			BattleCoroutine.GetInstance().StartCoroutine(
				BackGroundBase.ObjectChecker(0.5f, _str3DFieldPath,
					(() => {
						this.Field = GameObject.Find(_str3DFieldPath);
						this.Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;
						GimicAudioList = Field.GetComponent<AudioList>().GimicAudioList;

						// MOC (3D)
						this._fieldModel = this.Field.transform.Find("md_bf_0062_root").gameObject;

						// エフェクト
						this._fieldParticles = this._fieldModel.transform.Find("Particles" + this.FieldId).gameObject;
						// Dictionary.Add throws on a duplicate key, so this callback may run only
						// once per instance. These three keys are the ones the coroutines later
						// play.
						this._fieldParticleSystemDictionary.Add("opening", this._fieldParticles.transform.Find("opening").GetComponent<ParticleSystem>());
						this._fieldParticleSystemDictionary.Add("shake", this._fieldParticles.transform.Find("shake").GetComponent<ParticleSystem>());
						this._fieldParticleSystemDictionary.Add("gimic_1", this._fieldParticles.transform.Find("gimic_1").GetComponent<ParticleSystem>());

						// オブジェクトリストを作ってUIパーティクルにshader設定
						List<string> keys = new List<string>(this._fieldObjDictionary.Keys);
						// This class adds nothing to _fieldObjDictionary, so the list holds only
						// entries placed there elsewhere, in the dictionary's enumeration order.
						List<GameObject> objs = new List<GameObject>();
						for (int i=0; i<this._fieldObjDictionary.Count; i++)
						{
							objs.Add (this._fieldObjDictionary[keys[i]]);
						}
						GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(objs, (() => {
							// IsLoadDone turns true only after shader setup reports back and
							// SetShaderGlobalColorBG has been assigned.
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
			GameMgr.GetIns().GetEffectMgr().Start((EffectMgr.EffectType.CMN_FIELD_SET_62), pos, null);
		}

		/// <summary>
		/// タップエフェクト再生
		/// </summary>
		public override void StartFieldTapEffect(int areaId, Vector3 pos)
		{
			base.StartFieldTapEffect(areaId, pos);

			// Area 1 adds the field-62 tap effect to the base one; other areas get only the base
			// behaviour.
			switch (areaId)
			{
			case 1:
				GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_62_1, pos, null);
				break;
			}
		}

		/// <summary>
		/// フィールド登場時の演出
		/// </summary>
		/// <returns>RunFieldOpening</returns>
		protected override IEnumerator RunFieldOpening () {
			GameMgr.GetIns().GetSoundMgr().PlaySeByStr("se_field_"+_str3DFieldNo+"_appear_1", "se_field_" + _str3DFieldNo, 0f, 0);

			_fieldParticleSystemDictionary["opening"].Play();

			// 敵が出現した後にカメラ移動するためここで初期位置移動
			_battleCamera.Camera.transform.localPosition = new Vector3(0f, -3032f, -194f);
			_battleCamera.Camera.transform.localRotation = Quaternion.Euler(new Vector3 (-58f, 0f, 0f));

			// カメラ移動
			iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("position", new Vector3(0f, -790f, -633f), "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad));
			iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", new Vector3 (-90f, 0f, 0f), "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad));
			// Matching the 2 s tween time means the next tweens start from the reached
			// intermediate pose.
			yield return new WaitForSeconds (2f);

			// カメラ移動
			iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("position", _battleCamera.BattleCameraPos, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
			iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", _battleCamera.BattleCameraRot, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
			// The zero wait returns while the 2 s move to BattleCameraPos and BattleCameraRot is
			// still running.
			yield return new WaitForSeconds (0f);
		}

		protected override IEnumerator RunFieldGimic(GameObject obj)
		{
			switch (obj.tag)
			{
			case "FieldGimic1":
				// The counter works as a busy flag. At 0 the gimmick fires and sets it to 1, and
				// further hits on this tag are ignored until it is reset 2 s later. A tag missing
				// from the dictionary throws KeyNotFoundException.
				if (this._gimicCntDictionary[obj.tag] == 0)
				{
					this._gimicCntDictionary[obj.tag]++;

					// SE
					GameMgr.GetIns().GetSoundMgr().PlaySeByStr("se_field_"+_str3DFieldNo+"_gim_1", "se_field_" + _str3DFieldNo, 0f, 0);			
					
					// パーティクル
					this._fieldParticleSystemDictionary["gimic_1"].Play();
					yield return new WaitForSeconds (2f);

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
