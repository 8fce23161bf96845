/*
 * Parses one scenario's individual parameter CSV into Id-keyed lookup tables, list-valued
 * definitions (voices, SE, movies) and an ordered list of command rows. Each row's first cell is a
 * kind number that selects a lambda from a table built in the constructor, and the remaining cells
 * are handed to that lambda. Most kinds turn their cells into a count-prefixed run of definitions
 * through CreateDefineDatas, optionally keyed by Id. Character illustrations and character effects
 * are split by file name prefix into normal and still tables, and the getters search the normal
 * table first. Every table stays null until its row has been read.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Wizard.Scenario2.MasterData
{
	public class IndividualParamMasterData
	{
		/// <summary>
		/// Illustrations whose file name starts with either of these two prefixes go into the still
		/// character table. The effect prefix below does the same for character effects.
		/// </summary>
		private static readonly string STILL_CHARA_PREFIX = "pf_st_";
		private static readonly string CUTIN_CHARA_PREFIX = "pf_ci_";
		private static readonly string STILL_CHARA_EFFECT_PREFIX = "scn_st_";

		/// <summary>
		/// This shared empty array keeps VoiceDefineDatas non-null when the data has no voice row.
		/// </summary>
		private static readonly VoiceDefineData[] NO_VOICE_DEFINE_LIST = new VoiceDefineData[0];

		private ReadOnlyDictionary<string, BgmDefineData> _bgmDefineDataDict;
		private ReadOnlyDictionary<string, EnvironmentSoundDefineData> _environmentSoundDefineDataDict;
		private IReadOnlyList<SeDefineData> _seDefineDatas;
		private ReadOnlyDictionary<string, BackgroundDefineData> _backgroundDefineDataDict;
		private ReadOnlyDictionary<string, EnvironmentEffectDefineData> _environmentEffectDefineDataDict;
		private ReadOnlyDictionary<string, CharacterDefineData> _characterDefineDataDict;
		private ReadOnlyDictionary<string, CharacterDefineData> _stillCharacterDefineDataDict;
		private ReadOnlyDictionary<string, CharacterEffectDefineData> _characterEffectDefineDataDict;
		private ReadOnlyDictionary<string, CharacterEffectDefineData> _stillCharacterEffectDefineDataDict;
		private ReadOnlyDictionary<string, _3dEffectDefineData> _3dEffectDefineDataDict;
		private IReadOnlyList<MovieDefineData> _movieDefineDatas;
		private ReadOnlyDictionary<string, MessageDefineData> _messageDefineDataDict;

		/// <summary>
		/// コマンドを構成する情報
		/// </summary>
		/// <value>コマンドを構成する情報(折り返しの空白文字列も含まれている)</value>
		public IReadOnlyList<string[]> CommandDatas { get; private set; }
		
		/// <summary>
		/// ボイスの再生定義のリスト
		/// </summary>
		/// <value>ボイスの再生定義のリスト</value>
		public IReadOnlyList<VoiceDefineData> VoiceDefineDatas { get; private set; } = NO_VOICE_DEFINE_LIST;
		
		/// <summary>
		/// インスタンスを初期化する
		/// </summary>
		/// <param name="originalData">もととなるデータ</param>
		public IndividualParamMasterData(string originalData)
		{
			// シナリオ個体パラメータの定義に対応するアクションと定義データの対応表
			var lines = Cute.Utility.ConvertCSV(originalData, true);
			// Rows of kinds 11 and 12 append here in file order, so command rows and wrap
			// placeholders keep their relative sequence.
			var commandDatas = new List<string[]>();
			// Each entry's position equals the kind number in a row's first cell, so entries must
			// stay in numeric order. When two rows share a kind, the later one replaces the table
			// built by the earlier one.
			System.Action<string[]>[] setValueAction =
			{
				// 0はコメント列なので、処理をスキップする
				values => {},
				
				// 1はBGM定義データ列
				values => _bgmDefineDataDict = CreateReadOnlyDefineDataDict(values, x => new BgmDefineData(x), x => x.Id),
				
				// 2は環境音定義データ列
				values => _environmentSoundDefineDataDict = CreateReadOnlyDefineDataDict(values, x => new EnvironmentSoundDefineData(x), x => x.Id),
				
				// 3はボイス定義データ列
				values => VoiceDefineDatas = CreateDefineDatas(values, x => new VoiceDefineData(x)),
				
				// 4はSEの定義データ列
				values => _seDefineDatas = CreateDefineDatas(values, x => new SeDefineData(x)),
				
				// 5は背景定義データ列
				values => _backgroundDefineDataDict = CreateReadOnlyDefineDataDict(values, x => new BackgroundDefineData(x), x => x.Id),
				
				// 6は人物イラスト定義データ列
				values =>
				{
					// All illustrations are keyed by Id first. Entries with either still prefix
					// are then copied out, and the rest form the normal table, so each Id lands in
					// exactly one of the two tables.
					var allCharaDict = CreateDefineDataDict(values, x => new CharacterDefineData(x), x => x.Id);
					var stillCharaDict = allCharaDict.Where(x => x.Value.FileName.StartsWith(STILL_CHARA_PREFIX) || x.Value.FileName.StartsWith(CUTIN_CHARA_PREFIX)).ToDictionary(x => x.Key, x => x.Value);
					var charaDict = allCharaDict.Where(x => !stillCharaDict.ContainsKey(x.Key)).ToDictionary(x => x.Key, x => x.Value);
					_characterDefineDataDict = ToReadOnlyDict(charaDict);
					_stillCharacterDefineDataDict = ToReadOnlyDict(stillCharaDict);
				},
				
				// 7はエフェクト定義データ列
				// 定義すべきエフェクトが環境エフェクトなのか、人物エフェクトなのか、個体パラメータXML上では区別がつかないので、
				// 一番最初の列の値にどのエフェクトかの選択肢が書いてある。
				values => 
				{
					// After the kind cell is removed, the first remaining cell chooses the effect
					// family: 0 builds environment effects and any other number builds character
					// effects. Skip(1) drops this selector so the entry count comes first for
					// CreateDefineDatas. For example, cells "0,1,e1,f1,0.5" produce one
					// environment effect with Id e1 and fade-out 0.5.
					if (int.Parse(values[0]) == 0)
					{
						// 環境エフェクトの定義データを作成
						_environmentEffectDefineDataDict = CreateReadOnlyDefineDataDict(values.Skip(1).ToArray(), x => new EnvironmentEffectDefineData(x), x => x.Id);
					}
					else
					{
						// 人物エフェクトの定義データを作成
						var allDict = CreateDefineDataDict(values.Skip(1).ToArray(), x => new CharacterEffectDefineData(x), x => x.Id);

						// Membership depends only on the file name prefix. Any effect without that
						// prefix goes to the normal effect table.
						var stillEffectDict = allDict.Where(x => x.Value.FileName.StartsWith(STILL_CHARA_EFFECT_PREFIX)).ToDictionary(x => x.Key, x => x.Value);
						var effectDict = allDict.Where(x => !stillEffectDict.ContainsKey(x.Key)).ToDictionary(x => x.Key, x => x.Value);

						_characterEffectDefineDataDict = ToReadOnlyDict(effectDict);
						_stillCharacterEffectDefineDataDict = ToReadOnlyDict(stillEffectDict);
					}
				},
				
				// 8は周辺光エフェクト定義データ列
				values => throw new System.NotImplementedException(),
				
				// 9はレターボックス定義データ列
				values => throw new System.NotImplementedException(),
				
				// 10はメッセージ定義データ列
				values => _messageDefineDataDict = CreateReadOnlyDefineDataDict(values, x => new MessageDefineData(x), x => x.Id),
				
				// 11はコマンド定義、実際にコマンドを構成する文字列の集合
				values => commandDatas.Add(values),
				
				// 12は折り返しの空白文字列
				values => commandDatas.Add(null),
				
				// 13は短距離移動フラグ列
				values => throw new System.NotImplementedException(),
				
				// 14は動画定義データ列
				values => _movieDefineDatas = CreateDefineDatas(values, x => new MovieDefineData(x)),
				
				// 15は3Dエフェクト定義データ列
				values => _3dEffectDefineDataDict = CreateReadOnlyDefineDataDict(values, x => new _3dEffectDefineData(x), x => x.Id),
			};

			foreach (var line in lines)
			{
				var values = ((System.Collections.ArrayList)line).ToArray(typeof(string)) as string[];
				
				// A kind below 0 or above 15 falls outside the action table and throws
				// IndexOutOfRangeException.
				var index = int.Parse(values[0]);
				// The kind cell is stripped before dispatch, so each lambda sees cells starting
				// from its own first column.
				var rowValues = values.Skip(1).ToArray();
				
				setValueAction[index](rowValues);
			}

			// The list is published only after every row has been processed. Null entries in it
			// stand for wrap placeholders.
			CommandDatas = commandDatas;
		}

		/// <summary>
		/// 定義データのリストを作成する
		/// </summary>
		/// <param name="values">定義を構成する文字列の集合</param>
		/// <param name="dataCreateFunc">定義データ作成の関数</param>
		/// <returns>定義データのリスト</returns>
		private static List<T> CreateDefineDatas<T>(string[] values, System.Func<string[], T> dataCreateFunc)
		{
			var dataList = new List<T>();
			// The first cell is the entry count, and the remaining cells are split into equal
			// runs. For ["2","a","x","b","y"], the count is 2 and cellsPerEntry is (5-1)/2 = 2,
			// giving ["a","x"] and ["b","y"]. Integer division drops leftover cells at the end,
			// and a count of 0 makes the division throw DivideByZeroException.
			var entryCount = int.Parse(values[0]);
			var cellsPerEntry = (values.Length - 1) / entryCount;
			for (int i = 0; i < entryCount; i++)
			{
				var defineDataValues = values.Skip(1 + i * cellsPerEntry).Take(cellsPerEntry).ToArray();
				var defineData = dataCreateFunc(defineDataValues);
				dataList.Add(defineData);
			}
			
			return dataList;
		}

		/// <summary>
		/// 読み取り専用の定義データディクショナリを作成する
		/// </summary>
		/// <param name="values">定義を構成する文字列の集合</param>
		/// <returns>定義データディクショナリ(キー：定義ID、値：定義データ)</returns>
		private static ReadOnlyDictionary<string, T> CreateReadOnlyDefineDataDict<T>(string[] values, System.Func<string[], T> dataCreateFunc, System.Func<T, string> dataIdGetFunc)
		{
			return ToReadOnlyDict(CreateDefineDataDict(values, dataCreateFunc, dataIdGetFunc));
		}
		
		/// <summary>
		/// 定義データディクショナリを作成する
		/// </summary>
		/// <param name="values">定義を構成する文字列の集合</param>
		/// <param name="dataCreateFunc">定義データ作成の関数</param>
		/// <returns>定義データディクショナリ(キー：定義ID、値：定義データ)</returns>
		private static Dictionary<string, T> CreateDefineDataDict<T>(string[] values, System.Func<string[], T> dataCreateFunc, System.Func<T, string> dataIdGetFunc)
		{
			// Keys come from dataIdGetFunc, so two entries with the same Id make ToDictionary
			// throw ArgumentException.
			return CreateDefineDatas(values, dataCreateFunc).ToDictionary(x => dataIdGetFunc(x), x => x);
		}

		/// <summary>
		/// 読み取り専用ディクショナリに変換する
		/// </summary>
		/// <param name="dict">もとになるディクショナリ</param>
		/// <returns>読み取り専用ディクショナリ</returns>
		private static ReadOnlyDictionary<T, U> ToReadOnlyDict<T, U>(Dictionary<T, U> dict)
		{
			// ReadOnlyDictionary wraps the given dictionary without copying it, so later changes
			// to dict would show through the wrapper.
			return new ReadOnlyDictionary<T, U>(dict);
		}

		/// <summary>
		/// BGM定義データを取得する
		/// </summary>
		/// <param name="defineId">定義ID</param>
		/// <returns>BGM定義データ</returns>
		public BgmDefineData GetBgmDefineData(string defineId)
		{
			// This uses the indexer, so an unknown Id throws KeyNotFoundException, and calling
			// before the BGM row was read throws NullReferenceException. The other single-table
			// getters behave the same way.
			return _bgmDefineDataDict[defineId];
		}

		/// <summary>
		/// 環境音定義データを取得する
		/// </summary>
		/// <param name="defineId">定義ID</param>
		/// <returns>環境音定義データ</returns>
		public EnvironmentSoundDefineData GetEnvironmentSoundDefineData(string defineId)
		{
			return _environmentSoundDefineDataDict[defineId];
		}

		/// <summary>
		/// 背景定義データを取得する
		/// </summary>
		/// <param name="defineId">定義ID</param>
		/// <returns>背景定義データ</returns>
		public BackgroundDefineData GetBackgroundDefineData(string defineId)
		{
			return _backgroundDefineDataDict[defineId];
		}

		/// <summary>
		/// 環境エフェクト定義データを取得する
		/// </summary>
		/// <param name="defineId">定義ID</param>
		/// <returns>環境エフェクト定義データ</returns>
		public EnvironmentEffectDefineData GetEnvironmentEffectDefineData(string defineId)
		{
			return _environmentEffectDefineDataDict[defineId];
		}

		/// <summary>
		/// 人物定義データを取得する
		/// </summary>
		/// <param name="defineId">定義ID</param>
		/// <param name="isStill">立ち絵かどうかを返す参照</param>
		/// <returns>人物定義データ</returns>
		public CharacterDefineData GetCharacterDefineData(string defineId, out bool isStill)
		{
			CharacterDefineData characterDefineData;
			// The normal table is checked first. If the Id is absent there, isStill is set to true
			// and the still table is indexed, which throws KeyNotFoundException when the Id is in
			// neither table.
			if (_characterDefineDataDict.TryGetValue(defineId, out characterDefineData))
			{
				isStill = false;
				return characterDefineData;
			}
			else
			{
				isStill = true;
				return _stillCharacterDefineDataDict[defineId];
			}
		}

		/// <summary>
		/// 人物エフェクト定義データを取得する
		/// </summary>
		/// <param name="defineId">定義ID</param>
		/// <param name="isStill">立ち絵かどうかを返す参照</param>
		/// <returns>人物エフェクト定義データ</returns>
		public CharacterEffectDefineData GetCharacterEffectDefineData(string defineId, out bool isStill)
		{
			CharacterEffectDefineData characterEffectDefineData;
			// This is the same two-step lookup used for characters: normal effects first, then
			// still effects, with isStill reporting which table answered.
			if (_characterEffectDefineDataDict.TryGetValue(defineId, out characterEffectDefineData))
			{
				isStill = false;
				return characterEffectDefineData;
			}
			else
			{
				isStill = true;
				return _stillCharacterEffectDefineDataDict[defineId];
			}
		}

		/// <summary>
		/// 3Dエフェクト定義データを取得する
		/// </summary>
		/// <param name="defineId">定義ID</param>
		/// <returns>3Dエフェクト定義データ</returns>
		public _3dEffectDefineData Get3dEffectDefineData(string defineId)
		{
			return _3dEffectDefineDataDict[defineId];
		}

		/// <summary>
		/// メッセージ定義データを取得する
		/// </summary>
		/// <param name="defineId">定義ID</param>
		/// <returns>メッセージ定義データ</returns>
		public MessageDefineData GetMessageDefineData(string defineId)
		{
			return _messageDefineDataDict[defineId];
		}
	}
}
