/*
 * Loads the master data a scenario needs and exposes each set as a parsed object. A difference
 * list is loaded first, but only when neither the text language nor the sound/movie language is
 * Japanese; otherwise it is built from an empty string. Each param handle is flagged by whether
 * that list contains its id. All six handles are then loaded together and their text is parsed
 * into the properties, which are only assigned once InitCoroutine reaches its end.
 */
using System;
using System.Collections;
using Wizard.Scenario2.Resource;

namespace Wizard.Scenario2.MasterData {
	public class MasterDataManager {
		public CommonParamMasterData CommonParamMasterData { get; private set; }
		public BackgroundShakeParamMasterData BackgroundShakeParamMasterData { get; private set; }

		public IndividualParamMasterData IndividualParamMasterData { get; private set; }

		public SummaryTextMasterData SummaryTextMasterData { get; private set; }

		public CharacterNameTextMasterData CharacterNameTextMasterData { get; private set; }
		public IndividualTextMasterData IndividualTextMasterData { get; private set; }

		private static readonly string DIFF_PARAM_LIST_MASTER_ID = "list";
		private static readonly string COMMON_PARAM_MASTER_ID = "common";
		private static readonly string BG_SHAKE_PARAM_MASTER_ID = "swing_bg";
		private static readonly string SUMMARY_TEXT_MASTER_ID = "summary";
		private static readonly string CHARA_NAME_TEXT_MASTER_ID = "name";


		/// <summary>
		/// Callers must let this coroutine finish before reading any property; until then each
		/// property keeps its previous value.
		/// </summary>
		public IEnumerator InitCoroutine(ResourceManager resourceManager, ScenarioInfo scenarioInfo)
		{
			DifferenceParamListMasterData differenceParamList = null;
			
			// The list must be loaded before the handles are built, because each param handle's
			// second argument comes from differenceParamList.Contains.
			yield return GetDifferenceParamListCoroutine(resourceManager, result => differenceParamList = result);

			var scenarioMasterId = scenarioInfo.ScenarioId;
			var commonParamHandle = new ParamMasterHandle(MasterDataManager.COMMON_PARAM_MASTER_ID, differenceParamList.Contains(MasterDataManager.COMMON_PARAM_MASTER_ID));
			var bgShakeParamHandle = new ParamMasterHandle(MasterDataManager.BG_SHAKE_PARAM_MASTER_ID, differenceParamList.Contains(MasterDataManager.BG_SHAKE_PARAM_MASTER_ID));
			// The individual param master and the individual text master both use the scenario id
			// as their id.
			var individualParamHandle = new ParamMasterHandle(scenarioMasterId, differenceParamList.Contains(scenarioMasterId));
			// Summary text is looked up per section: a section id of 3 gives the id "summary_3".
			var summaryTextHandle = new TextMasterHandle(string.Format("{0}_{1}", MasterDataManager.SUMMARY_TEXT_MASTER_ID, scenarioInfo.SectionId));
			var charaNameTextHandle = new TextMasterHandle(MasterDataManager.CHARA_NAME_TEXT_MASTER_ID);
			var individualTextHandle = new TextMasterHandle(scenarioMasterId);

			var handles = new IResourceHandle[]
			{
				commonParamHandle,
				bgShakeParamHandle,
				individualParamHandle,
				summaryTextHandle,
				charaNameTextHandle,
				individualTextHandle
			};

			// A single load call covers all handles, so every text is ready before the parsing
			// below.
			yield return resourceManager.LoadSyncCoroutine(handles);
			
			this.CommonParamMasterData = new CommonParamMasterData(commonParamHandle.GetText());
			this.BackgroundShakeParamMasterData = new BackgroundShakeParamMasterData(bgShakeParamHandle.GetText());
			this.IndividualParamMasterData = new IndividualParamMasterData(individualParamHandle.GetText());
			// Summary rows are filtered to the scenario's section class id while parsing.
			this.SummaryTextMasterData = new SummaryTextMasterData(summaryTextHandle.GetText(), scenarioInfo.SectionClassId);
			this.CharacterNameTextMasterData = new CharacterNameTextMasterData(charaNameTextHandle.GetText());
			this.IndividualTextMasterData = new IndividualTextMasterData(individualTextHandle.GetText());
		}

		static IEnumerator GetDifferenceParamListCoroutine(ResourceManager resourceManager, Action<DifferenceParamListMasterData> finishCallback)
		{
			// Both language checks must be non-Japanese for the list to be fetched; if either
			// setting is Japanese, the else branch is used.
			if (Cute.CustomPreference.GetTextLanguage() != Global.LANG_TYPE.Jpn.ToString() && Cute.CustomPreference.GetSoundMovieLanguage() != Global.LANG_TYPE.Jpn.ToString())
			{
				// The list's own handle is always created with its second argument set to true.
				var handle = new ParamMasterHandle(MasterDataManager.DIFF_PARAM_LIST_MASTER_ID, true);
				yield return resourceManager.LoadSyncCoroutine(handle);
				// The result is returned through a callback because a coroutine cannot return a
				// value.
				finishCallback(new DifferenceParamListMasterData(handle.GetText()));
			}
			else
			{
				finishCallback(new DifferenceParamListMasterData(""));
			}
		}
	}
}
