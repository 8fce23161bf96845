/*
 * Mail-read response: per-mail results, received reward totals, and whether unreceived presents
 * remain.
 */
using System.Collections.Generic;
using Wizard;

public class ReadMail : HeaderData
{
	public ReadMailDetail data;
}

public class ReadMailDetail
{
	public List<MailResult> mail_result_list;
	public List<ReceivedReward> total_recieve_count_list;

	public bool is_unreceived_present;
}
