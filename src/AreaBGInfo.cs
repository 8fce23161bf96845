/*
 * Builds per-chapter background settings for the area map: which chapters swap in extra textures,
 * borrow another section's background, or play a transition effect and sound. AreaBGInfo holds a
 * fixed table for sections 1, 2, 9 and 9003. GetExtraChapters filters that table by section,
 * appends the generated section 20 entries when section 20 is asked for, then drops entries tied
 * to a class other than the selected one. ChapterExtraData carries the settings. Its BGTexture,
 * ExtraEffect and FirstClearEffect members have no initial content here, so they are left for
 * callers to fill in.
 */
using System;
using System.Collections.Generic;
using Cute;
using UnityEngine;
using Object = UnityEngine.Object;

public class AreaBGInfo : MonoBehaviour
{
    /// <summary>
    /// Fixed chapter table for every section except 20. Entries only set the fields they need, so
    /// the rest keep the ChapterExtraData defaults: BGSectionId -1, ChapterMoveTime 1.5 and
    /// ClanType NONE. The NEMESIS entries for section 1 survive GetExtraChapters only when that
    /// class is selected.
    /// </summary>
    private readonly List<ChapterExtraData> _chapterExtraDatas = new List<ChapterExtraData>
    {
        new ChapterExtraData
        {
            // Entries for the same chapter are not merged, so a section can hold an effect-only
            // entry for one chapter and texture-swap entries for later chapters.
            SectionId = 2,
            ExtraTextureChapter = 10,
            BGExtraEffectPath = "scn_map_change_1",
            SeType = Se.TYPE.SE_MAP_TREE_EFFECT,
        },
        new ChapterExtraData
        {
            SectionId = 2,
            ExtraTextureChapter = 11,
            ExtraTextureIndex = { 1, 2 },
            BGSuffix = "b",
        },
        new ChapterExtraData
        {
            SectionId = 2,
            ExtraTextureChapter = 12,
            ExtraTextureIndex = { 1, 2 },
            BGSuffix = "b",
        },
        new ChapterExtraData
        {
            SectionId = 1,
            ExtraTextureChapter = 4,
            BGExtraEffectPath = "scn_map_change_1",
            SeType = Se.TYPE.SE_MAP_TREE_EFFECT,
            ClanType = CardBasePrm.ClanType.NEMESIS,
        },
        new ChapterExtraData
        {
            SectionId = 1,
            ExtraTextureChapter = 5,
            ExtraTextureIndex = { 1, 2 },
            BGSuffix = "b",
            ClanType = CardBasePrm.ClanType.NEMESIS,
        },
        new ChapterExtraData
        {
            SectionId = 1,
            ExtraTextureChapter = 6,
            ExtraTextureIndex = { 1, 2 },
            BGSuffix = "b",
            ClanType = CardBasePrm.ClanType.NEMESIS,
        },
        // 9-1
        new ChapterExtraData
        {
            SectionId = 9,
            ExtraTextureChapter = 1,
            BGSectionId = 4,
            BGExtraEffectPath = "scn_map_change_4",
            BGFirstClearEffectPath = "scn_map_change_2",
            FirstClearSeType = Se.TYPE.SE_MAP_SECTION9_CHAPTER1,
            SeType = Se.TYPE.SE_MAP_SECTION9_CHANGE_CHAPTER,
            ChapterMoveTime = 0f,
            FirstClearEffectDelayTime = 1.2f,
            FirstClearMoveOutDelayTime = 0.5f,
        },
        // 9-2
        new ChapterExtraData
        {
            SectionId = 9,
            ExtraTextureChapter = 2,
            BGSectionId = 7,
            BGExtraEffectPath = "scn_map_change_4",
            BGFirstClearEffectPath = "scn_map_change_3",
            FirstClearSeType = Se.TYPE.SE_MAP_SECTION9_CHAPTER2,
            SeType = Se.TYPE.SE_MAP_SECTION9_CHANGE_CHAPTER,
            FirstClearEffectDelayTime = 1.2f,
            FirstClearMoveDelayTime = 1f,
        },
        // 9-3
        new ChapterExtraData
        {
            SectionId = 9003,
            ExtraTextureIndex = { 1, 2 },
            BGSuffix = "c",
        }
    };

    /// <summary>
    /// Returns a new list on every call, built by FindAll, so callers can change it without
    /// touching the table. The ChapterExtraData objects inside it are shared, not copied. An
    /// unknown section id yields an empty list.
    /// </summary>
    public List<ChapterExtraData> GetExtraChapters(int sectionId, int? selectStoryClassId)
    {
        var chapterDatas =
            _chapterExtraDatas.FindAll(item =>
            {
                return item.SectionId == sectionId;
            });

        // Section 20 is not in the fixed table. Its entries are generated again on each call, so
        // they are fresh objects every time.
        if (sectionId == AreaBGInfoSection20.SECTION_ID)
        {
            chapterDatas.AddRange(AreaBGInfoSection20.GetChapterExtraDatas());
        }

        // Keeps entries with no class and entries whose class matches the selection. When
        // selectStoryClassId is null, the lifted int comparison is false, so only ClanType NONE
        // entries remain. For example, section 1 with NEMESIS selected keeps all three of its
        // entries, and with null it keeps none.
        chapterDatas = chapterDatas.FindAll(item =>
        {
            return (int)item.ClanType == selectStoryClassId ||
                item.ClanType == CardBasePrm.ClanType.NONE;
        });

        return chapterDatas;
    }
}

