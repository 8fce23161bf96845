/*
 * Holds the user's degree list, which stays null until it is assigned.
 */
using System.Collections.Generic;

public class DegreeInfoDetail
{
	public List<UserDegree> user_degree_list;
}
