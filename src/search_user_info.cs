/*
 * User search response holding one user; Initizalize swaps in an empty detail whose user is null.
 */
using Wizard;

public class SearchUserInfo : HeaderData
{
	public SearchUserInfoDetail data;

    public void Initizalize()
    {
        this.data = new SearchUserInfoDetail();
    }
}

public class SearchUserInfoDetail
{
    /// <summary>
    /// ユーザ情報
    /// </summary>
    public UserFriend user;
}
