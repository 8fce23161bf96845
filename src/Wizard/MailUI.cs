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

			public MailData Mail { get; private set; }

			public string MessageText
			{
				get { return _labelMessage.text; }
			}

			public void SetMail(MailData mail)
			{
				Mail = mail;
				_labelMessage.text = mail.message;
				_labelCount.text = "x" + mail.reward_count;
				_timeLeft.mailData = mail;
				_timeLeft.UpdateTime();
			}
		}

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
			foreach (MailItem item in _items)
			{
				Destroy(item.gameObject);
			}
			_items.Clear();
			foreach (MailData mail in Data.MailTop.data.mail_data_list)
			{
				GameObject obj = NGUITools.AddChild(_grid.gameObject, _mailItemOriginal.gameObject);
				obj.SetActive(true);
				MailItem item = obj.GetComponent<MailItem>();
				item.SetMail(mail);
				_items.Add(item);
			}
			_grid.Reposition();
			_labelEmpty.gameObject.SetActive(_items.Count == 0);
			UIManager.GetInstance().OnReadyViewScene();
		}
	}
}
