using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using LitJson;
using Wizard.Battle.Replay;
using ReplayCommand = Wizard.Battle.Replay.BattleReplayDefine.ReplayCommand;
using Recorder = Wizard.Battle.Replay.NetworkBattleReplayOperationRecorder;

/// <summary>
/// The entry of a recorded replay: one recorded step (its keys as the recorder wrote them, by
/// number or by name) becomes a ReplayReceiveData and runs through NewReplayOperationCollection.
/// </summary>
public partial class NetworkBattleReceiver
{
    /// <summary>Recorder key names that fill a ReplayReceiveData field of another name.</summary>
    private static readonly Dictionary<string, string> ReplayFieldAliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
    {
        { "ReplayOperationType", "Operation" },
        { "IsPlayer", "isSelf" },
        { "IsSelf", "isSelf" },
        { "Card_Name", "OwnerCardName" },
        { "CardUniqueIDName", "OwnerCardName" },
        { "TargetCardNameList", "CardNameList" },
        { "CardData", "CardInfo" },
        { "CardDataList", "CardInfoList" },
        { "EffectData", "EffectInfo" },
        { "IndexList", "CardIndexList" },
        { "AddList", "AddCostList" },
        { "SetList", "SetCostList" },
        { "IsWhenPlayEffectInvoked", "IsInvoked" },
        { "EffectWaitSeconds", "WaitSeconds" },
        { "Card_Id", "Id" },
        { "CardId", "Id" },
        { "CardInfo_Index", "Index" },
        { "CardInfo_IsSelf", "IsSelf" },
        { "InductionLabelNumber", "InductionNumber" },
        { "IsChoiceBrave", "IsChoiceBraveData" },
        { "PlayedCost", "Cost" },
        { "AfterEvoCardId", "TransformCardId" },
        { "AfterEvoTransformType", "TransformType" },
        { "StatusPanel_PlayerStatus", "PlayerStatusPanelInfo" },
        { "StatusPanel_EnemyStatus", "EnemyStatusPanelInfo" },
    };

    /// <summary>
    /// The numbers a step written by number holds its values under (BattleReplayDefine.ReplayCommand,
    /// the PP maximum's, PP, BP and EP changes, the attack's damage and deaths, the finish's result), as the step data's fields.
    /// </summary>
    private static readonly Dictionary<int, string> ReplayStepKeys = new Dictionary<int, string>
    {
        { ReplayCommand.IsSelf, "isSelf" }, { ReplayCommand.Index, "CardIndex" }, { ReplayCommand.TargetId, "TargetIndexList" },
        { ReplayCommand.CardInfo, "CardInfo" }, { ReplayCommand.CardList, "CardInfoList" },
        { ReplayCommand.IsOpen, "IsOpen" }, { ReplayCommand.IsOpenDrawSkill, "IsOpenDrawSkill" },
        { 4, "AddPpTotalCount" }, { 5, "Pp" }, { 96, "BySkill" }, { ReplayCommand.AddPp, "Pp" }, { ReplayCommand.AddBp, "Bp" }, { ReplayCommand.ModEp, "Ep" },
        { 30, "DealDamageList" }, { 31, "ReceiveDamage" }, { 33, "HealList" }, { 34, "IsAttackerDead" }, { 35, "IsTargetDead" },
        { 81, "isWin" }, { 82, "IsPlayerDead" }, { 83, "IsEnemyDead" }, { 84, "FinishType" }, { 85, "ResultCode" },
    };

    /// <summary>The numbers of a card entry (BattleReplayDefine.CardInfoKey): its id, its index, whether it is the player's, its cost (4, as CreateCardInfo writes it).</summary>
    private static readonly Dictionary<int, string> ReplayCardKeys = new Dictionary<int, string>
    {
        { BattleReplayDefine.CardInfoKey.CardId, "Id" }, { BattleReplayDefine.CardInfoKey.Index, "Index" }, { (int)ReplayCardInfoKeyType.CardInfo_IsSelf, "IsSelf" }, { 4, "Cost" },
    };

