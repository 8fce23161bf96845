/*
 * Builds and manages the chapter-select map's chapter icons and a single highlight effect.
 * SetupMapIcon must run first: it clones a template sprite under the icon root for each released
 * chapter, and the other methods index that list. StartMapIconEffect starts an effect matching the
 * clear status, keeps its GameObject and snaps it onto the chosen icon. Term and StopMapIconEffect
 * stop both effect types.
 */
using System.Collections.Generic;
using UnityEngine;

// 章選択マップのMapIcon制御
[System.Serializable]
public class AreaSelectMapIcon
{
	public const int MAPICONLIST_CAPACITY_DEFAULT = 8;										// MapIconListの初期Capacity
	
    [SerializeField] private GameObject MapIconRoot = null;									// MapIconRoot
	[SerializeField] private UISprite MapIconOriginal = null;								// MapIconのオリジナル
	/// <summary>
	/// Holds only released chapters, so its indices are positions among released chapters, not
	/// indices into the chapter data list.
	/// </summary>
	private List<UISprite> MapIconList;														// MapIcontのList
	private readonly string MAP_ICON_EFFECT_NAME_CIRCLE4 = "ef_circle4_add_nor_1";			// ef_circle4_add_nor_1
	private readonly string MAP_ICON_EFFECT_NAME_TWINKLE1 = "ef_twinkle1_add_nor_1";		// ef_twinkle1_add_nor_1
	private readonly Color32 MAP_ICON_EFFECT_COLOR_CLEARED = new Color32(0xFF, 0xC0, 0x40, 0xFF);					// MapIconEffectの色(クリア済み)
	private readonly Color32 MAP_ICON_EFFECT_COLOR_ALREADY_READ_CIRCLE4 = new Color32(0x4E, 0x5F, 0x7D, 0xFF);		// MapIconEffect(既読):ef_circle4_add_nor_1の色
	private readonly Color32 MAP_ICON_EFFECT_COLOR_ALREADY_READ_TWINKLE1 = new Color32(0xBE, 0xDA, 0xF2, 0xFF);		// MapIconEffect(既読):ef_twinkle1_add_nor_1の色
	/// <summary>
	/// Instance of the most recently started highlight effect, moved by UpdateMapIconEffectPos; it
	/// is null before the first start and after Term.
	/// </summary>
	private GameObject MapIconEffect;	// MapIconEffect
	
	// 初期化処理を行う.
	public void Init()
	{
	}
	
	// 終了処理を行う.
	public void Term()
	{
		MapIconEffect = null;
		GameMgr.GetIns().GetEffectMgr().Stop(EffectMgr.EffectType.CMN_MAP_MAPICON_CLEARED);
		GameMgr.GetIns().GetEffectMgr().Stop(EffectMgr.EffectType.CMN_MAP_MAPICON_NOTCLEARED);
	}

	// MapIconのセットアップ.
	public void SetupMapIcon(List<StoryChapterData> chapterDataList)
	{
		// 既存あるなら削除
		if(MapIconList != null)
		{
			// Destroying the old clones first lets SetupMapIcon be called again without stacking
			// icons.
			int mapIconCount = MapIconList.Count;
			for(int i = 0; i < mapIconCount; i++)
			{
				GameObject.Destroy(MapIconList[i].gameObject);
			}
		}

		// 新しく作成
		MapIconList = new List<UISprite>(MAPICONLIST_CAPACITY_DEFAULT);
		UISprite mapIcon = null;
		int chapterDataListCount = chapterDataList.Count;
		for(int i = 0; i < chapterDataListCount; i++)
		{
			// 解放済みなら作成
			if(chapterDataList[i].IsReleased)
			{
				mapIcon = GameObject.Instantiate(MapIconOriginal);
				if(null == mapIcon)
				{
					continue;
				}
				
				mapIcon.transform.parent = MapIconRoot.transform;
				mapIcon.transform.localPosition = new Vector3(chapterDataList[i].MapIconPos.x, chapterDataList[i].MapIconPos.y);
				mapIcon.transform.localScale = Vector3.one;
				// The name uses the chapter list index. With chapters released, not released,
				// released, the list holds two icons at indices 0 and 1, named mapicon_0 and
				// mapicon_2.
				mapIcon.name = "mapicon_" + i.ToString();
				// A released chapter still gets a list entry when its icon is hidden, which keeps
				// list positions aligned with release order.
				mapIcon.gameObject.SetActive(chapterDataList[i].IsDisplayMapIcon);
				MapIconList.Add(mapIcon);
			}
		}
		// The template is hidden after cloning, so only the clones show on the map.
		MapIconOriginal.gameObject.SetActive(false);
	}

