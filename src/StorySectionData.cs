/*
 * Holds one story section parsed from a JSON entry. The JSON constructor reads the fields and
 * looks up display titles through master text. It also builds button texture names and maps
 * numeric codes to an API type and a chapter view. The second constructor sets only id, background
 * and view, leaving the other properties at their defaults. IsTutorial and IsTutorialReplay split
 * the tutorial section by IsFinish, so for the tutorial id exactly one of them is true and for
 * other ids neither is. IsExistExtraBackGround checks Id against three fixed section ids.
 */
using LitJson;
using UnityEngine;
using Wizard.Story;

/// <summary>
/// ストーリーセクション1件分のデータ
/// </summary>
public class StorySectionData
{
    /// <summary>
    /// わざわい編一章のID(ほのおのよろこび)
    /// </summary>
    public const int WAZAWAI_SECTION_ID = 1;
    
    /// <summary>
    /// わざわい編四章のID(エピローグ)
    /// </summary>
    private const int WAZAWAI_FINAL_SECTION_ID = 2;

    /// <summary>
    /// おうこく奇譚(グランドエンド)のID
    /// </summary>
    public const int OUKOKU_KIKAN_SECTION_ID = 9003;

    /// <summary>
    /// 宿星編後編のID
    /// </summary>
    public const int SHUKUSEI_HEN_KOUHEN_SECTION_ID = 20;

    /// <summary>
    /// セクション番号テキストID
    /// </summary>
    private static readonly string FORMAT_STORY_SECTION_NO = "story_section_no_{0:D2}";
    
    /// <summary>
    /// Id
    /// </summary>
    public int Id { get; }

    /// <summary>
    /// 全章でのID
    /// </summary>
    public int AllStoryOrderId { get; }
    
    /// <summary>
    /// 名称のNo
    /// </summary>
    public string NameNo { get; }
    
    /// <summary>
    /// 名称
    /// </summary>
    public string Name { get; }
    
    /// <summary>
    /// ImageName
    /// </summary>
    public string ImageName { get; }
    
    /// <summary>
    /// 通常状態テクスチャ名
    /// </summary>
    public string OffStateButtonTextureName { get; }
    
    /// <summary>
    /// 開放状態テクスチャ名
    /// </summary>
    public string OnStateButtonTextureName { get; }
    
    /// <summary>
    /// ルーラーを含めた選択かどうか
    /// </summary>
    public bool IsLeaderSelect { get; }
    
    /// <summary>
    /// 終了済みかどうか
    /// </summary>
    public bool IsFinish { get; }
    
    /// <summary>
    /// メンテナンス中かどうか
    /// </summary>
    public bool IsUnderMaintenance { get; }
    
    /// <summary>
    /// チュートリアルかどうか
    /// </summary>
    public bool IsTutorialCategory => Id == StorySection.TUTORIAL_SECTION_ID;

    /// <summary>
    /// チュートリアルかどうか
    /// ただし、チュートリアルは終了済みではない(リプレイではない)
    /// </summary>
    public bool IsTutorial => IsTutorialCategory && !IsFinish;

    /// <summary>
    /// チュートリアルかどうか
    /// ただし、チュートリアルは終了済(リプレイ)
    /// </summary>
    public bool IsTutorialReplay => IsTutorialCategory && IsFinish;
    
    /// <summary>
    /// 開放済みのモブキャラ数
    /// </summary>
    public int ReleasedCharaCount { get; }
    
    /// <summary>
    /// クリア済みのモブキャラ数
    /// </summary>
    public int FinishedCharaCount { get; }

    /// <summary>
    /// 背景画像ID
    /// </summary>
    public int BackGroundId { get; }
    
    /// <summary>
    /// セクション専用の背景画像がすでに何章目かで使用されている背景画像があるかどうか
    /// </summary>
    /// <returns>あるならtrue</returns>
    public bool IsExistExtraBackGround()
    {
        // True only for ids 2, 9003 and 20; WAZAWAI_SECTION_ID (1) returns false.
        return Id == WAZAWAI_FINAL_SECTION_ID || Id == OUKOKU_KIKAN_SECTION_ID || Id == SHUKUSEI_HEN_KOUHEN_SECTION_ID;
    }

    /// <summary>
    /// StoryのAPI仕様タイプ
    /// </summary>
    public StoryApiType StoryApiType { get; }
    
    /// <summary>
    /// 新着かどうか
    /// </summary>
    public bool IsNew { get; }

    /// <summary>
    /// ネタバレ中かどうか
    /// </summary>
    public bool IsSpoiler { get; }
    
    /// <summary>
    /// ネタバレ中にタップしたら出るメッセージ
    /// </summary>
    public string SpoilerMessage { get; }

    /// <summary>
    /// セクションボタンを押したときに遷移する画面
    /// </summary>
    public UIManager.ViewScene ChapterSelectionView { get; }

    /// <summary>
    /// アナザーエンディングの出現演出を行うかどうか
    /// </summary>
    public bool IsPlayAnotherEndingAppearanceAnimation { get; }

