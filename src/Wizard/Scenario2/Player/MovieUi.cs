/*
 * Turns clicks on the movie skip button into the OnClickMovieSkipButton event, wired once in
 * Awake.
 */
using System;
using Cute;
using UnityEngine;

namespace Wizard.Scenario2.Player
{
    public class MovieUi : MonoBehaviour
    {
        public event Action OnClickMovieSkipButton;

        [SerializeField]
        private UIButton _movieSkipButton;

        private void Awake()
        {
#pragma warning disable CS0618
            EventDelegate.Set(_movieSkipButton.onClick, () => OnClickMovieSkipButton.Call());
#pragma warning restore CS0618
        }
    }
}
