using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// プレゼントボックス TOP画面 タスククラス
	/// </summary>
	public class MailTopTask : Wizard.BaseTask
	{
		/// <summary>
		/// Returns the page number of the last page of mail read
		/// Will be NULL if this task is not complete
		/// </summary>
		public int? LastPageRead { get; private set; }
		
		/// <summary>
		/// Return the server time of when the response was recieved
		/// </summary>
		public long ServerTime { get; private set; }
		
		/// <summary>
		/// Returns the Unity real time when the task response was recieved 
		/// </summary>
		public long RequestTime { get; private set; }

		/// <summary>
		/// The page ready for the next request
		/// </summary>
		private int? _pageRequested;
		
		/// <summary>
		/// Whether or not to reset all mail from the given page and onwards
		/// </summary>
		private bool _resetData;

		/// <summary>
		/// Whether the tutorial mail is requested
		/// </summary>
		private bool _isTutorial;
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public MailTopTask()
		{
			type = ApiType.Type.MailTop;
			// Null means no page has been parsed yet, so SetParameterToNextPage falls back to the
			// first page.
			LastPageRead = null;
		}
		
		/// <summary>
		/// Marks the first page as both requested and last read
		/// </summary>
		public void SetToFirstPage()
		{
			// This sets neither Params nor _resetData, so stored mail is not cleared by it.
			_pageRequested = 1;
			LastPageRead = 1;
		}
		
		/// <summary>
		/// Fetch the first page of mail
		/// </summary>
		public void SetParameter(bool isTutorial)
		{
			_isTutorial = isTutorial;
			// The tutorial flag is kept so that the first-page fallback reuses the same API type.
			type = isTutorial ? ApiType.Type.GetTutorialMail : ApiType.Type.MailTop;
			_pageRequested = 1;
			// Data is reset only on a first-page request, so later pages append to the lists.
			_resetData = true;
			MailTopTaskParam param = new MailTopTaskParam();
			param.page = _pageRequested.Value;
			this.Params = param;
		}

		/// <summary>
		/// Will set the parameters for the next page of mail, relative to the last page read,
		/// or for the first page if no page was read yet
		/// </summary>
		public void SetParameterToNextPage()
		{
			if (LastPageRead.HasValue)
			{
				// The next page is one past the last page read, e.g. 2 gives 3. The reset flag is
				// left as it is.
				_pageRequested = LastPageRead.Value + 1;
				MailTopTaskParam param = new MailTopTaskParam();
				param.page = _pageRequested.Value;
				this.Params = param;

				return;
			}

			SetParameter(_isTutorial);
		}

		/// <summary>
		/// Parses the server response
		/// </summary>
		protected override int Parse()
		{
			var result = base.Parse();
			if (result != ReturnCodeDef.Success)
			{
				return result;
			}

			// The page advances only on success, so after a failure a retry asks for the same
			// page.
			LastPageRead = _pageRequested;

			if (_resetData)
			{
				Data.MailTop.data = new MailDataDetail();
				Data.MailTop.data.mail_data_list = new List<MailData>();
				Data.MailTop.data.mail_history_list = new List<MailData>();
				Data.MailTop.data.limitOverPresentDeleted = false;
				// The flag is cleared so that following pages append instead of resetting.
				_resetData = false;
			}
			
			ServerTime = ResponseData["data_headers"]["servertime"].ToLong();
			// Real time since startup is truncated to whole seconds.
			RequestTime = (long)UnityEngine.Time.realtimeSinceStartup;

			var jmail = ResponseData["data"]["present_list"];
			for (int i = 0; i < jmail.Count; i++)
			{
				var mail = new MailData(jmail[i]);
				Data.MailTop.data.mail_data_list.Add(mail);
			}

			var jmailHistory = ResponseData["data"]["present_history_list"];
			for (int i = 0; i < jmailHistory.Count; i++)
			{
				var mail = new MailData(jmailHistory[i]);
				Data.MailTop.data.mail_history_list.Add(mail);
			}

			// Any entry sets the flag, but the entries themselves are not stored. The flag is
			// cleared only by a page-one reset.
			if (ResponseData["data"]["limit_over_present_list"].Count > 0)
			{
				Data.MailTop.data.limitOverPresentDeleted = true;
			}

			return result;
		}
		
		/// <summary>
		/// パラメータ
		/// </summary>
		public class MailTopTaskParam : Wizard.BaseParam
		{
			public int page;
		}
	}
}