    public StorySectionData(JsonData jsonData)
    {
        // The spoiler fields are read with defaults, while the others are read by direct index, so
        // those keys are expected in every entry.
        Id = jsonData["section_id"].ToInt();
        AllStoryOrderId = jsonData["all_story_order_id"].ToInt();
        // NameNo builds a text key from the numeric section id, while Name uses the JSON name
        // string itself as the key; both resolve through the master section title text.
        NameNo = GetNameNoText(jsonData);
        Name = GetNameText(jsonData);
        ImageName = jsonData["image_name"].ToString();
        // Both texture names append a suffix to image_name: an image_name of sec01 gives sec01_off
        // and sec01_on.
        OffStateButtonTextureName = GetOffStateButtonTextureName(jsonData);
        OnStateButtonTextureName = GetOnStateButtonTextureName(jsonData);
        IsLeaderSelect = jsonData["is_leader_select"].ToBoolean();
        IsFinish = jsonData["is_finished"].ToBoolean();
        IsUnderMaintenance = jsonData["is_under_maintenance"].ToBoolean();
        // The released and finished mob character counts are stored as sent and are not compared
        // against each other here.
        ReleasedCharaCount = jsonData["released_chara_count"].ToInt();
        FinishedCharaCount = jsonData["finished_chara_count"].ToInt();
        BackGroundId = jsonData["back_ground_id"].ToInt();
        IsNew = jsonData["is_new"].ToBoolean();
        // ネタバレ状況を取得
        IsSpoiler = jsonData.GetValueOrDefault("is_spoiler", false);
        // SpoilerMessage is read only for spoiler sections; otherwise it stays null rather than
        // empty.
        if (IsSpoiler)
        {
            SpoilerMessage = jsonData.GetValueOrDefault("spoiler_message", string.Empty);
        }
        // Unknown story_type_overwrite values are logged and treated as None instead of throwing.
        StoryApiType = GetStoryApiType(jsonData["story_type_overwrite"].ToInt());
        ChapterSelectionView = GetChapterSelectionView(jsonData);
        // The another-ending animation flag is read by direct index like the other required keys.
        IsPlayAnotherEndingAppearanceAnimation = jsonData["is_play_another_end_appearance_animation"].ToBoolean();
    }

    /// <summary>
    /// Builds a minimal section without JSON: strings stay null, flags false, counts zero and
    /// StoryApiType at its default enum value.
    /// </summary>
    public StorySectionData(int id, int backgroundId, UIManager.ViewScene chapterSelectionView)
    {
        Id = id;
        BackGroundId = backgroundId;
        ChapterSelectionView = chapterSelectionView;
    }

    /// <summary>
    /// セクション表記名を取得する
    /// </summary>
    /// <param name="jsonData"></param>
    /// <returns></returns>
    private static string GetNameNoText(JsonData jsonData)
    {
        // This static helper reads section_id from the JSON again instead of using Id, since it
        // receives only the JSON entry.
        var sectionsId = jsonData["section_id"].ToInt();
        var key = string.Format(FORMAT_STORY_SECTION_NO, sectionsId);
        return Wizard.Data.Master.GetStorySectionTitleText(key);
    }
    
    /// <summary>
    /// 物語タイトルを取得する
    /// </summary>
    /// <param name="jsonData"></param>
    /// <returns></returns>
    private static string GetNameText(JsonData jsonData)
    {
        var key = jsonData["name"].ToString();
        return Wizard.Data.Master.GetStorySectionTitleText(key);
    }

    /// <summary>
    /// 未選択時のスプライトの名前を取得する
    /// </summary>
    /// <param name="jsonData"></param>
    /// <returns></returns>
    private static string GetOffStateButtonTextureName(JsonData jsonData)
    {
        return jsonData["image_name"] + "_off";
    }

    /// <summary>
    /// 選択時のスプライトの名前を取得する
    /// </summary>
    /// <param name="jsonData"></param>
    /// <returns></returns>
    private static string GetOnStateButtonTextureName(JsonData jsonData)
    {
        return jsonData["image_name"] + "_on";
    }

    /// <summary>
    /// チャプタ選択画面を取得する
    /// </summary>
    /// <param name="jsonData"></param>
    /// <returns></returns>
    private static UIManager.ViewScene GetChapterSelectionView(JsonData jsonData)
    {
        // Only a chapter_select_type of 2 opens the flow-chart chapter view; every other value,
        // including 0 and 1, opens area select.
        return jsonData["chapter_select_type"].ToInt() == 2
            ? UIManager.ViewScene.StoryChapterSelectionFlowChart
            : UIManager.ViewScene.AreaSelect;
    }

    /// <summary>
    /// APIへ渡すストーリーの種類を返す
    /// </summary>
    /// <param name="storyTypeOverwrite"></param>
    /// <returns></returns>
    private static StoryApiType GetStoryApiType(int storyTypeOverwrite)
    {
        // Codes 0 to 3 map to None, MainStory, LimitedStory and EventStory in that order; any
        // other code logs an error and falls back to None.
        switch (storyTypeOverwrite)
        {
            case 0:
                return StoryApiType.None;
            case 1:
                return StoryApiType.MainStory;
            case 2:
                return StoryApiType.LimitedStory;
            case 3:
                return StoryApiType.EventStory;
            default:
                Debug.LogError("StorySectionのstory_type_overwriteに想定外の値が設定された");
                return StoryApiType.None;
        }
    }
}
