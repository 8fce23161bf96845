/*
 * Holds the user's emblem list, which stays null until it is assigned.
 */
using System.Collections.Generic;

public class EmblemInfoDetail
{
	public List<UserEmblem> user_emblem_list;
}
