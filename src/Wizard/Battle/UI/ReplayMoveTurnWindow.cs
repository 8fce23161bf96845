/*
 * Turn-picking window for replays. The window is fixed at WINDOW_POS, fades and slides in when
 * Show is called, and a click on the background asks the replay battle manager to close it.
 * AdjustScrollPosition scrolls the turn list so the current turn sits near the middle.
 */
using UnityEngine;

namespace Wizard.Battle.UI
{
    public class ReplayMoveTurnWindow : MonoBehaviour
    {
		/// <summary>ウィンドウポジション</summary>
		private static readonly Vector3 WINDOW_POS = new Vector3(170, -80, 0f);
		/// <summary>メインパネル</summary>
		[SerializeField]
		private UIPanel _mainPanel;

		/// <summary>内部パネル</summary>
		[SerializeField]
		public GameObject InnerPanel;

		/// <summary>背景</summary>
		[SerializeField]
		private UIButton _bg = null;

        [SerializeField]
		private UIScrollBar _scrollBar;

		void Awake()
		{
			_mainPanel.transform.localPosition = WINDOW_POS;
		}

		void Start()
		{
			UIManager.GetInstance().AttachAtlas(gameObject, true);

			_bg.onClick.Add(new EventDelegate(() =>
			{
				(BattleManagerBase.GetIns() as NewReplayBattleMgr).SetActiveMoveTurnDialog(false);
			}));
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public void Show()
		{
			_mainPanel.alpha = 0f;
			TweenAlpha.Begin(_mainPanel.gameObject, 0.3f, 1f);
			_mainPanel.transform.localPosition = WINDOW_POS;

			// The panel starts 5 units below WINDOW_POS and eases up into place over 0.3 seconds
			// while it fades in.
			iTween.MoveFrom(_mainPanel.gameObject, iTween.Hash("y", WINDOW_POS.y - 5.0f, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		}

		public void AdjustScrollPosition(int currentTurn,int allTurn)
        {
			// With fewer than 8 turns every turn fits in view, so the scroll stays where it is.
			if (allTurn < 8)
			{
				//表示しきれる場合は何もしない
				return;
			}

			//前後表示の数
			var displayNumber = 3;

			if (currentTurn <= displayNumber)
			{
				_scrollBar.value = 0;
				return;
			}

			if( currentTurn > allTurn - displayNumber )
            {
				_scrollBar.value = 1;
				return;
			}

			// Maps turns 4 through allTurn-3 onto 0..1. For example, with allTurn 20 and
			// currentTurn 10 the value is 6/13, about 0.46. At currentTurn 17 it is 13/13 = 1,
			// which matches the upper clamp. Since allTurn is at least 8 here, the divisor is at
			// least 1.
			float value = (float)(currentTurn - displayNumber - 1) / ((allTurn - displayNumber * 2) - 1);

			_scrollBar.value = value;
		}

		public void Hide()
        {
			// Only the movement tween is stopped; the window is not deactivated here.
			iTween.Stop(_mainPanel.gameObject);
        }
	}
}
