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

        private void OnSelect(int index)
        {
            if (OnSelectEvent != null)
            {
                OnSelectEvent(GetMyRotationInfo(index));
            }
        }
    }
}
