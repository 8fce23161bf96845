/*
 * Opens a drumroll picker listing deck series names from a DeckIntroductionTask, and reports the
 * chosen series ID rather than its row. Create finds the row of the default ID, instantiates the
 * prefab, hands the task and callback to the component, and passes its OnSelect to the drumroll so
 * the selected index is translated back into an ID.
 */
namespace Wizard
{
    using System;
    using Cute;
    using UnityEngine;

    /// <summary>
    /// 説明対象の時代リスト インスタンス化用スクリプト
    /// </summary>
    public class DeckIntroductionPeriodSelectDialog : MonoBehaviour
    {
        public DeckIntroductionTask DeckIntroductionDeta { get; private set; }
        Action<int> OnSelectEvent { get; set; }

        public static DialogBase Create(int defaultSelectId, DeckIntroductionTask task, Action<int> onSelect)
        {
            var nameList = task.ResultDeckSeriesNameList;
            var defaultSelectIdIndex = 0;

            // デフォルト値のIndexをDeckIntroductionDetaから選んで代入する
            for (var index = 0; index < task.ResultDeckSeriesIdList.Count; index++)
            {
                if (task.ResultDeckSeriesIdList[index] == defaultSelectId)
                {
                    // Task側のIDを元にデフォルト値にするIndexを取得してくる
                    defaultSelectIdIndex = index;
                }
            }

            var prefab = Instantiate(Resources.Load("UI/layoutParts/MyPage/DeckIntroductionPeriodSelectDialog")) as GameObject;
            var observer = prefab.GetComponentInChildren<DeckIntroductionPeriodSelectDialog>();
            observer.DeckIntroductionDeta = task;
            observer.OnSelectEvent = onSelect;

            return DrumrollDialog.Create(
                prefab.GetComponent<DrumrollDialog>(),
                nameList,
                defaultSelectIdIndex,
                observer.OnSelect);
        }

        void OnSelect(int index)
        {
            OnSelectEvent(DeckIntroductionDeta.ResultDeckSeriesIdList[index]);
        }
    }
}