/// <summary>
/// Settings bag for one chapter's background change. Plain get/set properties with defaults chosen
/// so that an unset entry reports no change from IsChangeBG.
/// </summary>
public class ChapterExtraData
{
    #region Backing fields

    public int SectionId { get; set; }

    public int ExtraTextureChapter { get; set; }

    public string BGSuffix { get; set; } = string.Empty;

    public List<int> ExtraTextureIndex { get; set; } = new List<int>();

    /// <summary>
    /// -1 means the chapter uses its own section's background. Any other value names the section
    /// whose background is borrowed, and IsUseOtherSectionBG tests it.
    /// </summary>
    public int BGSectionId { get; set; } = -1;

    public Dictionary<int, Texture> BGTexture { get; set; } = new Dictionary<int, Texture>();

    public string BGExtraEffectPath { get; set; } = string.Empty;

    public bool AttachExtraEffectToBgRoot { get; set; }

    public GameObject ExtraEffect { get; set; }

    public Se.TYPE SeType { get; set; }

    /// <summary>
    /// Entries that leave this unset move over 1.5; chapter 9-1 sets it to 0.
    /// </summary>
    public float ChapterMoveTime { get; set; } = 1.5f;

    public string BGFirstClearEffectPath { get; set; } = string.Empty;

    public GameObject FirstClearEffect { get; set; }

    public Se.TYPE FirstClearSeType { get; set; }

    public float FirstClearEffectDelayTime { get; set; }

    public float FirstClearMoveDelayTime { get; set; }

    public float FirstClearMoveOutDelayTime { get; set; }

    public bool AddTreeEffect { get; set; }

    /// <summary>
    /// NONE marks an entry shown for every class; see the filter in GetExtraChapters.
    /// </summary>
    public CardBasePrm.ClanType ClanType { get; set; } = CardBasePrm.ClanType.NONE;

    #endregion // Backing fields

    public bool IsUseOtherSectionBG()
    {
        return BGSectionId != -1;
    }

    /// <summary>
    /// True when the chapter either borrows another section's background or lists extra texture
    /// indexes. An effect path alone, as in section 2 chapter 10, does not count.
    /// </summary>
    public bool IsChangeBG()
    {
        return IsUseOtherSectionBG() || (ExtraTextureIndex.Count > 0);
    }
}

/// <summary>
/// Generates section 20's chapter entries from chapter ranges. Each range is a start/end pair plus
/// the section whose background it borrows.
/// </summary>
public class AreaBGInfoSection20
{
    public const int SECTION_ID = 20;

    public const int WERUSA_START = 10;
    private const int WERUSA_END = 17;
    private const int WERUSA_BG_SECTION_ID = 12;
    private const int LEVIRU_START = 18;
    private const int LEVIRU_END = 25;
    private const int LEVIRU_BG_SECTION_ID = 10;

    private const int IZUNIA_CHANGE_TEXTURE_START = 3;
    private const int IZUNIA_END = 9;
    private const int IZUNIA_BG_SECTION_ID = 2;
    public const int NATERA_START = 26;
    private const int NATERA_END = 33;

    private const int NATERA_BG_SECTION_ID = 9;
    private const int LAST_BATTLE_START = 34;
    private const int LAST_BATTLE_END = 40;
    private const int LAST_BATTLE_BG_SECTION_ID = 20;


