/*
 * Collects choice data, then shows it through one ScenarioChoicesUI instance created from a
 * prefab. Data is added with AddChoiceData before CreateChoicesUI is called. When a choice is
 * made, the UI and the data are disposed, and then the result goes to the caller. That leaves the
 * manager empty and ready for the next set of choices.
 */
using System;
using System.Collections.Generic;
using Cute;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// シナリオ選択肢の管理を行うクラス
    /// </summary>
    public class ScenarioChoicesManager : MonoBehaviour
    {
        /// <summary> シナリオ選択肢のUI </summary>
        [SerializeField] ScenarioChoicesUI _choicesUIPrefab;

        /// <summary> データを持つリスト</summary>
        readonly List<ScenarioChoiceData> _choiceDataList = new List<ScenarioChoiceData>();

        /// <summary> 画面に表示されているUI </summary>
        ScenarioChoicesUI _choicesUI;


        public bool ExistsChoices
        {
            get { return _choiceDataList.Count > 0; }
        }


        public bool IsShowingChoicesUI
        {
            get { return _choicesUI != null; }
        }


        public void Dispose()
        {
            if (_choicesUI != null)
            {
                Destroy(_choicesUI.gameObject);
            }
            _choiceDataList.Clear();
        }


        /// <summary>
        /// 選択肢のデータを追加する
        /// </summary>
        public void AddChoiceData(ScenarioChoiceData data)
        {
            _choiceDataList.Add(data);
        }


        /// <summary>
        /// 選択肢のUIを生成する
        /// </summary>
        public void CreateChoicesUI(Action<ScenarioChoicesChosenResult> chooseCallback)
        {
            // With no data, no UI is created and chooseCallback is never called.
            if (_choiceDataList.Count == 0)
            {
                return;
            }

            // The UI is created as a child of this object and receives the live data list rather
            // than a copy.
            _choicesUI = NGUITools.AddChild(gameObject, _choicesUIPrefab.gameObject).GetComponent<ScenarioChoicesUI>();
            _choicesUI.Init(_choiceDataList, (ScenarioChoicesChosenResult result) =>
            {
                // Dispose runs first, destroying the UI and clearing the data. The result still
                // holds the choices because ScenarioChoicesChosenResult copied the list when it
                // was built.
                Dispose();
                chooseCallback.Call(result);
            });
        }
    }
}
