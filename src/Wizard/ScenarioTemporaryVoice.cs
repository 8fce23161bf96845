/*
 * Finds the temporary voice assets a scenario uses that still need downloading, then downloads
 * them. GetDownloadInfoCoroutine first reads the diff list text. It then loads the parameter CSV
 * for the first half, and for the second half when one exists, using the diff CSV whenever the
 * list names it. Voice names from those CSVs become asset handles, and only handles that need
 * re-downloading are kept. The result is passed on as a DownloadInfo that DownloadCoroutine
 * consumes. A centred loading indicator stays open while the info is gathered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;

namespace Wizard
{
    public static partial class ScenarioTemporaryVoice
    {
        public class ScenarioInfo
        {
            public int SectionId { get; }

            public int? ChapterClassId { get; }

            public string ChapterId { get; }

            public int? SubChapterId { get; }

            public bool ExistsSecondHalf { get; }

            public ScenarioInfo(int sectionId, int? chapterClassId, string chapterId, int? subChapterId, bool existsSecondHalf)
            {
                SectionId = sectionId;
                ChapterClassId = chapterClassId;
                ChapterId = chapterId;
                SubChapterId = subChapterId;
                ExistsSecondHalf = existsSecondHalf;
            }
        }

        public class DownloadInfo
        {
            public List<string> AssetNames { get; }

            public float TotalSize { get; }

            /// <summary>
            /// True when at least one asset name was collected; an empty list means nothing to
            /// fetch.
            /// </summary>
            public bool NeedsDownload => AssetNames.Any();

            public DownloadInfo(List<string> assetNames, float totalSize)
            {
                AssetNames = assetNames;
                TotalSize = totalSize;
            }
        }

        public static IEnumerator GetDownloadInfoCoroutine(
            ScenarioInfo scenarioInfo, Action<DownloadInfo> finishCallback)
        {
            UIManager.GetInstance().createInSceneCenterLoading();

            string diffParamListText = null;
            // The diff list must be read before the CSVs, because GetParamCsvCoroutine decides
            // between diff and base files by searching this text.
            yield return GetDiffParamListTextCoroutine(result => { diffParamListText = result; });

            var paramCsvs = new List<ArrayList>();

            yield return GetParamCsvCoroutine(
                ScenarioPart.FirstHalf, scenarioInfo, diffParamListText, result => { paramCsvs.Add(result); });

            if (scenarioInfo.ExistsSecondHalf)
            {
                yield return GetParamCsvCoroutine(
                    ScenarioPart.SecondHalf, scenarioInfo, diffParamListText, result => { paramCsvs.Add(result); });
            }

            // Distinct makes a voice used in several rows or in both halves produce one handle.
            // Handles are looked up as "v/t/{name}.acb", and null handles are dropped.
            var handles = paramCsvs.SelectMany(x => GeTemporaryVoiceNames(x))
                                   .Distinct()
                                   .Select(x => Toolbox.AssetManager.GetAssetHandle($"v/t/{x}.acb", true))
                                   .Where(x => x != null && x.isReDownloadAsset(CustomPreference.IsNormalResource))
                                   .ToList();

            // TotalSize is the sum of manifestDataSize over the kept handles, so an empty list
            // yields 0.
            finishCallback.Call(new DownloadInfo(handles.Select(x => x.AssetName).ToList(), handles.Sum(x => x.manifestDataSize)));
            UIManager.GetInstance().closeInSceneCenterLoading();
        }

        private static IEnumerator GetDiffParamListTextCoroutine(Action<String> finishCallback)
        {
            var jpn = Global.LANG_TYPE.Jpn.ToString();
            // With a non-Japanese text language and Japanese sound, an empty list is returned.
            // Contains then never matches, so base parameter files are used.
            if ((CustomPreference.GetTextLanguage() != jpn) && (CustomPreference.GetSoundMovieLanguage() == jpn))
            {
                finishCallback(string.Empty);
                yield break;
            }

            TextAsset asset = null;
            string assetName = null;
            yield return LoadAndGetAssetCoroutine<TextAsset>(
                "scenario_param_diff_list",
                ResourcesManager.AssetLoadPathType.StoryParamDiff,
                (loadedAsset, loadedAssetName) => (asset, assetName) = (loadedAsset, loadedAssetName));

            finishCallback(asset.text);
            // The asset is released only after its text has been handed to the callback.
            Toolbox.ResourcesManager.RemoveAsset(assetName);
        }

        private static IEnumerator GetParamCsvCoroutine(
            ScenarioPart part, ScenarioInfo scenarioInfo, string diffParamListText, Action<ArrayList> finishCallback)
        {
            var scenarioId = ScenarioId.GetScenarioId(
                scenarioInfo.SectionId, scenarioInfo.ChapterClassId, scenarioInfo.ChapterId, scenarioInfo.SubChapterId, part);

            var baseName = $"scenario_param_{scenarioId}";
            var diffBaseName = $"scenario_param_diff_{scenarioId}";

            // A plain substring test on the list text, e.g. looking for
            // "scenario_param_diff_{id}.csv" anywhere in it.
            var exists = diffParamListText.Contains(diffBaseName + ".csv");
            var effectiveBaseName = exists ? diffBaseName : baseName;
            var pathType = exists ? ResourcesManager.AssetLoadPathType.StoryParamDiff : ResourcesManager.AssetLoadPathType.StoryParam;

            TextAsset asset = null;
            string assetName = null;
            yield return LoadAndGetAssetCoroutine<TextAsset>(
                effectiveBaseName, pathType,
                (loadedAsset, loadedAssetName) => (asset, assetName) = (loadedAsset, loadedAssetName));

            finishCallback(Cute.Utility.ConvertCSV(asset.ToString()));
            Toolbox.ResourcesManager.RemoveAsset(assetName);
        }

        private static IEnumerator LoadAndGetAssetCoroutine<T>(
            string assetBaseName, ResourcesManager.AssetLoadPathType loadPathType, Action<T, string> finishCallback)
            where T : class
        {
            var resMgr = Toolbox.ResourcesManager;
            // The name without the trailing flag is both what gets loaded asynchronously and what
            // callers later pass to RemoveAsset. The flagged path is used only to fetch the
            // object. The as-cast yields null when the object is not a T.
            var assetName = resMgr.GetAssetTypePath(assetBaseName, loadPathType);
            yield return resMgr.LoadAssetAsync(assetName);
            var rtFile = resMgr.LoadObject(resMgr.GetAssetTypePath(assetBaseName, loadPathType, true), true) as T;

            finishCallback(rtFile, assetName);
        }

        /// <summary>
        /// A row whose first column is 3 holds a count N in column two, followed by N voice names.
        /// For example "3,2,a,b" yields a and b when they are temporary voices. A non-numeric first
        /// column makes int.Parse throw.
        /// </summary>
        private static IEnumerable<string> GeTemporaryVoiceNames(ArrayList paramCsv)
        {
            foreach (System.Collections.ArrayList row in paramCsv)
            {
                var items = row.ToArray(typeof(string)) as string[];
                var index = 0;
                if (int.Parse(items[index]) == 3)
                {
                    var dataNum = int.Parse(items[++index]);
                    for (int i = 0; i < dataNum; i++)
                    {
                        var voiceName = items[++index];
                        if (Toolbox.AssetManager.IsTemporaryVoice(voiceName))
                        {
                            yield return voiceName;
                        }
                    }
                }
            }
        }

        public static IEnumerator DownloadCoroutine(DownloadInfo downloadInfo, Action finishCallback)
        {
            // For null or empty info the coroutine ends without ever invoking finishCallback.
            if ((downloadInfo == null) || !downloadInfo.NeedsDownload)
            {
                yield break;
            }

            yield return Toolbox.ResourcesManager.DownloadAssetGroup(downloadInfo.AssetNames, finishCallback, true, false);
        }
    }
}
