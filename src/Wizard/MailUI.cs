using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// The present box (ViewScene.Mail), opened once MailTopTask has answered: the presents
	/// waiting (Data.MailTop), one row each with its message, count and the time left to take it.
	/// </summary>
	public class MailUI : UIBase
	{
		/// <summary>One present's row.</summary>
		public class MailItem : MonoBehaviour
		{
			[SerializeField] private UILabel _labelMessage;
			[SerializeField] private UILabel _labelCount;
			[SerializeField] private TimeLeftUpdate _timeLeft;
			[SerializeField] private UIButton _receiveButton;

			public MailData Mail { get; private set; }

			public string MessageText
			{
				get { return _labelMessage.text; }
			}

			public void SetMail(MailData mail, MailUI owner)
			{
				_receiveButton.onClick.Clear();
				_receiveButton.onClick.Add(new EventDelegate(() => owner.Receive(new[] { mail.present_id })));
				Mail = mail;
				_labelMessage.text = mail.message;
				_labelCount.text = "x" + mail.reward_count;
				_timeLeft.mailData = mail;
				_timeLeft.UpdateTime();
			}
		}

		[SerializeField] private UIScrollView _scrollView;
		[SerializeField] private UIGrid _grid;
		[SerializeField] private MailItem _mailItemOriginal;
		[SerializeField] private UILabel _labelEmpty;

		private readonly List<MailItem> _items = new List<MailItem>();

		public IList<MailItem> Items
		{
			get { return _items; }
		}

		public override void onFirstStart()
		{
			IsShowFooterMenu = true;
			_mailItemOriginal.gameObject.SetActive(false);
			UIManager.GetInstance().CreateTopBar(gameObject, Data.SystemText.Get("Mail_0001"), UIManager.ViewScene.MyPage);
			base.onFirstStart();
		}

		protected override void onOpen()
		{
			base.onOpen();
			ShowPresents();
			UIManager.GetInstance().OnReadyViewScene();
		}

		private void ShowPresents()
		{
			foreach (MailItem item in _items)
			{
				// Out of the grid at once: Destroy takes it at the frame's end, after the grid has laid out the new rows.
				item.transform.SetParent(null, false);
				Destroy(item.gameObject);
			}
			_items.Clear();
			foreach (MailData mail in Data.MailTop.data.mail_data_list)
			{
				GameObject obj = NGUITools.AddChild(_grid.gameObject, _mailItemOriginal.gameObject);
				obj.SetActive(true);
				MailItem item = obj.GetComponent<MailItem>();
				item.SetMail(mail, this);
				_items.Add(item);
			}
			_grid.Reposition();
			_scrollView.ResetPosition();
			_labelEmpty.gameObject.SetActive(_items.Count == 0);
		}

		/// <summary>
		/// Receives the presents named, shows what came, and lists the box again as the server
		/// has it now.
		/// </summary>
		public void Receive(IEnumerable<long> presentIds)
		{
			bool isTutorial = Data.Load.data._userTutorial.TutorialStep != 100;
			MailReadTask task = new MailReadTask();
			task.SetParameter(presentIds, isTutorial);
			StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, code =>
			{
				foreach (MailResult result in task.Result.data.mail_result_list)
				{
					if (result.IsReceived && MyPageMenu.Instance != null)
					{
						MyPageMenu.Instance.OnReadGift();
					}
				}
				UIManager.GetInstance().UpDateRupyNum();
				UIManager.GetInstance().UpDateCrystalNum();
				DialogCreator.CreateRewardReceiveDialog(task.Result.data.total_recieve_count_list);
				MailTopTask top = GameMgr.GetIns().GetMailTopTask();
				top.SetParameter(isTutorial);
				StartCoroutine(Cute.Toolbox.NetworkManager.Connect(top, r => ShowPresents()));
			}));
		}
	}
}
