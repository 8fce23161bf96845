using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;
using Wizard.BattleMgr;
using Wizard.Battle.Replay;

/// <summary>
/// Replay battle manager that plays back the operations a NetworkBattleReplayOperationRecorder
/// wrote to the device, on top of the replay controls of NetworkReplayBattleMgr.
/// </summary>
public partial class NewReplayBattleMgr : NetworkReplayBattleMgr
{
    /// <summary>What a recorded battle log line shows, so the log can be rebuilt on playback.</summary>
    public enum BattleLogItemType
    {
        Turn,
        Inner,
        SkillTiming,
        SkillTarget,
        Damage,
        Heal,
    }

    /// <summary>A log header texture that was asked for while its card texture was still loading.</summary>
    public class BattleLogTextureInfo
    {
        public string CardAssetPath;
        public string LogHeaderAssetPath;
        public UITexture HeaderUITexture;
        public Action<Texture> OnLoaded;

        public BattleLogTextureInfo(string cardAssetPath, string logHeaderAssetPath, UITexture headerUITexture, Action<Texture> onLoaded)
        {
            CardAssetPath = cardAssetPath;
            LogHeaderAssetPath = logHeaderAssetPath;
            HeaderUITexture = headerUITexture;
            OnLoaded = onLoaded;
        }
    }

    /// <summary>Damage number objects still on screen; vfx add them when shown and remove them when done.</summary>
    public readonly List<GameObject> StopEffectObjectList = new List<GameObject>();

    /// <summary>True from a jump to another turn until the next recorded turn starts.</summary>
    public bool IsRightAfterMoveTurn { get; set; }

    /// <summary>True while a jump to another turn is booked and not yet made; the turn end button stays off meanwhile.</summary>
    public bool IsMoveTurnScheduled { get; set; }

    public NewReplayBattleMgr(IBattleMgrContentsCreator contentsCreator) : base(contentsCreator)
    {
        CreateMoveTurnUI();
    }

    /// <summary>The player's side plays the recorded steps back (ReplayBattlePlayer).</summary>
    protected override BattlePlayer CreateBattlePlayer()
    {
        return new ReplayBattlePlayer(this, this._battleCamera, this._backGround, CreatePlayerInnerOptionsBuilder());
    }

    /// <summary>The enemy's side plays the recorded steps back (ReplayBattleEnemy).</summary>
    protected override BattleEnemy CreateBattleEnemy()
    {
        return new ReplayBattleEnemy(this, this._battleCamera, this._backGround, CreateEnemyInnerOptionsBuilder());
    }

    /// <summary>Reads one recorded replay file; the recorder stores it encrypted for the node.</summary>
    public static JsonData ReadJson(string filePath)
    {
        if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
        {
            return null;
        }
        return JsonMapper.ToObject(Cute.CryptAES.decryptForNode(File.ReadAllText(filePath)));
    }

    /// <summary>Removes every recorded replay from the device.</summary>
    public static void DeleteReplayFiles()
    {
        string directoryPath = NetworkBattleReplayOperationRecorder.RecordDirectoryPath;
        if (Directory.Exists(directoryPath))
        {
            Directory.Delete(directoryPath, true);
        }
    }
}
