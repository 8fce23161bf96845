using LitJson;

namespace Wizard
{
	/// <summary>
	/// The practice mode's state as the last practice/info answer sent it ("data"), kept whole.
	/// </summary>
	public class PracticeDataMgr
	{
		private readonly JsonData _data;

		public PracticeDataMgr(JsonData data)
		{
			_data = data;
		}
	}
}
