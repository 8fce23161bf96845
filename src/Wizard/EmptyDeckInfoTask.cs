/*
 * Asks the server about empty deck slots for one format and stores the returned empty_deck_num in
 * the shared Data.EmptyDeckInfo.EmptyDeckID, so callers read the result there rather than from the
 * task.
 */
using LitJson;
using System;

namespace Wizard
{
	public class EmptyDeckInfoTask : BaseTask
	{
		public class EmptyDeckInfoTaskParam : BaseParam
		{
			public int deck_format;
		}

		public EmptyDeckInfoTask()
		{
			type = ApiType.Type.EmptyDeckInfo;
		}

		public void SetParameter(Format f)
		{
			EmptyDeckInfoTaskParam emptyDeckInfoTaskParam = new EmptyDeckInfoTaskParam();
			emptyDeckInfoTaskParam.deck_format = Data.FormatConvertApi(f);
			Params = emptyDeckInfoTaskParam;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != ReturnCodeDef.Success)
			{
				return result;
			}
			Data.EmptyDeckInfo.EmptyDeckID = ResponseData["data"]["empty_deck_num"].ToInt();
			return result;
		}
	}
}
