/// <summary>
/// AreaSelect背景エフェクト制御クラス
/// </summary>
public class AreaSelectEffectControlBackGroundId9 : AreaSelectEffectControlBase
{
	/// <summary>
	/// Key of the effect last started here. A matching key skips the restart, so the running effect
	/// keeps playing across chapters that use the same other-section background.
	/// </summary>
	private int _particleIndex = -1;

	public override void OnChangeSelectChapter(AreaSelectBG areaSelectBG, StorySectionData sectionData, int? sectionClassId, StoryChapterData chapterData, bool isFirstClear = false)
	{
		base.OnChangeSelectChapter(areaSelectBG, sectionData, sectionClassId, chapterData, isFirstClear);

		//章から背景テクスチャを取得
		var chapterId = chapterData.ChapterId;
		var chapterNumber = int.Parse(chapterId);

		//エクストラテクスチャを適用
		areaSelectBG.SetExtraTexture(chapterNumber);

		// Applies the texture for every section, with no extra-background check, and forwards
		// isFirstClear to the extra effect.
		areaSelectBG.SetExtraEffect(chapterNumber, isFirstClear);

		ChapterExtraData chapterExtraData = areaSelectBG.ChapterExtraData;

		//章ごとに指定のエフェクトインデックスかどうか
		if (chapterExtraData != null && chapterExtraData.IsUseOtherSectionBG())
		{
			if (_particleIndex == chapterExtraData.BGSectionId)
			{
				return;
			}

			StartPaticle(chapterExtraData.BGSectionId);

			_particleIndex = chapterExtraData.BGSectionId;
		}
		else
		{
			StartPaticle(BASE_EFFECT_INDEX);

			_particleIndex = BASE_EFFECT_INDEX;
		}
	}

	private void AllStopPaticle()
	{
		foreach (var item in _backGroundEffects)
		{
			item.Value.gameObject.SetActive(true);

			item.Value.Stop(true);

			item.Value.Clear(true);
		}
	}

	//index番目のindexを動かす
	private void StartPaticle(int index)
	{
		AllStopPaticle();

		// Every effect is stopped and cleared first, so only the chosen key plays; that key must
		// exist in the dictionary.
		_backGroundEffects[index].Play(true);
	}
}
