/*
 * Parses summary CSV text into rows, keeps only rows whose section class id equals the one given
 * (null matches null), and finds a row by chapter and sub-chapter.
 */
using System.Collections.Generic;
using System.Linq;

namespace Wizard.Scenario2.MasterData
{
	public class SummaryTextMasterData
	{
		private readonly IReadOnlyList<SummaryTextData> _datas;

		public SummaryTextMasterData(string originalData, int? sectionClassId)
		{
			this._datas = SummaryTextMasterData.CreateDatas(originalData, sectionClassId);
		}

		static List<SummaryTextData> CreateDatas(string originalData, int? sectionClassId)
		{
			var result = new List<SummaryTextData>();
			var rawList = Cute.Utility.ConvertCSV(originalData, true);

			foreach (System.Collections.ArrayList rawData in rawList) {
				var data = new SummaryTextData((string[])rawData.ToArray(typeof(string)));

				if (data.SectionClassId == sectionClassId) {
					result.Add(data);
				}
			}

			return result;
		}

		public SummaryTextData GetData(string chapterId)
		{
			return this.GetData(chapterId, null);
		}

		public SummaryTextData GetData(string chapterId, int? subChapterId)
		{
			// SUB_CHAPTER_ALL is mapped to null, so a whole-chapter lookup finds the row without a
			// sub-chapter id, as the one-argument overload does.
			if (subChapterId == StoryChapterData.SUB_CHAPTER_ALL) subChapterId = null;
			
			// Returns the first matching row, or null when none matches.
			return _datas.FirstOrDefault(x => x.ChapterId == chapterId && x.SubChapterId == subChapterId);
		}
	}
}
