using System;
using UnityEngine;

namespace Wizard.Battle.Mulligan
{
    /// <summary>
    /// The mulligan screen (Prefab/UI/MulliganInfo): title, centre buttons, the timer and the two
    /// keep zones the first draws are laid out in.
    /// </summary>
    public class MulliganInfoControl : MonoBehaviour
    {
        public enum ViewType
        {
            Player,
            Watch,
        }

        /// <summary>Seconds the player has to choose.</summary>
        public const float MULLIGAN_TIME = 30f;

        /// <summary>Distance between two cards laid out in a keep zone.</summary>
        public const float CARD_INTERVAL = 220f;

        /// <summary>How far a card to be swapped is raised above its keep slot.</summary>
        public const float ABANDON_OFFSET_Y = 120f;

        public GameObject PlayerKeepZone;
        public GameObject OpponentKeepZone;
        public GameObject MulliganTitle;
        public GameObject MulliganCenterUI;
        public GameObject MulliganOpponentCenterUI;
        public GameObject TimerUI;

        public ViewType CurrentViewType { get; private set; }
        public bool IsPlayerReady { get; private set; }
        public bool IsTimerRunning { get; private set; }
        public float RemainTime { get; private set; } = MULLIGAN_TIME;

        /// <summary>Raised once when the timer reaches zero.</summary>
        public event Action OnTimeUp;

        public void Show(ViewType viewType)
        {
            CurrentViewType = viewType;
            gameObject.SetActive(true);
            SetActive(MulliganTitle, true);
            // A watcher decides nothing, so no timer is shown to them.
            SetActive(TimerUI, viewType == ViewType.Player);
        }

        public void ShowMulliganUI()
        {
            SetActive(MulliganCenterUI, true);
            SetActive(MulliganOpponentCenterUI, true);
        }

        public void ShowTimerUI()
        {
            if (CurrentViewType == ViewType.Player)
                SetActive(TimerUI, true);
        }

        public void HideMulliganTitle()
        {
            SetActive(MulliganTitle, false);
        }

        public void HideMulliganCenterUI()
        {
            SetActive(MulliganCenterUI, false);
            SetActive(TimerUI, false);
        }

        public void HideMulliganOpponentCenterUI()
        {
            SetActive(MulliganOpponentCenterUI, false);
        }

        /// <summary>The player has submitted: the centre buttons go away and the timer stops.</summary>
        public void SetPlayerReady()
        {
            IsPlayerReady = true;
            StopTimer();
            SetActive(MulliganCenterUI, false);
        }

        public void StartTimer()
        {
            IsTimerRunning = true;
        }

        public void StopTimer()
        {
            IsTimerRunning = false;
        }

        /// <summary>Gives the player more time (recovery: time lost while disconnected).</summary>
        public void SetExtendTime(float extendTime)
        {
            RemainTime = Mathf.Max(0f, RemainTime + extendTime);
        }

        /// <summary>Counts the timer down; OnTimeUp is raised when it runs out.</summary>
        public void UpdateTimer(float dt)
        {
            if (!IsTimerRunning)
                return;
            RemainTime = Mathf.Max(0f, RemainTime - dt);
            if (RemainTime <= 0f)
            {
                IsTimerRunning = false;
                if (OnTimeUp != null)
                    OnTimeUp();
            }
        }

        /// <summary>Local position of the slot <paramref name="index"/> in a keep zone of <paramref name="count"/> cards.</summary>
        public static Vector3 GetSlotPosition(int index, int count, bool isAbandon)
        {
            float x = (index - (count - 1) * 0.5f) * CARD_INTERVAL;
            return new Vector3(x, isAbandon ? ABANDON_OFFSET_Y : 0f, 0f);
        }

        private static void SetActive(GameObject obj, bool active)
        {
            if (obj != null)
                obj.SetActive(active);
        }
    }
}
