/*
 * Loads the button textures for a chapter's sub-chapters, opens an extra-large dialog that lists
 * them, and unloads the textures again when the dialog closes. Unlike the static builders, this is
 * an instance class: _loadedAssets carries the loaded path list from OpenCoroutine to the close
 * handler, and a second OpenCoroutine on the same instance overwrites it. LoadAssetsCoroutine also
 * writes each button path back into chapterData and its sub-chapter entries before that data is
 * passed to the contents' Initialize.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cute;
using static Cute.Toolbox;
using UnityEngine;
using Wizard.Dialog;

namespace Wizard.Story.ChapterSelection
{
    using static Cute.Toolbox;
    /// <summary>
    /// サブチャプター選択ダイアログを生成するクラス。ボタンリソースのロードも行う。
    /// </summary>
    public class SubChapterSelectionDialog
    {
        /// <summary>ロード済みのアセットリスト(ダイアログを閉じる時にはアンロードするため保持)</summary>
        List<string> _loadedAssets;

        /// <summary>
        /// サブチャプター選択ダイアログを開く
        /// </summary>
        /// <param name="contentsPrefab">選択対象を含むコンテンツをインスタンス化するプレハブ</param>
        /// <param name="scenarioSummary">サマリー情報</param>
        /// <param name="sectionId">セクションID</param>
        /// <param name="sectionClassId">セクションクラスID</param>
        /// <param name="chapterData">チャプターリスト情報</param>
        /// <param name="selectCallback">ボタン選択時のコールバック</param>
        public IEnumerator OpenCoroutine(StoryChapterSelectDialog contentsPrefab, ScenarioSummary scenarioSummary, int sectionId, int? sectionClassId, StoryChapterData chapterData, Action<DialogBase, int> selectCallback)
        {
            // The scene loading indicator covers the whole asset load and is closed before the
            // dialog is created.
            UIManager.GetInstance().createInSceneCenterLoading();
            // Loading completes before the dialog exists, so the button textures are in place
            // before the contents are initialized. The lambda keeps the path list for
            // UnloadAssets.
            yield return LoadAssetsCoroutine(sectionId, sectionClassId, chapterData, loadedAssets => { _loadedAssets = loadedAssets; });
            UIManager.GetInstance().closeInSceneCenterLoading(true);

            var dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetSize(DialogBase.Size.XL);
            dialog.SetTitleLabel(Data.SystemText.Get("Story_0073"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
            // Whenever OnClose fires, the asset group loaded above is released.
            dialog.OnClose = () =>
            {
                UnloadAssets();
            };
            var contents = NGUITools.AddChild(dialog.gameObject, contentsPrefab.gameObject)
                .GetComponent<StoryChapterSelectDialog>();
            // Picking one sub-chapter passes its SubChapterId, and the "all" entry passes
            // SUB_CHAPTER_ALL. Both play the common button sound and hand the dialog itself to the
            // caller so it can act on it.
            contents.Initialize(scenarioSummary, chapterData,
                x =>
                {
                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
                    selectCallback.Call(dialog, x.SubChapterId);
                },
                () =>
                {
                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
                    selectCallback.Call(dialog, StoryChapterData.SUB_CHAPTER_ALL);
                });
        }

        /// <summary>
        /// 動的リソースロードコルーチン
        /// </summary>
        /// <param name="sectionId">セクションID</param>
        /// <param name="sectionClassId">セクションクラスID</param>
        /// <param name="chapterData">チャプターリスト情報</param>
        /// <param name="finishCallback">完了時に呼ばれるコールバック</param>
        static IEnumerator LoadAssetsCoroutine(int sectionId, int? sectionClassId, StoryChapterData chapterData, Action<List<string>> finishCallback)
        {
            // The paths collected here form one asset group, with two per button (off and on):
            // first the "all" button, then each sub-chapter in order. For example, three
            // sub-chapters give 8 paths.
            var assets = new List<string>();

            // サブチャプター(全て)
            var allSubChapterScenarioId = ScenarioId.GetScenarioId(sectionId, sectionClassId, chapterData.ChapterId, StoryChapterData.SUB_CHAPTER_ALL, ScenarioPart.FirstHalf);
            // Each button path is the shared prefix plus the first-half scenario ID of that
            // sub-chapter. The same base path is stored on chapterData, or on the sub-chapter
            // entry, without the off/on suffix.
            var allSubChapterBtnPath = $"{AreaSelectUtility.ChapterSelectBtnPathPrefix}_{allSubChapterScenarioId}";
            assets.Add(ResourcesManager.GetAssetTypePath($"{allSubChapterBtnPath}_off", ResourcesManager.AssetLoadPathType.StorySubChapterBtnTexture));
            assets.Add(ResourcesManager.GetAssetTypePath($"{allSubChapterBtnPath}_on", ResourcesManager.AssetLoadPathType.StorySubChapterBtnTexture));
            chapterData.AllReadButtonPath = allSubChapterBtnPath;

            // サブチャプター(個別)
            foreach (var x in chapterData.SubChapterDatas)
            {
                var scenarioId = ScenarioId.GetScenarioId(sectionId, sectionClassId, chapterData.ChapterId, x.SubChapterId, ScenarioPart.FirstHalf);
                var btnPath = $"{AreaSelectUtility.ChapterSelectBtnPathPrefix}_{scenarioId}";
                // ロック、ロック解除は一旦ロードしない
                assets.Add(ResourcesManager.GetAssetTypePath($"{btnPath}_off", ResourcesManager.AssetLoadPathType.StorySubChapterBtnTexture));
                assets.Add(ResourcesManager.GetAssetTypePath($"{btnPath}_on", ResourcesManager.AssetLoadPathType.StorySubChapterBtnTexture));
                x.BtnLoadPath = btnPath;
            }

            // アセットグループとしてロード
            yield return ResourcesManager.LoadAssetGroupAsync(assets);
            // The path list is handed back only after the group load finishes, and the same list
            // is later passed to RemoveAssetGroup.
            finishCallback.Call(assets);
        }

        /// <summary>
        /// 動的にロードしたリソースをアンロードする
        /// </summary>
        void UnloadAssets()
        {
            // The field is null before loading finishes and after an unload, so a repeated close
            // does nothing.
            if (_loadedAssets != null)
            {
                ResourcesManager.RemoveAssetGroup(_loadedAssets);
                _loadedAssets = null;
            }
        }
    }
}
