/*
 * Response listing received friend applications; Initizalize replaces data with an empty detail
 * whose list starts empty, not null.
 */
using System.Collections.Generic;
using Wizard;

public class ReceiveFriendApplyInfo : HeaderData
{
	public ReceiveFriendApplyInfoDetail data;

    public void Initizalize()
    {
        this.data = new ReceiveFriendApplyInfoDetail();
    }
}

public class ReceiveFriendApplyInfoDetail
{
	public List<FriendApply> applyList = new List<FriendApply>();

    /// <summary>
    /// すぐに達成できる友達申請の件数
    /// </summary>
    public int approveApplyCount;
}
