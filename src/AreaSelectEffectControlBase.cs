/*
 * Shared base for the per-background effect controllers, holding their keyed particle effects and
 * a setup-complete flag. Its chapter and effect hooks do nothing until a subclass overrides them.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// AreaSelect背景エフェクト制御クラス
/// </summary>
public class AreaSelectEffectControlBase : MonoBehaviour
{
	/// <summary>
	/// Subclasses look effects up by a chapter's BGSectionId, or by BASE_EFFECT_INDEX for the
	/// default entry.
	/// </summary>
	[System.NonSerialized]
	public Dictionary<int, ParticleSystem> _backGroundEffects = new Dictionary<int, ParticleSystem>();

	[System.NonSerialized]
	public readonly int BASE_EFFECT_INDEX = -1;

	protected bool IsSetupEnd
	{
		get;
		private set;
	}

	/// <summary>
	/// セクション毎のセットアップを完了させる
	/// </summary>
	public virtual void SetupEnd()
	{
		IsSetupEnd = true;
	}

	/// <summary>
	/// 章が切り替わったときに呼び出される
	/// </summary>
	public virtual void OnChangeSelectChapter(AreaSelectBG areaSelectBG, StorySectionData sectionData, int? sectionClassId, StoryChapterData chapterData, bool isFirstClear)
	{
	}

	/// <summary>
	/// 背景エフェクトの切り替え
	/// </summary>
	/// <param name="effect"></param>
	public virtual void SetActiveBGEffect(bool effect)
	{
	}
}
