/*
 * Holds data for removal calculation: the play tags given to the constructor, which outside code
 * cannot reassign, and a flag that starts false.
 */
using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// 除去計算用情報
	/// </summary>
	public class AIVirtualRemovalInfo
	{
	    // 最初のターゲット対象の外の選択肢があるか
	    public bool IsFirstTargetSelected;
			
		/// <summary>
		/// 出力タグ情報
		/// </summary>
		public List<AIPlayTag> Tags { get; private set; }

	    public AIVirtualRemovalInfo(List<AIPlayTag> tags)
	    {
		    Tags = tags;
		    IsFirstTargetSelected = false;
	    }
	}
}
