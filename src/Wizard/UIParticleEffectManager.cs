/*
 * Acts as a scene-wide entry point, set in Awake, that builds a UIParticleEffectGroup from a
 * prefab for each effect request. Groups are placed 4000 units apart along x and tracked in a
 * list. Remove destroys one tracked group, and OnChangeScene destroys them all and restarts the
 * placement count.
 */
using UnityEngine;
using System.Collections.Generic;
using Wizard;

namespace Wizard
{
	/// <summary>
	/// UI用の3Dパーティクルエフェクトを描画するときに使用するクラス
	/// </summary>
	public class UIParticleEffectManager : MonoBehaviour
	{
		[SerializeField]
		private GameObject _groupPrefab;

		private static readonly Vector3 START_POSITION = new Vector3(4000f, 0f, 0f);
		private static readonly Vector3 OFFSET_POSITION = new Vector3(4000f, 0f, 0f);

		/// <summary>
		/// Assigned in Awake, so the last manager to awaken is the one returned.
		/// </summary>
		public static UIParticleEffectManager Instance { private set; get; }

		private List<UIParticleEffectGroup> _groupList = new List<UIParticleEffectGroup>();
		/// <summary>
		/// Counts groups created since the last scene change. Remove does not lower it, so
		/// positions freed by removal are not reused.
		/// </summary>
		private int _groupCount = 0;

		void Awake()
		{
			Instance = this;
		}

		/// <summary>
		/// エフェクトを描画開始
		/// </summary>
		/// <param name="param"></param>
		public UIParticleEffectGroup StartEffect(Effect2dCreateParam param, UITexture uiTexture, bool isEnableUpdateReposition)
		{
			UIParticleEffectGroup target = CreateNewGroup(uiTexture);
			target.StartEffect(param, isEnableUpdateReposition);
			return target;
		}

		/// <summary>
		/// エフェクトを追加
		/// </summary>
		/// <param name="effect"></param>
		public UIParticleEffectGroup AddEffect(GameObject effect, UITexture uiTexture)
		{
			UIParticleEffectGroup target = CreateNewGroup(uiTexture);
			target.SetEffect(effect);
			return target;
		}

        public void Remove(UIParticleEffectGroup group)
        {
            // Acts only on groups still in the list, so removing the same group twice does
            // nothing.
            if (_groupList.Remove(group))
            {
                group.OnBeforeDestroy();
                GameObject.Destroy(group.gameObject);
            }
        }

		/// <summary>
		/// グループとなるGameObjectを生成
		/// </summary>
		/// <param name="uiTexture"></param>
		public UIParticleEffectGroup CreateNewGroup(UITexture uiTexture)
		{
			GameObject obj = NGUITools.AddChild(this.gameObject, _groupPrefab);
			UIParticleEffectGroup group = obj.GetComponent<UIParticleEffectGroup>();
			
			//初期化
			group.Initialize(uiTexture);

            // The first group sits at x=4000, the second at 8000, and group n at 4000 × (n+1).
            obj.transform.localPosition = START_POSITION + OFFSET_POSITION * (float)_groupCount;
			_groupCount++;
			
			//管理リストに収納
			_groupList.Add(group);
	
			return group;
		}
		
		/// <summary>
		/// シーン切替が行われたときに呼び出されるメソッド
		/// すべてのグループを削除する
		/// </summary>
		public void OnChangeScene()
		{
			// Groups are destroyed here without OnBeforeDestroy, and the count resets so new
			// groups start at x=4000 again.
			foreach (UIParticleEffectGroup group in _groupList)
				GameObject.Destroy(group.gameObject);

			_groupList.Clear();
			_groupCount = 0;
		}
	}
}
