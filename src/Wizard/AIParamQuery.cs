using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// Small list helpers of the AI's queries.
	/// </summary>
	public static class AIParamQuery
	{
		/// <summary>
		/// Adds the element to the list, making the list when it is null (so a list stays null
		/// until it gets its first element); with isUnique an element already held is not added
		/// again.
		/// </summary>
		public static List<T> AddElementToList<T>(T element, List<T> list, bool isUnique)
		{
			if (list == null)
			{
				list = new List<T>();
			}
			if (!isUnique || !list.Contains(element))
			{
				list.Add(element);
			}
			return list;
		}
	}
}