    /// <summary>
    /// Concatenates the groups in chapter order: 1-2, 3-9, 10-17, 18-25, 26-33 and 34-40, giving
    /// 2+7+8+8+8+7 = 40 entries with one per chapter.
    /// </summary>
    public static List<ChapterExtraData> GetChapterExtraDatas()
    {
        var chapterExtraDatas = new List<ChapterExtraData>();

        chapterExtraDatas.AddRange(Chapter1_2());

        chapterExtraDatas.AddRange(Chapter3_9());

        chapterExtraDatas.AddRange(
            OtherWorldChapters(
                start: WERUSA_START,
                end: WERUSA_END,
                section: WERUSA_BG_SECTION_ID,
                extraTextureIndex: new List<int>() { 1, 2, 6, 7 },
                addTreeEffect: true));

        chapterExtraDatas.AddRange(
            OtherWorldChapters(
                start: LEVIRU_START,
                end: LEVIRU_END,
                section: LEVIRU_BG_SECTION_ID,
                extraTextureIndex: new List<int>() { 1, 2 },
                addTreeEffect: true));


        chapterExtraDatas.AddRange(
            OtherWorldChapters(
                start: NATERA_START,
                end: NATERA_END,
                section: NATERA_BG_SECTION_ID,
                extraTextureIndex: new List<int>() { 2, 3, 4, 7, 8, 9 },
                addTreeEffect: true));


        chapterExtraDatas.AddRange(
            OtherWorldChapters(
                start: LAST_BATTLE_START,
                end: LAST_BATTLE_END,
                section: LAST_BATTLE_BG_SECTION_ID,
                extraTextureIndex: null,
                addTreeEffect: false));

        return chapterExtraDatas;
    }
    /// <summary>
    /// Makes one entry per chapter in the inclusive range, all borrowing the background of section.
    /// addTreeEffect is copied to every entry.
    /// </summary>
    private static List<ChapterExtraData> OtherWorldChapters(
        int start,
        int end,
        int section,
        List<int> extraTextureIndex,
        bool addTreeEffect)
    {
        var results = new List<ChapterExtraData>();

        // Both ends are included, so WERUSA 10 to 17 yields 8 entries.
        for (var i = start; i <= end; i++)
        {
            var chapterData = new ChapterExtraData
            {
                SectionId = SECTION_ID,
                ExtraTextureChapter = i,
                BGSectionId = section,
            };

            chapterData.AddTreeEffect = addTreeEffect;

            // Only the last chapter of the WERUSA, LEVIRU and NATERA ranges (17, 25 and 33) gets
            // the transition effect and sound. LAST_BATTLE_END (40) is not listed, so chapters 34
            // to 40 get neither.
            switch (i)
            {
                case WERUSA_END:
                case LEVIRU_END:
                case NATERA_END:
                    chapterData.BGExtraEffectPath = "scn_map_change_9";
                    chapterData.SeType = Se.TYPE.SE_MAP_SECTION9_CHANGE_CHAPTER;
                    break;
            }

            if (extraTextureIndex.IsNotNullOrEmpty())
            {
                // The same list instance is assigned to every chapter of the range, so changing
                // one entry's ExtraTextureIndex changes them all.
                chapterData.ExtraTextureIndex = extraTextureIndex;
                chapterData.BGSuffix = "b";
            }

            results.Add(chapterData);
        }

        return results;
    }

    /// <summary>
    /// Chapters 1 and 2 only play an effect with a sound and keep section 20's own background.
    /// Chapter 2's effect is flagged to be attached to the background root.
    /// </summary>
    private static List<ChapterExtraData> Chapter1_2()
    {
        var results = new List<ChapterExtraData>();

        results.Add(
            new ChapterExtraData
            {
                SectionId = SECTION_ID,
                ExtraTextureChapter = 1,
                BGExtraEffectPath = "scn_map_change_9",
                SeType = Se.TYPE.SE_MAP_SECTION20_CHANGE_CHAPTER1,
            }
        );

        results.Add(
            new ChapterExtraData
            {
                SectionId = SECTION_ID,
                ExtraTextureChapter = 2,
                BGExtraEffectPath = "scn_map_change_8",
                AttachExtraEffectToBgRoot = true,
                SeType = Se.TYPE.SE_MAP_TREE_EFFECT,
            }
        );

        return results;

    }
    /// <summary>
    /// Chapters 3 to 9 all borrow section 2's background with texture indexes 1, 2 and 6 and suffix
    /// "b". Only chapter 9 also gets the transition effect and sound.
    /// </summary>
    private static List<ChapterExtraData> Chapter3_9()
    {
        var results = new List<ChapterExtraData>();

        for (var i = IZUNIA_CHANGE_TEXTURE_START; i <= IZUNIA_END; i++)
        {
            var chapterData = new ChapterExtraData
            {
                SectionId = SECTION_ID,
                ExtraTextureChapter = i,
                ExtraTextureIndex = { 1, 2, 6 },
                BGSectionId = IZUNIA_BG_SECTION_ID,
                BGSuffix = "b",
            };

            if (i == IZUNIA_END)
            {
                chapterData.BGExtraEffectPath = "scn_map_change_9";
                chapterData.SeType = Se.TYPE.SE_MAP_SECTION9_CHANGE_CHAPTER;
            }
            results.Add(chapterData);
        }

        return results;
    }

    /// <summary>
    /// 次のチャプターへの移動時にエフェクトの進行を速めるか
    /// </summary>
    /// <param name="previousChapter">移動元のチャプターエリアID</param>
    /// <param name="nextChapter">進む先のチャプターエリアID</param>
    /// <returns>エフェクトを速めるか</returns>
    public static bool IsSpeedUpParticleTransition(int previousChapter, int nextChapter)
    {
        // Example: moving from 33 to 32 speeds up the effect, moving from 32 to 33 does not, and
        // any move from 0 does.
        var isSectionSecondPart = (previousChapter == NATERA_END) &&
                                  (nextChapter == (NATERA_END - 1));

        return previousChapter == 0 || //first chapter
               isSectionSecondPart;
    }
}
