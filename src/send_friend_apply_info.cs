/*
 * Response for sent friend applications, with remaining and maximum send counts; Initizalize
 * replaces data with a fresh detail whose list starts empty and whose counts are zero.
 */
using System.Collections.Generic;
using Wizard;

public class SendFriendApplyInfo : HeaderData
{
	public SendFriendApplyInfoDetail data;

    public void Initizalize()
    {
        this.data = new SendFriendApplyInfoDetail();
    }
}

public class SendFriendApplyInfoDetail
{

	public List<FriendApply> applyList = new List<FriendApply>();

    /// <summary>
    /// 残り申請可能件数
    /// </summary>
    public int remainingApplyCount;

    /// <summary>
    /// 友達申請可能な件数
    /// </summary>
    public int sendApplyMaxCount;
}
