using System.Collections.Generic;
using LitJson;
using Wizard;

public abstract partial class BattleManagerBase
{
	/// <summary>
	/// The values the server's missions need from a single battle ("mission_parameter" of the
	/// start response): the names it asks for, each with the value it starts from, counted up
	/// during the battle and sent back with the finish request.
	/// </summary>
	public class MissionNecessaryInformation
	{
		private readonly Dictionary<string, int> _values = new Dictionary<string, int>();

		private readonly Dictionary<string, string> _originalTargets = new Dictionary<string, string>();

		public MissionNecessaryInformation()
		{
		}

		/// <summary>
		/// An object gives name/start value pairs; an array gives names starting at 0.
		/// </summary>
		public MissionNecessaryInformation(JsonData parameter)
		{
			if (parameter == null)
			{
				return;
			}
			if (parameter.IsObject)
			{
				foreach (string key in parameter.Keys)
				{
					JsonData value = parameter[key];
					_values[key] = (value != null && (value.IsInt || value.IsLong || value.IsDouble || value.IsString)) ? value.ToInt() : 0;
					_originalTargets[key] = value != null ? value.ToString() : string.Empty;
				}
			}
			else if (parameter.IsArray)
			{
				for (int i = 0; i < parameter.Count; i++)
				{
					_values[parameter[i].ToString()] = 0;
					_originalTargets[parameter[i].ToString()] = string.Empty;
				}
			}
		}

		public IEnumerable<string> Names { get { return _values.Keys; } }

		/// <summary>The names the server asked for with the values it gave, as it gave them (a recovery records them).</summary>
		public Dictionary<string, string> GetOriginalTargetDictionary()
		{
			return new Dictionary<string, string>(_originalTargets);
		}

		/// <summary>
		/// The values at the end of the battle for the player's side. The leader's remaining life
		/// ("class_life") is read from it; the rest are the counted values.
		/// </summary>
		public Dictionary<string, int> GetMissionNecessaryInfo(BattlePlayerPair playerPair, ClassBattleCardBase playerClass)
		{
			Dictionary<string, int> info = new Dictionary<string, int>(_values);
			if (playerClass != null)
			{
				if (info.ContainsKey("class_life"))
				{
					info["class_life"] = playerClass.Life;
				}
			}
			return info;
		}
	}
}
