/*
 * Holds played-together history entries in a list that starts empty.
 */
using System.Collections.Generic;

namespace Wizard
{
	public class PlayedTogetherInfo : HeaderData
	{
		public List<PlayedTogetherHistory> HistoryList = new List<PlayedTogetherHistory>();
	}
}
