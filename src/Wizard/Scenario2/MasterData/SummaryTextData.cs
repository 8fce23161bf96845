/*
 * Parses a summary row of seven cells: section class, chapter, sub-chapter, title and three
 * summary texts.
 */
using System.Collections.Generic;

namespace Wizard.Scenario2.MasterData
{
	public class SummaryTextData
	{
		private static readonly string NO_CLASS_STRING = "0";
		
		public int? SectionClassId { get; }
		public string ChapterId { get; }
		public int? SubChapterId { get; }
		public string Title { get;  }
		public string PastSummary { get; }
		public string FirstHalfSummary { get; }
		public string SecondHalfSummary { get; }

		public SummaryTextData(IReadOnlyList<string> values)
		{
			// A class cell of "0" and an empty sub-chapter cell both become null. Otherwise the
			// cell is parsed with int.Parse, so "3" yields 3.
			SectionClassId = values[0] == NO_CLASS_STRING ? (int?) null : int.Parse(values[0]);
			ChapterId = values[1];
			SubChapterId = string.IsNullOrEmpty(values[2])  ? (int?) null : int.Parse(values[2]);
			Title = values[3];
			PastSummary = values[4];
			FirstHalfSummary = values[5];
			SecondHalfSummary = values[6];
		}
	}
}