    /// <summary>
    /// Plays one recorded step: reads it into a ReplayReceiveData and hands it to the replay's
    /// operation receiver, which runs the step's handler.
    /// </summary>
    public bool ReceivedReplayMessage(Dictionary<string, object> param)
    {
        if (IsStopped || param == null)
        {
            return false;
        }
        var replayMgr = _battleMgr as NetworkReplayBattleMgr;
        var operateReceive = _battleMgr.OperateReceive as NewReplayOperateReceive;
        if (replayMgr == null || operateReceive == null)
        {
            return false;
        }
        ReplayReceiveData data = CreateReplayReceiveData(param);
        operateReceive.StartReplayOperate(new NewReplayOperationCollection(replayMgr, data, _battleMgr.networkBattleData), data);
        return true;
    }

    /// <summary>Reads a recorded step: every key that names a field of the step data fills it.</summary>
    public static ReplayReceiveData CreateReplayReceiveData(Dictionary<string, object> param)
    {
        var data = new ReplayReceiveData();
        foreach (KeyValuePair<string, object> pair in param)
        {
            SetReplayField(data, pair.Key, pair.Value);
        }
        object operationKey;
        if (param.TryGetValue(Recorder.BattleReplayKey.OperationKey.ToString(), out operationKey))
        {
            ReadOperationKeyStep(data, param, (Recorder.OperationKey)(int)ConvertReplayValue(operationKey, typeof(int)));
        }
        return data;
    }

    /// <summary>
    /// A step the recorder writes by name under an OperationKey: the deal (the first hands, the player's
    /// MulliganHandPlayer entries and the opponent's MulliganHandEnemy indexes), a side's
    /// mulligan (MulliganReplacePlayer: the player's hand after it, or the opponent's indexes, by
    /// IsPlayer), a card played from the hand (the Evolve key), a skill's buff or debuff (PowerUp,
    /// PowerDown, SetPower) and a summon (SummonToken: new cards; SummonByEffect: the side's own cards).
    /// </summary>
    private static void ReadOperationKeyStep(ReplayReceiveData data, Dictionary<string, object> param, Recorder.OperationKey key)
    {
        switch (key)
        {
        case Recorder.OperationKey.MulliganStart:
            data.Operation = ReplayOperationType.MulliganStart;
            ReadCardIndexes(param, Recorder.OperationKey.MulliganHandPlayer.ToString(), data.selfIdxList);
            ReadCardIndexes(param, Recorder.OperationKey.MulliganHandEnemy.ToString(), data.oppoIdxList);
            break;
        case Recorder.OperationKey.MulliganReplacePlayer:
            data.Operation = ReplayOperationType.MulliganEnd;
            ReadCardIndexes(param, Recorder.BattleReplayKey.MulliganReplaceCardDataList.ToString(), data.selfIdxList);
            data.oppoIdxList = data.CardIndexList;
            break;
        case Recorder.OperationKey.Evolve:
            data.Operation = ReplayOperationType.Play;
            break;
        case Recorder.OperationKey.PowerUp:
            data.Operation = ReplayOperationType.PowerUp;
            break;
        case Recorder.OperationKey.PowerDown:
            data.Operation = ReplayOperationType.GainPowerDown;
            break;
        case Recorder.OperationKey.SetPower:
            data.Operation = ReplayOperationType.SetPowerDown;
            break;
        case Recorder.OperationKey.SummonToken:
            data.Operation = ReplayOperationType.SummonToken;
            break;
        case Recorder.OperationKey.SummonByEffect:
            data.Operation = ReplayOperationType.SummonCard;
            break;
        }
    }

