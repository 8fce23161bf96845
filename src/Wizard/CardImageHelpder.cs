// using Bus.Helper.Image;  (no such namespace; nothing here used it)
using Cute;
using static Cute.Toolbox;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	using static Cute.Toolbox;
	/// <summary>
	/// Loads card objects through UIManager, waits for its completion callback, then loads extra
	/// textures for the special ids listed below. Each loaded card is cloned, and the clone is
	/// shown and set up with its id, scale, depth and the caller's customization, while the
	/// original is hidden under this object. Asset paths collected along the way are released in
	/// OnDestroy, so this helper owns them once loading has run.
	/// </summary>
	public class CardImageHelpder : MonoBehaviour
	{
		private static readonly List<int> BOSS_RUSH_SPECIAL_CARD_ID = new List<int>()
		{
			117231010,
			117231011,
			117241010,
			117241011,
			117341010,
			117341011,
		};

		/// <summary>
		/// Set only when LoadCoroutine resumes after loading, and each entry's CardObj is then
		/// replaced by its clone, so calling GetCardObjData before that indexes a null list.
		/// </summary>
		private List<UIBase_CardManager.CardObjData> _cardObjDataList;
		private List<string> _loadList = new List<string>();

		public UIBase_CardManager.CardObjData GetCardObjData(int index)
		{
			return _cardObjDataList[index];
		}

		public void Load(List<int> cardIdList, float cardScale, int depth, Action<CardListTemplate> templateCustomize, Action onFinish)
		{
			StartCoroutine(LoadCoroutine(cardIdList, cardScale, depth, templateCustomize, onFinish));
		}

		private void OnDestroy()
		{
			ResourcesManager.RemoveAssetGroup(_loadList);
			_loadList.Clear();
		}

		public static string GetBossRushTexturePath(int id, bool isFetch)
		{
			// The path is built from BaseCardId, so special ids that share a base card resolve to
			// the same texture path.
			CardParameter param = CardMaster.GetInstance().GetCardParameterFromId(id);

			return ResourcesManager.GetAssetTypePath(
					param.BaseCardId.ToString(),
					ResourcesManager.AssetLoadPathType.BossRushSpecialCard,
					isFetch);
		}

		//特殊なテクスチャを持つカードか
		public static bool IsSpecialCardId(int id)
		{
			return BOSS_RUSH_SPECIAL_CARD_ID.Contains(id);
		}

		private IEnumerator LoadCoroutine(List<int> cardIdList, float cardScale, int depth, Action<CardListTemplate> templateCustomize, Action onFinish)
		{
			var isLoaded = false;
			List<UIBase_CardManager.CardObjData> originalCardObjectList = null;
			UIManager.GetInstance().CardLoadSelect(
				null,
				cardIdList,
				gameObject.layer,
				true,
				() =>
				{
					isLoaded = true;
					originalCardObjectList = UIManager.GetInstance().getCardList2DObjs();
					foreach(var card in originalCardObjectList)
					{
						card.CardObj.SetActive(false);
					}
				}
				);
			// Polls once per frame until the CardLoadSelect callback sets the flag.
			while(!isLoaded)
			{
				yield return null;
			}

			var specialCardLoadList = new List<string>();
			foreach (var id in cardIdList)
			{
				if (IsSpecialCardId(id))
				{
					specialCardLoadList.Add(GetBossRushTexturePath(id, false));
				}
			}

			if (specialCardLoadList.Count > 0)
			{
				yield return StartCoroutine(ResourcesManager.LoadAssetGroupAsync(specialCardLoadList, () => { }));
				_loadList.AddRange(specialCardLoadList);
			}

			_cardObjDataList = new List<UIBase_CardManager.CardObjData>(originalCardObjectList);
			originalCardObjectList.Clear();

			// The shared path list is copied into _loadList and then cleared, which hands the
			// release of those assets to this helper.
			var loadList = ResourcesManager.CardListAssetPathList;
			_loadList.AddRange(new List<string>(loadList));
			loadList.Clear();

			int i = 0;
			List<GameObject> cloneCardList = new List<GameObject>();
			foreach(var data in _cardObjDataList)
			{
				// Cards and ids are paired by position, so the loaded list must match cardIdList
				// in order and length.
				int id = cardIdList[i];
				GameObject clone = data.CardObj;
				var template = clone.GetComponent<CardListTemplate>();

				GameObject original = clone;
				if (IsSpecialCardId(id))
				{
					// The texture is attached to the original before Instantiate, so the clone
					// carries it.
					template.AttachCardTexture(ResourcesManager.LoadObject(GetBossRushTexturePath(id, true)) as Texture);
				}
				clone = GameObject.Instantiate(data.CardObj);
				template = clone.GetComponent<CardListTemplate>();
				_cardObjDataList[i].CardObj = clone;
				cloneCardList.Add(clone);
				clone.SetActive(true);
				template.SetId(id);
				template.SetScale(cardScale);
				template.AddDepth(depth);
				templateCustomize.Call(template);

				original.transform.parent = transform;
				original.SetActive(false);
				i++;
			}

			// Clones are hidden for one frame, then shown again before onFinish runs.
			foreach(var cloneCard in cloneCardList)
			{
				cloneCard.SetActive(false);
			}
			yield return null;
			foreach (var cloneCard in cloneCardList)
			{
				cloneCard.SetActive(true);
			}
			onFinish();
		}
	}
}
