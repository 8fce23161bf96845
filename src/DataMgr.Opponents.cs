using System;
using System.Collections.Generic;
using UnityEngine;
using Wizard;

/// <summary>
/// One voice line of a leader skin for an emotion: the voice id, and the one the evolved skin
/// says when it differs.
/// </summary>
public class EmotionVoiceData
{
	public string VoiceId { get; private set; }
	public string EvolvedVoiceId { get; private set; }

	public EmotionVoiceData(string voiceId, string evolvedVoiceId)
	{
		VoiceId = voiceId ?? string.Empty;
		EvolvedVoiceId = evolvedVoiceId ?? string.Empty;
	}

	public string GetVoiceId(bool isEvolved)
	{
		return isEvolved && !string.IsNullOrEmpty(EvolvedVoiceId) ? EvolvedVoiceId : VoiceId;
	}
}

/// <summary>
/// DataMgr's data of both sides of the battle being set up besides the leader: sub class,
/// sleeve, My Rotation, the two pick format and deck, the 3D field, the story's BGM and enemy,
/// the quest; and the leader skins' kinds and voice lines, read from the skin master.
/// </summary>
public partial class DataMgr
{
	//! The sub class id of a deck without one (neutral).
	public const int NO_SUB_CLASS_ID = 10;
	//! Frames the leader's evolution takes on a skin that changes when evolving.
	public const int EVOLVE_SKIN_DELAY_FRAME = 30;
	public const string SKIN_MASTER_PATH = "Master/leader_skin_master";
	public const string EMOTION_MASTER_PATH = "Master/leader_emotion_master";

	private class SkinKind
	{
		public bool Is3D;
		public bool IsEvolve;
		public bool IsHighRank;
		public bool IsOpponentReverse;
	}

	public TwoPickFormat TwoPickFormat = TwoPickFormat.None;

	//! The deck of a room two pick battle (built from the picked cards).
	public DeckData _roomTwoPickDeckData;

	//! The 3D field a practice battle is played on (0: chosen at random).
	public int Practice3DfieldId { get; set; }

	//! The degree shown for the practice opponent; -1 when the difficulty has none.
	public int PracticeDifficultyDegreeId { get; set; } = -1;

	//! The enemy class of the story battle being set up.
	public int StoryEnemyClassId { get; set; }

	public QuestBattleData QuestBattleData { get; private set; }

	private int _playerSubClassId = NO_SUB_CLASS_ID;
	private int _enemySubClassId = NO_SUB_CLASS_ID;
	private long _playerSleeveId = Cute.ResourcesManager.DEFAULT_SLEEVE_ID;
	private long _enemySleeveId = Cute.ResourcesManager.DEFAULT_SLEEVE_ID;
	private string _playerMyRotationId = string.Empty;
	private string _enemyMyRotationId = string.Empty;
	private int _soroPlay3DFieldId;
	private string _storyBgmId = "NONE";
	private Dictionary<int, SkinKind> _skinKinds;
	private Dictionary<string, Dictionary<ClassCharaPrm.EmotionType, EmotionVoiceData>> _emotionMaster;

	//! The avatar battle the opponent plays (0: none).
	public int EnemyAvatarBattleId { get; private set; }

	public void SetEnemyAvatarBattleInfo(int avatarBattleId)
	{
		EnemyAvatarBattleId = avatarBattleId;
	}

	/// <summary>
	/// Settles the enemy's leader once its character or class is set: a class id becomes the
	/// class's leader character.
	/// </summary>
	public void LoadEnemyClassData()
	{
		// A network battle's enemy is the player the server matched: its leader (else its class's).
		var game = GameMgr.GetIns();
		if (game != null && game.IsNetworkBattle && !game.IsAINetwork)
		{
			var opponent = game.GetNetworkUserInfoData();
			var chara = GetCharaPrmByCharaId(opponent.GetOpponentCharaId()) ?? GetCharaPrmByClassId(opponent.GetOpponentClassId(), false);
			if (chara != null)
			{
				_enemyCharaId = chara.chara_id;
			}
		}
		ClassCharaPrm prm = GetEnemyCharaData();
		if (prm != null)
		{
			_enemyCharaId = prm.chara_id;
		}
	}

	//! Loads the enemy once its AI deck is set: its leader, as LoadEnemyClassData settles it.
	public void LoadEnemy()
	{
		LoadEnemyClassData();
	}

	public int GetEnemyClassId()
	{
		return (int)GetEnemyCharaData().clan;
	}

	public void SetPlayerSubClassID(int subClassId) { _playerSubClassId = subClassId; }
	public void SetEnemySubClassID(int subClassId) { _enemySubClassId = subClassId; }
	public int GetPlayerSubClassId() { return _playerSubClassId; }
	public int GetEnemySubClassId() { return _enemySubClassId; }

