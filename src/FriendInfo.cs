/// <summary>
/// Wraps friend details, and Initialize replaces them with an empty FriendInfoDetail.
/// </summary>
public class FriendInfo : HeaderData
{
	public FriendInfoDetail data;

	public void Initialize()
	{
		data = new FriendInfoDetail();
	}
}
