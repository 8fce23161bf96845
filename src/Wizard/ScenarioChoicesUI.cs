/*
 * Builds one plate per choice inside a grid, lays them out and fades them all in. Clicking a plate
 * fades every plate out, with the chosen one growing. Once the chosen plate's fade ends, the
 * choice's own callback runs and the caller receives a result holding the list and the index.
 * Every plate's collider turns off as the fade-out starts, so only the first click counts.
 */
using System;
using System.Collections.Generic;
using Cute;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// シナリオ選択肢のUIクラス
    /// </summary>
    public class ScenarioChoicesUI : MonoBehaviour
    {
        /// <summary> 選択肢を生成するグリッド </summary>
        [SerializeField] UIGrid _platesGrid;
        /// <summary> 選択肢のプレートのプレハブ </summary>
        [SerializeField] ScenarioChoicePlate _choicePlatePrefab;
        /// <summary> 生成した選択肢の一覧 </summary>
        List<ScenarioChoicePlate> _plates;

        public void Init(IReadOnlyList<ScenarioChoiceData> choiceDataList, Action<ScenarioChoicesChosenResult> chooseCallback)
        {
            CreateChoicePlates(choiceDataList, chooseCallback);
            // Reposition runs after all the plates have been added, so the grid lays out the full
            // set in one pass.
            _platesGrid.Reposition();

            FadeinChoicePlates();
        }


        void CreateChoicePlates(IReadOnlyList<ScenarioChoiceData> choiceDataList, Action<ScenarioChoicesChosenResult> chooseCallback)
        {
            _plates = new List<ScenarioChoicePlate>();

            for (int i = 0; i < choiceDataList.Count; i++)
            {
                // The index is passed into a method, so each closure captures its own chosenIndex
                // instead of a shared loop variable.
                Action onChoose = CreateChooseAction(choiceDataList, i, chooseCallback);

                var choiceData = choiceDataList[i];
                var plate = CreateChoicePlate(choiceData.Text, choiceData.IsChosenPast, onChoose);
                _plates.Add(plate);
            }
        }


        ScenarioChoicePlate CreateChoicePlate(string choiceText, bool isChosenPast, Action onChoose)
        {
            var plate = NGUITools.AddChild(_platesGrid.gameObject, _choicePlatePrefab.gameObject).GetComponent<ScenarioChoicePlate>();
            plate.Init(choiceText, isChosenPast, onChoose);
            return plate;
        }


        Action CreateChooseAction(IReadOnlyList<ScenarioChoiceData> choiceDataList, int chosenIndex, Action<ScenarioChoicesChosenResult> chooseCallback)
        {
            return () =>
            {
                FadeoutChoicePlates(chosenIndex, () =>
                {
                    // The choice's own callback runs before the caller's result callback. The data
                    // is read from the list here, before the manager's Dispose clears it.
                    choiceDataList[chosenIndex].ChooseCallback.Call();
                    var result = new ScenarioChoicesChosenResult(choiceDataList, chosenIndex);
                    chooseCallback.Call(result);
                });
            };
        }


        void FadeinChoicePlates()
        {
            _plates.ForEach(plate => plate.Fadein());
        }


        void FadeoutChoicePlates(int chosenIndex, Action finishCallback)
        {
            for (int i = 0; i < _plates.Count; i++)
            {
                if (i == chosenIndex)
                {
                    // Only the chosen plate carries finishCallback, so completion follows its
                    // fade. The other plates use the same duration and finish at about the same
                    // time.
                    _plates[i].FadeoutWhenChosen(finishCallback);
                }
                else
                {
                    _plates[i].Fadeout();
                }
            }
        }
    }
}
