/*
 * Shows a set of choices and reports which one the player picked. Open builds one ChoicePlate per
 * ChoiceData in list order, lays them out with the grid and plays every plate's appear animation.
 * A click plays the decide sound, runs the disappear animation on all plates, then destroys the
 * window and raises OnEndWindow with the clicked index. Each animation coroutine counts plate
 * callbacks down to zero before it ends.
 */
#nullable enable
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;

namespace Wizard.Scenario2.Player
{
    public class ChoiceWindow : MonoBehaviour
    {
        [SerializeField]
        UIGrid _plateGrid = default!;

        [SerializeField]
        ChoicePlate _platePrefab = default!;

        /// <summary>
        /// Kept in the same order as the ChoiceData list, so a plate's position is the index
        /// reported through OnEndWindow.
        /// </summary>
        IReadOnlyList<ChoicePlate> _plates = default!;

        /// <summary>
        /// Receives the index of the picked choice within the list given to Open.
        /// </summary>
        public event System.Action<int>? OnEndWindow;

        public void Open(IReadOnlyList<ChoiceData> choiceDatas)
        {
            _plates = CreatePlates(_plateGrid.gameObject, _platePrefab, choiceDatas, (index) => OnClickPlate(index));
            // Reposition runs after every plate has been added, so the grid lays out all of them
            // at once.
            _plateGrid.Reposition();

            PlayAppearAnimation();
        }

        static ChoicePlate[] CreatePlates(GameObject parent, ChoicePlate prefab, IReadOnlyList<ChoiceData> choiceDatas, System.Action<int>? clickCallback)
        {
            // Each plate's click closure captures its own index from Select, so plate 2 reports 2.
            return choiceDatas.Select((data, index) => CreatePlate(parent, prefab, data, () => clickCallback.Call(index))).ToArray();
        }

        static ChoicePlate CreatePlate(GameObject parent, ChoicePlate prefab, ChoiceData choiceData, System.Action? clickCallback)
        {
            var plate = NGUITools.AddChild(parent, prefab.gameObject).GetComponent<ChoicePlate>();
            plate.Init(choiceData.Text, choiceData.IsChosenPast, clickCallback);
            return plate;
        }

        void OnClickPlate(int plateIndex)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);

            PlayDisappearAnimation(plateIndex, () =>
            {
                // Unity's Destroy takes effect at the end of the frame, so the OnEndWindow call on
                // the next line still runs.
                Destroy(gameObject);
                OnEndWindow.Call(plateIndex);
            });
        }

        void PlayAppearAnimation()
        {
            StartCoroutine(PlayAppearAnimationCoroutine());
        }

        IEnumerator PlayAppearAnimationCoroutine()
        {
            // Counts down as each plate reports it has appeared; with no plates the count is 0 and
            // the loop ends at once.
            int waitCount = _plates.Count;
            foreach (var plate in _plates)
            {
                plate.PlayAppearAnimation(() => waitCount--);
            }

            while (waitCount > 0)
            {
                yield return null;
            }
        }

        void PlayDisappearAnimation(int chosenIndex, System.Action finishCallback)
        {
            StartCoroutine(PlayDisappearAnimationCoroutine(chosenIndex, finishCallback));
        }

        IEnumerator PlayDisappearAnimationCoroutine(int chosenIndex, System.Action finishCallback)
        {
            int waitCount = _plates.Count;

            for (int index = 0; index < _plates.Count; index++)
            {
                // Only the plate at chosenIndex gets the grow-and-fade animation; the rest shrink
                // away.
                bool isChosen = index == chosenIndex;
                _plates[index].PlayDisappearAnimation(isChosen, () => waitCount--);
            }

            while (waitCount > 0)
            {
                yield return null;
            }

            finishCallback.Call();
        }
    }
}