	//! False when the player's deck has no sub class.
	public bool TryGetPlayerSubClassId(out int subClassId)
	{
		subClassId = _playerSubClassId;
		return subClassId > 0 && subClassId != NO_SUB_CLASS_ID;
	}

	public bool TryGetEnemySubClassId(out int subClassId)
	{
		subClassId = _enemySubClassId;
		return subClassId > 0 && subClassId != NO_SUB_CLASS_ID;
	}

	public void SetPlayerSleeveId(long sleeveId) { _playerSleeveId = sleeveId; }
	public void SetEnemySleeveId(long sleeveId) { _enemySleeveId = sleeveId; }
	public long GetPlayerSleeveId() { return _playerSleeveId; }

	public void SetPlayerMyRotationInfo(string myRotationId) { _playerMyRotationId = myRotationId ?? string.Empty; }
	public void SetEnemyMyRotationInfo(string myRotationId) { _enemyMyRotationId = myRotationId ?? string.Empty; }

	//! The My Rotation the player's deck is built for; false when none (or unknown).
	public bool TryGetPlayerMyRotationInfo(out MyRotationInfo myRotationInfo)
	{
		myRotationInfo = FindMyRotation(_playerMyRotationId);
		return myRotationInfo != null;
	}

	public bool TryGetEnemyMyRotationInfo(out MyRotationInfo myRotationInfo)
	{
		myRotationInfo = FindMyRotation(_enemyMyRotationId);
		return myRotationInfo != null;
	}

	private static MyRotationInfo FindMyRotation(string id)
	{
		if (string.IsNullOrEmpty(id) || Data.MyRotationAllInfo == null)
		{
			return null;
		}
		return Data.MyRotationAllInfo.MyRotationInfoList.Find(info => info.Id == id);
	}

	//! The player's leader becomes the character wearing the skin (the skin id when none does).
	public void SetPlayerCharaIdBySkinId(int skinId)
	{
		ClassCharaPrm prm = GetCharaPrmBySkinId(skinId);
		SetPlayerCharaId(prm != null ? prm.chara_id : skinId);
	}

	//! The player's leader becomes the class's leader, the user's own with isLocalPlayerData.
	public void SetPlayerCharaIdByClassId(int classId, bool isLocalPlayerData)
	{
		ClassCharaPrm prm = GetCharaPrmByClassId(classId, isLocalPlayerData);
		SetPlayerCharaId(prm != null ? prm.chara_id : classId);
	}

	public bool IsLastSelectDeckAttributeType(DeckAttributeType attributeType)
	{
		return LastSelectDeckAttributeType == attributeType;
	}

	//! The battle is fought with the user's own decks of a format (rank, free, room...).
	public bool IsFormatEnableBattleType()
	{
		return IsEnableFormatIconBattleType(m_BattleType);
	}

	public bool IsColosseumBattleType()
	{
		switch (m_BattleType)
		{
		case BattleType.ColosseumNormal:
		case BattleType.ColosseumTwoPick:
		case BattleType.ColosseumAvatar:
		case BattleType.ColosseumHof:
		case BattleType.ColosseumWindFall:
			return true;
		}
		return false;
	}

	//! Ranks shown are those of the user's best format when the battle has no ranked format.
	public bool IsDipslayHighRankFormat()
	{
		return !(IsFormatEnableBattleType() && (Data.CurrentFormat == Format.Rotation || Data.CurrentFormat == Format.Unlimited));
	}

	public void SetSoroPlay3DFieldID(int fieldId) { _soroPlay3DFieldId = fieldId; }
	public int GetSoroPlay3DFieldID() { return _soroPlay3DFieldId; }

	public void SetStoryBgmID(string bgmId) { _storyBgmId = string.IsNullOrEmpty(bgmId) ? "NONE" : bgmId; }
	public void SetStoryBgmID(int bgmId) { SetStoryBgmID(bgmId.ToString()); }

	public void SetQuestBattleData(QuestBattleData questBattleData)
	{
		QuestBattleData = questBattleData;
	}

	public bool Is3DSkin(bool isPlayer)
	{
		return GetSkinKind(isPlayer ? GetPlayerSkinId() : GetEnemySkinId()).Is3D;
	}

	public bool IsEvolveSkin(bool isPlayer)
	{
		return GetSkinKind(isPlayer ? GetPlayerSkinId() : GetEnemySkinId()).IsEvolve;
	}

	public bool IsHighRankSkinPlayer()
	{
		return GetSkinKind(GetPlayerSkinId()).IsHighRank;
	}

	public bool IsHighRankSkinEnemy()
	{
		return GetSkinKind(GetEnemySkinId()).IsHighRank;
	}

