/*
 * Four draft requests share one parser. Each constructor fixes the API type and starts with empty
 * parameters, and the set tasks replace those parameters with a class, chaos or card choice before
 * sending. On success every answer is read by the base Parse. Only keys present as objects are
 * rebuilt, so an answer holding just a new card offer keeps the class and deck already stored.
 */
using LitJson;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick;

namespace Wizard
{
	/// <summary>
	/// A step of the colosseum's two-pick draft: what the answer holds of the draft (candidate
	/// classes or leaders, the deck so far, the offered card sets) replaces that part of
	/// Data.ArenaData.ColosseumData.TwoPickData.
	/// </summary>
	public abstract class ColosseumTwoPickTaskBase : BaseTask
	{
		/// <summary>
		/// Params starts empty so the init and card-get tasks, which have no SetParameter, can be
		/// sent as they are.
		/// </summary>
		protected ColosseumTwoPickTaskBase(ApiType.Type apiType)
		{
			type = apiType;
			Params = new BaseParam();
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != ReturnCodeDef.Success)
			{
				return result;
			}
			JsonData data = ResponseData["data"];
			// TwoPickData is changed in place; each present key replaces its part with a newly
			// built object rather than merging into the old one.
			ArenaColosseum.ColosseumTwoPickData twoPick = Data.ArenaData.ColosseumData.TwoPickData;
			JsonData value;
			if (data.TryGetValue("candidate_class", out value) && value != null && value.IsObject)
			{
				twoPick.CandidateClass = new CandidateClass(value);
			}
			if (data.TryGetValue("candidate_chaos", out value) && value != null && value.IsObject)
			{
				twoPick.CandidateChaos = new CandidateChaos(value);
			}
			if (data.TryGetValue("candidate_card", out value) && value != null && value.IsObject)
			{
				twoPick.CandidateCard = new CandidateCardInfo(value);
			}
			if (data.TryGetValue("deck", out value) && value != null && value.IsObject)
			{
				twoPick.DeckData = new Deck(value);
			}
			return result;
		}
	}

	public class ColosseumTwoPickClassInitTask : ColosseumTwoPickTaskBase
	{
		public ColosseumTwoPickClassInitTask() : base(ApiType.Type.ColosseumTwoPickClassInit) { }
	}

	public class ColosseumTwoPickCardGetTask : ColosseumTwoPickTaskBase
	{
		public ColosseumTwoPickCardGetTask() : base(ApiType.Type.ColosseumTwoPickCardGet) { }
	}

	public class ColosseumTwoPickClassSetTask : ColosseumTwoPickTaskBase
	{
		public class ClassSetParam : BaseParam
		{
			public int class_id;
		}

		public class ChaosSetParam : BaseParam
		{
			public int chaos_id;
		}

		public ColosseumTwoPickClassSetTask() : base(ApiType.Type.ColosseumTwoPickClassSet) { }

		public void SetParameter(int classId)
		{
			Params = new ClassSetParam { class_id = classId };
		}

		/// <summary>
		/// This sends chaos_id instead of class_id; since each call replaces Params, only the last
		/// SetParameter call counts.
		/// </summary>
		public void SetParameterForChaos(int chaosId)
		{
			Params = new ChaosSetParam { chaos_id = chaosId };
		}
	}

	public class ColosseumTwoPickCardSetTask : ColosseumTwoPickTaskBase
	{
		public class CardSetParam : BaseParam
		{
			public int selected_id;
		}

		public ColosseumTwoPickCardSetTask() : base(ApiType.Type.ColosseumTwoPickCardSet) { }

		public void SetParameter(int selectedId)
		{
			Params = new CardSetParam { selected_id = selectedId };
		}
	}
}
