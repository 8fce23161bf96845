/*
 * Builds a ConventionInfo list from a JSON array, with one entry per element.
 */
using System.Collections.Generic;
using LitJson;

public class ConventionList
{
	public List<ConventionInfo> List { get; private set; }

	public void Parse(JsonData data)
	{
		// A new list is made on each call, so a second Parse discards any earlier entries.
		List = new List<ConventionInfo>();
		for (int i = 0; i < data.Count; i++)
		{
			List.Add(new ConventionInfo(data[i]));
		}
	}
}