	//! 1 when the enemy's skin is drawn mirrored on the opponent's side, else 0.
	public int GetEnemyBattleSkillReverse()
	{
		return GetSkinKind(GetEnemySkinId()).IsOpponentReverse ? 1 : 0;
	}

	public int GetEvolutionDelayFrame(bool isPlayer)
	{
		return IsEvolveSkin(isPlayer) ? EVOLVE_SKIN_DELAY_FRAME : 0;
	}

	public Dictionary<ClassCharaPrm.EmotionType, EmotionVoiceData> GetPlayerEmotionData()
	{
		return GetEmotionDataBySkinId(string.IsNullOrEmpty(_playerEmotionId) ? GetPlayerSkinId().ToString() : _playerEmotionId);
	}

	public Dictionary<ClassCharaPrm.EmotionType, EmotionVoiceData> GetEnemyEmotionData()
	{
		return GetEmotionDataBySkinId(string.IsNullOrEmpty(_enemyEmotionId) ? GetEnemySkinId().ToString() : _enemyEmotionId);
	}

	/// <summary>
	/// The voice lines of a skin, one per emotion: the emotion master's lines, and for an
	/// emotion it does not list the line named after the skin and the emotion's number.
	/// </summary>
	public Dictionary<ClassCharaPrm.EmotionType, EmotionVoiceData> GetEmotionDataBySkinId(string skinId)
	{
		if (_emotionMaster == null)
		{
			_emotionMaster = LoadEmotionMaster();
		}
		Dictionary<ClassCharaPrm.EmotionType, EmotionVoiceData> lines;
		if (!_emotionMaster.TryGetValue(skinId ?? string.Empty, out lines))
		{
			lines = new Dictionary<ClassCharaPrm.EmotionType, EmotionVoiceData>();
			_emotionMaster[skinId ?? string.Empty] = lines;
		}
		foreach (ClassCharaPrm.EmotionType type in Enum.GetValues(typeof(ClassCharaPrm.EmotionType)))
		{
			if (!lines.ContainsKey(type))
			{
				string voiceId = skinId + "_" + ((int)type).ToString("00");
				lines[type] = new EmotionVoiceData(voiceId, voiceId + "_evo");
			}
		}
		return lines;
	}

	private SkinKind GetSkinKind(int skinId)
	{
		if (_skinKinds == null)
		{
			_skinKinds = new Dictionary<int, SkinKind>();
			foreach (Func<string, string> col in ReadMaster(SKIN_MASTER_PATH))
			{
				int id;
				if (int.TryParse(col("skin_id"), out id))
				{
					_skinKinds[id] = new SkinKind
					{
						Is3D = col("is_3d") == "1",
						IsEvolve = col("is_evolve") == "1",
						IsHighRank = col("is_high_rank") == "1",
						IsOpponentReverse = col("is_opponent_reverse") == "1",
					};
				}
			}
		}
		SkinKind kind;
		return _skinKinds.TryGetValue(skinId, out kind) ? kind : new SkinKind();
	}

	internal static Dictionary<string, Dictionary<ClassCharaPrm.EmotionType, EmotionVoiceData>> LoadEmotionMaster()
	{
		var master = new Dictionary<string, Dictionary<ClassCharaPrm.EmotionType, EmotionVoiceData>>();
		foreach (Func<string, string> col in ReadMaster(EMOTION_MASTER_PATH))
		{
			ClassCharaPrm.EmotionType type;
			if (!Enum.TryParse(col("emotion"), true, out type))
			{
				continue;
			}
			Dictionary<ClassCharaPrm.EmotionType, EmotionVoiceData> lines;
			if (!master.TryGetValue(col("skin_id"), out lines))
			{
				lines = new Dictionary<ClassCharaPrm.EmotionType, EmotionVoiceData>();
				master[col("skin_id")] = lines;
			}
			lines[type] = new EmotionVoiceData(col("voice_id"), col("evo_voice_id"));
		}
		return master;
	}

	//! The lines of a tab-separated master in the resources, the first line naming the columns.
	private static IEnumerable<Func<string, string>> ReadMaster(string path)
	{
		TextAsset asset = Resources.Load<TextAsset>(path);
		if (asset == null || string.IsNullOrEmpty(asset.text))
		{
			yield break;
		}
		string[] header = null;
		foreach (string raw in asset.text.Replace("\r", "").Split('\n'))
		{
			if (string.IsNullOrWhiteSpace(raw) || raw.StartsWith("#"))
			{
				continue;
			}
			string[] cols = raw.Split('\t');
			if (header == null)
			{
				header = cols;
				continue;
			}
			string[] names = header;
			yield return name =>
			{
				int i = Array.IndexOf(names, name);
				return i >= 0 && i < cols.Length ? cols[i].Trim() : string.Empty;
			};
		}
	}
}