	// MapIconのポジションを取得する
	public Vector3 GetMapIconPos(int chapterIndex, bool isLocal)
	{
		// A null list or an out-of-range index yields Vector3.zero instead of throwing.
		if(MapIconList == null)
		{
			return Vector3.zero;
		}
		if(chapterIndex < 0 || chapterIndex >= MapIconList.Count)
		{
			return Vector3.zero;
		}
		return isLocal ? MapIconList[chapterIndex].transform.localPosition : MapIconList[chapterIndex].transform.position;
	}

	// MapIconのアクティブフラグを設定する.
	public void SetActiveMapIcon(int chapterIndex, bool isActive)
	{
		if(chapterIndex < 0 || chapterIndex >= MapIconList.Count)
		{
			return;
		}
		MapIconList[chapterIndex].gameObject.SetActive(isActive);
	}

	// MapIconエフェクトを開始する.
	public void StartMapIconEffect(StoryChapterData.ChapterClearStatus clearState, int chapterIndex)
	{
		Effect mapIconEffect = null;
		if(clearState == StoryChapterData.ChapterClearStatus.Cleared)
		{
			// クリア済みエフェクト(黄色)
			mapIconEffect = GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_MAP_MAPICON_CLEARED);
			mapIconEffect.ChangeParticleColor(MAP_ICON_EFFECT_COLOR_CLEARED);
		}
		else if(clearState == StoryChapterData.ChapterClearStatus.AlreadyRead)
		{
			// 既にクリア済みエフェクト(青色くすんでる)
			mapIconEffect = GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_MAP_MAPICON_CLEARED);
			// The already-read look reuses the cleared effect type and recolours its two named
			// child systems separately.
			MotionUtils.ChangeParticleSystemColor(mapIconEffect.transform.Find(MAP_ICON_EFFECT_NAME_CIRCLE4).gameObject, MAP_ICON_EFFECT_COLOR_ALREADY_READ_CIRCLE4, null);
			MotionUtils.ChangeParticleSystemColor(mapIconEffect.transform.Find(MAP_ICON_EFFECT_NAME_TWINKLE1).gameObject, MAP_ICON_EFFECT_COLOR_ALREADY_READ_TWINKLE1, null);
		}
		else
		{
			// 未クリアエフェクト(青色)
			mapIconEffect = GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_MAP_MAPICON_NOTCLEARED);
		}

		// Only the latest started effect's object is kept, so position updates move that one.
		MapIconEffect = mapIconEffect.GetGameObjIns();
		UpdateMapIconEffectPos(chapterIndex);
	}

	// MapIconエフェクトを停止する.
	public void StopMapIconEffect()
	{
		GameMgr.GetIns().GetEffectMgr().Stop(EffectMgr.EffectType.CMN_MAP_MAPICON_CLEARED);
		GameMgr.GetIns().GetEffectMgr().Stop(EffectMgr.EffectType.CMN_MAP_MAPICON_NOTCLEARED);
	}

	// MapIconエフェクトのポジションを更新する.
	public void UpdateMapIconEffectPos(int chapterIndex)
	{
		if(MapIconList == null)
		{
			return;
		}

		if(chapterIndex < 0 || chapterIndex >= MapIconList.Count)
		{
			return;
		}

		if(null == MapIconEffect)
		{
			return;
		}

		// The world position is copied so that the effect lines up with the icon regardless of
		// either object's parent.
		Vector3 worldPos = MapIconList[chapterIndex].transform.position;
		MapIconEffect.transform.position = worldPos;
	}

	// MapIconのGameObjectを取得する.
	public GameObject GetMapIconObject(int chapterIndex)
	{
		// Callers must pass an index within the released-icon list, after SetupMapIcon has run.
		return MapIconList[chapterIndex].gameObject;
	}
}
