using UnityEngine;

namespace Wizard.Story.ChapterSelection.SelectionProcessing.Main
{
    /// <summary>
    /// State shared by the whole processing chain. The read-only part is fixed at construction, and
    /// the settable part is written by the steps in order.
    /// </summary>
    public partial class Parameter
    {
        #region 参照パラメーター

        /// <summary> コルーチンオブジェクト </summary>
        public MonoBehaviour CoroutineObject { get; }
        /// <summary> 共通プレハブコンテナ </summary>
        public CommonPrefabContainer CommonPrefabContainer { get; }
        /// <summary> シナリオサマリー </summary>
        public ScenarioSummary ScenarioSummary { get; }
        /// <summary> 選択ストーリー情報 </summary>
        public SelectedStoryInfo SelectedStoryInfo { get; }
        /// <summary> チャプターデータ </summary>
        public StoryChapterData ChapterData { get; }
        /// <summary> 開放済みチャプター数 </summary>
        public int ReleasedChapterNum { get; }
        /// <summary> リプレイ章インデックス </summary>
        public int? ReplayChapterIndex { get; }
        /// <summary> 解放済み選択肢の行 </summary>
        public string[] UnlockedSelections { get; }
        
        /// <summary> ストーリー開始方法の種類 </summary>
        public StoryEntranceType StoryEntranceType => SelectedStoryInfo.StoryEntranceType;
        /// <summary> 選択した章のデータ </summary>
        public StorySectionData SectionData => SelectedStoryInfo.SectionData;
        /// <summary> 章ID = シナリオの親ディレクトリ名 </summary>
        public int        SectionId       => SectionData.Id;
        /// <summary> 仲間編成した場合に選択したキャラのID </summary>
        public int?       SectionCharaId  => SelectedStoryInfo.SectionCharaId;
        /// <summary> 仲間編成した場合に選択したクラスのID </summary>
        public int?       SectionClassId  => SelectedStoryInfo.SectionClassId;
        /// <summary> チャプターID = シナリオのファイル名 </summary>
        public string     ChapterId       => ChapterData.ChapterId;
        /// <summary> 実際に戦闘する際の選択したキャラのID </summary>
        public int?       ChapterCharaId  => ChapterCharaData?.chara_id;
        /// <summary> 実際に戦闘する際の選択したキャラが所属するクラスのID </summary>
        public int?       ChapterClassId  => ChapterCharaData?.class_id;
        #endregion
        
        #region 参照可能パラメーター
        
        /// <summary> サブチャプター選択ダイアログ </summary>
        public DialogBase SubChapterSelectionDialog { get; set; }
        
        /// <summary> 選択したサブチャプターのID </summary>
        public int? SubChapterId { get; set; }
        /// <summary> 選択したチャプターでボイス再生するか </summary>
        public bool? IsPlayVoice { get; set; }
        /// <summary> サマリーダイアログで選択したキャラ(二重クラスのキャラ選択章のみ設定される) </summary>
        public ClassCharacterMasterData CharaDataSelectedInSummaryDialog { get; set; }
        /// <summary> 仮ボイスのダウンロード情報 </summary>
        public ScenarioTemporaryVoice.DownloadInfo TemporaryVoiceDownloadInfo { get; set; }
        /// <summary> チャプターに仲間編成・戦闘する際に選択したデッキのデッキ選択ダイアログ </summary>
        public DialogBase DeckSelectionDialog { get; set; }
        /// <summary> チャプターに仲間編成・戦闘する際に選択したデッキのデータ </summary>
        public DeckData DeckData { get; set; }
        /// <summary> 実際に戦闘する際の選択したキャラのデータ </summary>
        public ClassCharacterMasterData ChapterCharaData { get; set; }

        #endregion

        /// <summary>
        /// UnlockedSelections and ReplayChapterIndex are passed straight on to
        /// SelectedStoryInfo.SetOtherInfo when the story starts.
        /// </summary>
        public Parameter(MonoBehaviour coroutineObject, CommonPrefabContainer commonPrefabContainer, ScenarioSummary scenarioSummary, SelectedStoryInfo selectedStoryInfo, StoryChapterData chapterData, int releasedChapterNum, string[] unlockedSelections, int? replayChapterIndex = null)
        {
            CoroutineObject                 = coroutineObject;
            CommonPrefabContainer           = commonPrefabContainer;
            ScenarioSummary                 = scenarioSummary;
            SelectedStoryInfo               = selectedStoryInfo;
            ChapterData                     = chapterData;
            ReleasedChapterNum              = releasedChapterNum;
            UnlockedSelections              = unlockedSelections;
            ReplayChapterIndex              = replayChapterIndex;
        }
    }
}