    /// <summary>The card indexes a step lists under the key: entries holding an Index, or bare indexes.</summary>
    private static void ReadCardIndexes(Dictionary<string, object> param, string key, List<int> indexes)
    {
        object list;
        if (!param.TryGetValue(key, out list))
        {
            return;
        }
        foreach (JsonData entry in (IList)list)
        {
            indexes.Add(entry.IsObject ? (int)entry[Recorder.BattleReplayKey.Index.ToString()] : (int)entry);
        }
    }

    /// <summary>The field name a recorder key stands for: numbered keys by their Key (or card info key) name.</summary>
    private static string ReplayKeyName(string key)
    {
        int number;
        if (int.TryParse(key, out number))
        {
            if (Enum.IsDefined(typeof(NetworkBattleReplayOperationRecorder.Key), number))
            {
                key = ((NetworkBattleReplayOperationRecorder.Key)number).ToString();
            }
            else if (Enum.IsDefined(typeof(ReplayCardInfoKeyType), number))
            {
                key = ((ReplayCardInfoKeyType)number).ToString();
            }
        }
        string alias;
        return ReplayFieldAliases.TryGetValue(key, out alias) ? alias : key;
    }

    private static void SetReplayField(object target, string key, object value)
    {
        int number;
        string known = null;
        bool isNumbered = int.TryParse(key, out number) && (target is ReplayReceiveData ? ReplayStepKeys : ReplayCardKeys).TryGetValue(number, out known);
        FieldInfo field = target.GetType().GetField(isNumbered ? known : ReplayKeyName(key), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
        if (field == null || value == null)
        {
            return;
        }
        object converted = ConvertReplayValue(value, field.FieldType);
        if (converted != null)
        {
            field.SetValue(target, converted);
        }
    }

    /// <summary>A recorded value (JsonData, or a list of them) as the field's type; null when it does not fit.</summary>
    private static object ConvertReplayValue(object value, Type type)
    {
        JsonData json = value as JsonData;
        if (json == null && !(value is IList))
        {
            json = new JsonData(value is bool || value is int || value is long || value is double || value is string ? value : value.ToString());
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            Type itemType = type.GetGenericArguments()[0];
            IList list = (IList)Activator.CreateInstance(type);
            IEnumerable items = value as IList;
            if (items == null)
            {
                if (json == null || !json.IsArray)
                {
                    return null;
                }
                var jsonItems = new List<object>();
                for (int i = 0; i < json.Count; i++)
                {
                    jsonItems.Add(json[i]);
                }
                items = jsonItems;
            }
            foreach (object item in items)
            {
                object converted = item != null ? ConvertReplayValue(item, itemType) : null;
                if (converted != null)
                {
                    list.Add(converted);
                }
            }
            return list;
        }
        if (json == null || type == typeof(JsonData))
        {
            return json;
        }
        if (type == typeof(CardInfo) || type == typeof(EffectInfo))
        {
            if (!json.IsObject)
            {
                return null;
            }
            object info = Activator.CreateInstance(type);
            foreach (string key in json.Keys)
            {
                SetReplayField(info, key, json[key]);
            }
            return info;
        }
        string text = json.IsString ? (string)json : json.ToJson();
        if (type == typeof(string))
        {
            return json.IsString ? (string)json : text;
        }
        if (type == typeof(bool))
        {
            if (json.IsBoolean)
            {
                return (bool)json;
            }
            int flag;
            bool parsedBool;
            if (int.TryParse(text, out flag))
            {
                return flag != 0;
            }
            return bool.TryParse(text, out parsedBool) && parsedBool;
        }
        if (type.IsEnum || type == typeof(int) || type == typeof(long) || type == typeof(float) || type == typeof(double))
        {
            double number;
            if (!double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number))
            {
                if (type.IsEnum && Enum.IsDefined(type, text))
                {
                    return Enum.Parse(type, text);
                }
                return null;
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, (int)number);
            }
            return Convert.ChangeType(number, type, System.Globalization.CultureInfo.InvariantCulture);
        }
        return null;
    }
}
