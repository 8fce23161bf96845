/*
 * Holds data with no logic of its own; both lists start empty rather than null, so they can be
 * iterated at once.
 */
using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// プレゼントボックスの中身 (Data.MailTop.data): 受け取れるプレゼント、受け取り履歴、
	/// 上限を超えて削除されたプレゼントがあったか。MailTopTask がページごとに足していく。
	/// </summary>
	public class MailDataDetail
	{
		public List<MailData> mail_data_list = new List<MailData>();

		public List<MailData> mail_history_list = new List<MailData>();

		public bool limitOverPresentDeleted;
	}
}
