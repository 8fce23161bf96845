using System.Collections.Generic;
using LitJson;

public partial class NetworkBattleReceiver
{
    /// <summary>
    /// One step of a replay as the replay manager hands it to NewReplayOperationCollection: the
    /// kind of step and every value a step of that kind uses. Lists start empty, names null,
    /// numbers 0; a step fills only what its kind needs.
    /// </summary>
    public class ReplayReceiveData
    {
        /// <summary>The kind of step.</summary>
        public ReplayOperationType Operation;
        /// <summary>True for a step of the player's side.</summary>
        public bool isSelf;
        public bool isWin;
        /// <summary>Card indices of the player's side (the opening deal, the mulligan).</summary>
        public List<int> selfIdxList = new List<int>();
        /// <summary>Card indices of the opponent's side.</summary>
        public List<int> oppoIdxList = new List<int>();
        public List<CardInfo> CardInfoList = new List<CardInfo>();
        public CardInfo CardInfo;
        public EffectInfo EffectInfo;
        public List<SideLogSkillInfo> SideLogSkillInfoList = new List<SideLogSkillInfo>();
        /// <summary>The unique name (BattleCardBase.GetName()) of the card whose skill or act makes the step.</summary>
        public string OwnerCardName;
        public List<string> CardNameList = new List<string>();
        public List<string> DestroyCardNameList = new List<string>();
        public List<string> BanishCardNameList = new List<string>();
        public List<string> IndestructibleCardNameList = new List<string>();
        public List<string> EffectTargetCardNameList = new List<string>();
        public List<DestroyType> DestroyTypeList = new List<DestroyType>();
        public string PlayVoiceOnDeathCard;
        /// <summary>The picked card as its side's letter and index ("p3", "e12").</summary>
        public string SelectCard;
        public int CardIndex;
        public List<int> CardIndexList = new List<int>();
        public List<int> TargetIndexList = new List<int>();
        public List<int> CardIdList = new List<int>();
        /// <summary>-1 when the played card keeps its id.</summary>
        public int TransformCardId = -1;
        public BattleCardBase.TransformType TransformType;
        public int Cost;
        public int Pp;
        public int Bp;
        public int Ep;
        public int AddPpTotalCount;
        public bool BySkill;
        public int Attack;
        public int Life;
        public int MaxLife;
        public int MultiplyAttack;
        public int MultiplyLife;
        public List<int> DealDamageList = new List<int>();
        public List<int> HealList = new List<int>();
        public int ReceiveDamage;
        public bool IsAttackerDead;
        public bool IsTargetDead;
        public bool IsReflectionDamage;
        public List<int> AddCostList = new List<int>();
        public List<int> SetCostList = new List<int>();
        public List<bool> IsCostUpList = new List<bool>();
        public List<int> RemoveCostChangeList = new List<int>();
        public List<int> AddSpellChargeList = new List<int>();
        public List<int> DepriveOffenseBuffList = new List<int>();
        public List<int> DepriveLifeBuffList = new List<int>();
        public int ChangeCount;
        public int EvolveMeWhenAttackIndex = -1;
        public int FusionMetamorphoseCardId;
        public int MaxSelectCount;
        public int BattleLogIndex;
        public CardBasePrm.ClanType Clan;
        public CardBasePrm.TribeInfo Tribe;
        public SkillCollectionBase.WhenPlayEffectType WhenPlayEffectType;
        public ClassCharaPrm.EmotionType EmoteType;
        public string SkillVoice;
        public BattleManagerBase.FINISH_TYPE FinishType;
        public RESULT_CODE ResultCode;

        public bool IsEvolve;
        public bool IsChoiceBraveData;
        public bool IsOpen;
        public bool IsOpenDrawSkill;
        public bool IsLastDrawOpenCard;
        public bool IsBurialRite;
        public bool IsIgnoreVoice;
        public bool IsRandomVoice;
        public bool IsEvoVoice;
        public bool IsOwnerEffect;
        public bool IsDeckSelf;
        public bool IsReserved;
        public bool IsSpellCharge;
        public bool IsHalf;
        public bool IsOpenCard;
        public bool IsAdd;
        public bool IsChange;
        public bool IsDestroy;
        public bool IsInvoked;
        public bool IsImmediate;
        public bool IsActive;
        public bool IsNotConsumeEp;
        public bool IsTransformSelect;
        public bool IsFusionMetamorphose;
        public bool CanFusionMetamorphose;
        public bool IsFusionNecromance;
        public bool OnlyEffect;
        public bool OnlyAttackEffect;
        public bool UpdateAttackEffect;
        public bool UseRecordAttackEffect;
        public bool IsPlayerDead;
        public bool IsEnemyDead;

        /// <summary>The two sides' class information panels.</summary>
        public ClassInfoUiInfo PlayerClassInfo;
        public ClassInfoUiInfo EnemyClassInfo;

        /// <summary>Status panel, avatar and rotation bonus blocks, kept as recorded for the UI that shows them.</summary>
        public JsonData PlayerStatusPanelInfo;
        public JsonData EnemyStatusPanelInfo;
        public JsonData PlayerAvatarBattleDescInfo;
        public JsonData EnemyAvatarBattleDescInfo;
        public JsonData MyRotationBonusInfoList;
    }
}
