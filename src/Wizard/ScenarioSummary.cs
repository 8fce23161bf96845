/*
 * Loads a per-section CSV of story summaries in the background and indexes the rows that match the
 * section's class into a table keyed by chapter and optional sub-chapter. The constructor only
 * starts the load. IsValid turns true once the completion callback has parsed every row. GetData
 * builds its key the same way the rows were stored, and Dispose releases the loaded asset and
 * empties the table.
 */
using System;
using System.Collections.Generic;
using Cute;
using UnityEngine;

namespace Wizard
{
    public class ScenarioSummary
    {
        private const string FILE_NAME_PREFIX = "scenario_text_summary_";
        private static readonly int CLASS_NONE = 0;

        public class Data
        {
            public string Title { get; }

            public string PastSummary { get; }

            public string BeforeSummary { get; }

            public string AfterSummary { get; }

            public Data()
            {
            }

            public Data(string title, string pastSummary, string beforeSummary, string afterSummary)
            {
                Title = title;
                PastSummary = pastSummary;
                BeforeSummary = beforeSummary;
                AfterSummary = afterSummary;
            }
        }

        private Dictionary<string, Data> _dataTable = new Dictionary<string, Data>();

        private string _loadedAsset;

        public bool IsValid { get; private set; }

        public ScenarioSummary(int sectionId, int? sectionClassId)
        {
            IsValid = false;
            // A null class id maps to 0, so only CSV rows whose first column is 0 are kept in that
            // case.
            int processedClassId = sectionClassId.HasValue ? sectionClassId.Value : CLASS_NONE;

            var resMgr = Toolbox.ResourcesManager;
            string fileName = FILE_NAME_PREFIX + sectionId;
            _loadedAsset = resMgr.GetAssetTypePath(fileName, ResourcesManager.AssetLoadPathType.StoryText);

            // The table is filled only inside this callback, so GetData misses every key until it
            // has run.
            resMgr.StartCoroutine_LoadAssetGroupAsync(_loadedAsset, () =>
                {
                    var textAsset = resMgr.LoadObject(resMgr.GetAssetTypePath(fileName, ResourcesManager.AssetLoadPathType.StoryText, true), true) as TextAsset;
                    var paramData = Cute.Utility.ConvertCSV(textAsset.ToString());
                    foreach (System.Collections.ArrayList row in paramData)
                    {
                        // Expected column order: class id, chapter id, sub-chapter id (empty means
                        // none), title, past, before and after summaries.
                        string[] columns = (System.String[])row.ToArray(typeof(System.String));

                        int i = 0;
                        if (int.Parse(columns[i++]) != processedClassId)
                        {
                            continue;
                        }
                        var chapterId = columns[i++];
                        var subChapterIdText = columns[i++];
                        var subChapterId = string.IsNullOrEmpty(subChapterIdText) ? (int?)null : int.Parse(subChapterIdText);
                        var key = CreateKey(chapterId, subChapterId);
                        var title = columns[i++];
                        var pastSummary = columns[i++];
                        var beforeSummary = columns[i++];
                        var afterSummary = columns[i++];
                        var data = new Data(title, pastSummary, beforeSummary, afterSummary);
                        // Dictionary.Add throws on a repeated key, so two rows for the same
                        // chapter and sub-chapter stop parsing before IsValid is set.
                        _dataTable.Add(key, data);
                    }

                    IsValid = true;
                }, true);
        }

        public void Dispose()
        {
            Toolbox.ResourcesManager.RemoveAsset(_loadedAsset);
            _loadedAsset = null;
            _dataTable.Clear();
        }

        public Data GetData(string chapterId, int? subChapterId = null)
        {
            var key = CreateKey(chapterId, subChapterId);
            Data data;
            if (_dataTable.TryGetValue(key, out data))
            {
                return data;
            }

            // A missing key logs an error and returns an empty Data whose four properties are
            // null, rather than returning null.
            Debug.LogError("チャプター 「" + chapterId + "」 の ScenarioSummary のデータが見つかりませんでした。");
            return new Data();
        }

        /// <summary>
        /// Both null and SUB_CHAPTER_ALL collapse to the bare chapter id; otherwise the sub-chapter
        /// is appended, e.g. chapter "3" with sub-chapter 2 gives "3_2".
        /// </summary>
        private static string CreateKey(string chapterId, int? subChapterId)
        {
            if ((subChapterId == null) || (subChapterId == StoryChapterData.SUB_CHAPTER_ALL))
            {
                return chapterId;
            }

            return $"{chapterId}_{subChapterId}";
        }
    }
}
