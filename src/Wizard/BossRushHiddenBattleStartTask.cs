/*
 * Starts the hidden boss battle. The constructor turns the chosen deck's lobby abilities into
 * player skills, and Parse, on success, sets up the data manager for the fight. It sets the battle
 * type, format, last selected deck and card master, builds the boss data from hidden_boss_info,
 * and stores the special battle setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LitJson;
// using Wizard.BattleQuestDatas; (no such namespace in the project)

namespace Wizard
{
  public class BossRushHiddenBattleStartTask : BaseTask
  {
    public QuestBossData QuestBossData { get; private set; }
    public List<BossRushSpecialSkill> PlayerSkillList { get; private set; }

    private DeckData _deck;

    public BossRushHiddenBattleStartTask(DeckData deck, List<BossRushLobbyAbilityData> abilityList)
    {
      type = ApiType.Type.BossRushHiddenBattleStart;
      _deck = deck;
      PlayerSkillList = new List<BossRushSpecialSkill>();
      for (int i = 0; i < abilityList.Count; i++)
      {
        BossRushLobbyAbilityData ability = abilityList[i];
        // Each lobby ability keeps its display card, name, skill text, description and foil flag.
        BossRushSpecialSkill skill = new BossRushSpecialSkill(ability.DisplayCardId,
                                                              ability.Name,
                                                              ability.Skill,
                                                              ability.SkillDescText,
                                                              ability.IsFoil);
        PlayerSkillList.Add(skill);
      }
    }
    protected override int Parse()
    {
      var ret = base.Parse();

      DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
      // Cleared before the result check, so a failed request also drops the settings.
      dataMgr.ClearSpecialBattleSettingInfo();
      if (ret != ReturnCodeDef.Success)
        return ret;

      GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.SecretBossQuest;

      Data.CurrentFormat = _deck.Format;
      DeckListUtility.DataMgrSaveLastSelectDeckData(_deck);

      // Load runs after the deck is saved and before the card master id is taken from the deck
      // format's default behaviour.
      dataMgr.Load();
      CardMaster.SetBattleCardMasterId(FormatBehaviorManager.GetDefaultBehaviour(_deck.Format).CardMasterId);

      QuestBossData = new QuestBossData(ResponseData["data"]["hidden_boss_info"]);
      // The boss skill uses display id -1 and no foil.
      BossRushSpecialSkill specialSkill     = new BossRushSpecialSkill(-1, QuestBossData.Name, QuestBossData.Skill, QuestBossData.SkillDescText, false);
      BossRushBattleData   battleData       = new BossRushBattleData(QuestBossData, PlayerSkillList, specialSkill);
      dataMgr.SetBossRushBattleData(battleData);

      // These read back from dataMgr.BossRushBattleData, so they must follow
      // SetBossRushBattleData.
      dataMgr.SetEnemyCharaId(dataMgr.BossRushBattleData.CharaId);
      dataMgr.SetStoryBgmID(dataMgr.BossRushBattleData.BgmId);
      dataMgr.SetSoroPlay3DFieldID(dataMgr.BossRushBattleData.Battle3dFieldID);
      dataMgr.SetEnemySleeveId(3000011);

      var maxLife = this.GetPlayerMaxLife();
      // Player skill texts are joined with commas. The computed max life fills both life slots
      // that BossRushStartTask fills with current and maximum life.
      dataMgr.SetSpecialBattleSetting(
        null
      , string.Join(",", PlayerSkillList.Select(s => { return s.SkillText; }).ToList())
      , QuestBossData.Skill
      , 0
      , 0
      , maxLife
      , maxLife
      , QuestBossData.Life
      , "", "", "", "", "", 0, false, 0);
      // mission_parameter is optional here and skipped when absent.
      if (ResponseData["data"].Keys.Contains("mission_parameter"))
        dataMgr.SetMissionNecessaryInformation(ResponseData["data"]["mission_parameter"]);

      return ret;
    }
    /// <summary>
    /// Base life of 20 plus 5 for each player skill whose OriginalCardId equals the fixed card id:
    /// two such skills give 30.
    /// </summary>
    private int GetPlayerMaxLife()
    {
      const int BASE_LIFE              = 20;
      const int LIFE_UP_CHARACTER_CARD = 5;
      int       playerMaxLife          = BASE_LIFE;
      for (int i = 0; i < PlayerSkillList.Count(); i++)
      {
        if (PlayerSkillList.ElementAt(i).OriginalCardId == 117031020)
        {
          playerMaxLife += LIFE_UP_CHARACTER_CARD;
        }
      }
      return playerMaxLife;
    }
  }
}
