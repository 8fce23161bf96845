/*
 * Shows a gathering's ranking. Show hides the content and requests the player's own info. Only if
 * the parent reports no status change does it request the ranking. InitRanking then loads the
 * ranked users' images and adds one plate per entry to the grid. The period and rule labels are
 * filled from the info passed to Show once the self-info request completes. Loaded asset paths are
 * tracked, so each is loaded once and all are released in OnDestroy.
 */
using Cute;
using Net.Api.ResponseData;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard
{
    using static Cute.Toolbox;
    public class GatheringRanking : MonoBehaviour
    {
        [SerializeField]
        private GameObject _rankingPlateOriginal = null;

        [SerializeField]
        private UIGrid _grid = null;

        [SerializeField]
        private UIScrollView _scrollView = null;

        [SerializeField]
        private GameObject _rootObject = null;

        [SerializeField]
        private UILabel _ruleLabel = null;

        [SerializeField]
        private UILabel _timeLabel = null;

        private List<string> _loadedResourceList = new List<string>();

        private void Start()
        {
            // The template plate stays hidden, and each copy is activated when added.
            _rankingPlateOriginal.SetActive(false);
            UIManager.GetInstance().AttachAtlas(gameObject);
        }

        public void Show(GatheringInfo info, GatheringJoining parent)
        {
            var rule = info.Rule;

            //最初は非表示にしておく
            _rootObject.SetActive(false);

            GatheringGetSelfInfoTask selfInfoTask = new GatheringGetSelfInfoTask(true);
            StartCoroutine(
                NetworkManager.Connect(
                    selfInfoTask,
                    selfInfoErrorCode =>
                    {
                        // When CheckChangeStatus returns true, the ranking is not requested and
                        // the content stays hidden. The labels below are set either way.
                        if (!parent.CheckChangeStatus(selfInfoTask.Info))
                        {
                            GatheringRankingTask task = new GatheringRankingTask();
                            // The ranking request runs on UIManager, while the plate build
                            // afterwards runs on this component.
                            UIManager
                                .GetInstance()
                                .StartCoroutine(
                                    NetworkManager.Connect(
                                        task,
                                        code =>
                                        {
                                            _rootObject.SetActive(true);
                                            StartCoroutine(InitRanking(task));
                                        },
                                        suppressRetry: true
                                    )
                                );
                        }

                        // The times come from the info passed to Show, not from the fresh
                        // self-info response.
                        _timeLabel.text = Data.SystemText.Get("Gathering_Information_0014", new string[] { info.BattleStartTime, info.FinishTime });
                        // The win type and the deck format name are joined with two spaces.
                        _ruleLabel.text = RoomMatch.RoomRuleSetting.GetWinTypeString(rule.BattleParameterInstance.Rule) + "  " + FormatBehaviorManager.GetFormatName(rule.BattleParameterInstance.DeckFormat);
                    },
                    suppressRetry: true
                )
            );
        }

        public void OnDestroy()
        {
            if (_loadedResourceList.Count > 0)
            {
                ResourcesManager.RemoveAssetGroup(_loadedResourceList);
                _loadedResourceList.Clear();
            }
        }

        private IEnumerator LoadImages(GatheringRankingTask task)
        {
            var userDataList = new List<GatheringUserInfo>();
            foreach (var ranking in task.RankingList)
            {
                userDataList.Add(ranking.gatheringUserInfo);
            }

            List<string> pathList = new List<string>();
            for (int i = 0; i < userDataList.Count; i++)
            {
                pathList.AddRange(userDataList[i].GetUserAssetPathList());
            }
            // Paths are deduplicated and already loaded ones are skipped, as in the member list.
            var loadPathList = pathList.Distinct().Except(_loadedResourceList).ToList();
            if (loadPathList.Count > 0)
            {
                yield return StartCoroutine(ResourcesManager.LoadAssetGroupAsync(loadPathList, loadingDialog: true));
                // Paths are recorded only after the load finishes, so OnDestroy releases them.
                _loadedResourceList.AddRange(loadPathList);
            }
        }

        private IEnumerator InitRanking(GatheringRankingTask task)
        {
            // Images are loaded before any plate is created, so the plates can show them.
            yield return LoadImages(task);
            foreach (var ranking in task.RankingList)
            {
                // Plates are added in the order of the ranking list, one copy of the hidden
                // template per entry.
                GatheringRankingPlate plate = NGUITools.AddChild(_grid.gameObject, _rankingPlateOriginal).GetComponent<GatheringRankingPlate>();
                plate.gameObject.SetActive(true);
                plate.Initialize(ranking);
            }
            // The grid is laid out once after all plates are added, and then the scroll view is
            // reset.
            _grid.Reposition();
            _scrollView.ResetPosition();
        }
    }
}
