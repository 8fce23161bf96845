namespace Wizard
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// The drum roll dialog that picks a "my rotation" period; each item shows the period's last
    /// pack and its bonus abilities.
    /// </summary>
    public class MyRotationPeriodSelectDialog : MonoBehaviour
    {
        private List<MyRotationInfo> _infoList = new List<MyRotationInfo>();
        private Action<MyRotationInfo> OnSelectEvent { get; set; }

        public MyRotationInfo GetMyRotationInfo(int index)
        {
            return index >= 0 && index < _infoList.Count ? _infoList[index] : null;
        }

        /// <summary>Opens the dialog on the period of defaultId; onSelect gets the period chosen.</summary>
        public static DialogBase Create(string defaultId, Action<MyRotationInfo> onSelect)
        {
            List<MyRotationInfo> infoList = Data.MyRotationAllInfo.MyRotationInfoList;
            int defaultIndex = Mathf.Max(0, infoList.FindIndex(info => info.Id == defaultId));
            var nameList = infoList.ConvertAll(info => info.LastPackText);

            var prefab = Instantiate(Resources.Load("UI/layoutParts/MyPage/MyRotationPeriodSelectDialog")) as GameObject;
            var observer = prefab.GetComponentInChildren<MyRotationPeriodSelectDialog>();
            if (observer == null)
            {
                observer = prefab.AddComponent<MyRotationPeriodSelectDialog>();
            }
            observer._infoList = infoList;
            observer.OnSelectEvent = onSelect;
            DrumrollDialog drumroll = prefab.GetComponent<DrumrollDialog>() ?? prefab.AddComponent<DrumrollDialog>();
            return DrumrollDialog.Create(drumroll, nameList, defaultIndex, observer.OnSelect);
        }

        private void OnSelect(int index)
        {
            if (OnSelectEvent != null)
            {
                OnSelectEvent(GetMyRotationInfo(index));
            }
        }
    }
}
