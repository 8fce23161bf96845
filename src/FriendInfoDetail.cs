/*
 * Holds friend counts and a friend list that starts empty rather than null.
 */
using System.Collections.Generic;

public class FriendInfoDetail
{
	public int friendCount;

	public int friendMaxCount;

	public List<UserFriend> friendList = new List<UserFriend>();
}
