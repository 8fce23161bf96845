/*
 * Shows a tree object from chapter 3 on and plays one background particle effect per chapter. That
 * effect is either the section id named by the chapter's extra data or the base entry, and the
 * class remembers which one is running.
 */
using UnityEngine;

/// <summary>
/// AreaSelect背景エフェクト制御クラス
/// </summary>
public class AreaSelectEffectControlBackGroundId2 : AreaSelectEffectControlBase
{
	[SerializeField]
	private GameObject _treeEffect = null;

	//ツリーが生えてくる章
	private const int TURN_ON_EFFECT_AFTER_CHAPTER = 3;

	/// <summary>
	/// Holds the key last passed to StartEffect. A repeat of the same other-section key returns
	/// early, so the running effect is not restarted.
	/// </summary>
	private int _effectIndex = -1;

	/// <summary>
	/// 章が切り替わったときに呼び出される
	/// </summary>
	public override void OnChangeSelectChapter(AreaSelectBG areaSelectBG, StorySectionData sectionData, int? sectionClassId, StoryChapterData chapterData, bool isFirstClear)
	{
		base.OnChangeSelectChapter(areaSelectBG, sectionData, sectionClassId, chapterData, isFirstClear);

		if (!sectionData.IsExistExtraBackGround())
		{
			if (_treeEffect != null)
			{
				_treeEffect.SetActive(false);
			}

			return;
		}

		//エクストラテクスチャを適用
		var chapterId = chapterData.ChapterId;
		var chapterNumber = int.Parse(chapterId);

		areaSelectBG.SetExtraTexture(chapterNumber);

		areaSelectBG.SetExtraEffect(chapterNumber, false);

		if (_treeEffect != null)
		{
			// Chapter 2 leaves the tree off; chapter 3 and later turn it on.
			bool acitive = int.Parse(chapterData.ChapterId) >= TURN_ON_EFFECT_AFTER_CHAPTER;

			_treeEffect.SetActive(acitive);
		}

		ChapterExtraData chapterExtraData = areaSelectBG.ChapterExtraData;

		//章ごとに指定のエフェクトインデックスかどうか
		if (chapterExtraData != null && chapterExtraData.IsUseOtherSectionBG())
		{
			if (_effectIndex == chapterExtraData.BGSectionId)
			{
				return;
			}

			StartEffect(chapterExtraData.BGSectionId);

			_effectIndex = chapterExtraData.BGSectionId;
		}
		else
		{
			StartEffect(BASE_EFFECT_INDEX);

			_effectIndex = BASE_EFFECT_INDEX;
		}
	}

	private void StopAllEffects()
	{
		foreach (var item in _backGroundEffects)
		{
			// Each effect object is activated before Stop and Clear, which with true also act on
			// child systems.
			item.Value.gameObject.SetActive(true);

			item.Value.Stop(true);

			item.Value.Clear(true);
		}
	}

	//index番目のindexを動かす
	private void StartEffect(int index)
	{
		StopAllEffects();

		// index must be a key of _backGroundEffects, otherwise the dictionary indexer throws
		// KeyNotFoundException.
		_backGroundEffects[index].Play(true);
	}
}
