/*
 * Picks background music from the view scene and swaps it during scene changes. RegistBgmByScene
 * loads the next scene's tracks and stops and unloads the current ones, holding UIManager's
 * change-view lock until each load or stop callback returns. OnChangeSceneStart clears the queued
 * track, and OnUnLockUIManager plays it. Dispose drops the singleton so the next Instance access
 * creates a new one.
 */
using Wizard;

namespace Wizard
{
  public class BGMManager
  {
    private Bgm.BGM_TYPE _nextPlayBGM;
    private static BGMManager _instance;
    /// <summary>
    /// All tracks in a list are loaded, but only the first is queued to play, so the second battle
    /// track is preloaded only.
    /// </summary>
    private readonly Bgm.BGM_TYPE[] BATTLE_LIST = new Bgm.BGM_TYPE[2]{ Bgm.BGM_TYPE.BATTLE, Bgm.BGM_TYPE.SYS_WIN_LOOP };
    private readonly Bgm.BGM_TYPE[] ARENA_LIST = new Bgm.BGM_TYPE[1]{ Bgm.BGM_TYPE.BATTLE_STANDBY };
    private readonly Bgm.BGM_TYPE[] COLOSSEUM_FINAL_LIST = new Bgm.BGM_TYPE[1]{ Bgm.BGM_TYPE.COLOSSEUM_FINAL };
    private readonly Bgm.BGM_TYPE[] GRAND_PRIX_SPECIAL_LIST = new Bgm.BGM_TYPE[1]{ Bgm.BGM_TYPE.GRANDPRIX_SPECIAL };
    private readonly Bgm.BGM_TYPE[] GRAND_PRIX_SPECIAL_FINAL_LIST = new Bgm.BGM_TYPE[1]{ Bgm.BGM_TYPE.GRANDPRIX_SPECIAL_FINAL };
    private readonly Bgm.BGM_TYPE[] SEALED_LIST = new Bgm.BGM_TYPE[1]{ Bgm.BGM_TYPE.SEALED };
    private readonly Bgm.BGM_TYPE[] QUEST_LIST = new Bgm.BGM_TYPE[1]{ Bgm.BGM_TYPE.QUEST };
    private readonly Bgm.BGM_TYPE[] TITLE_LIST = new Bgm.BGM_TYPE[1]{ Bgm.BGM_TYPE.TITLE };
    private readonly Bgm.BGM_TYPE[] HOME_LIST = new Bgm.BGM_TYPE[1]{ Bgm.BGM_TYPE.HOME };
    private readonly Bgm.BGM_TYPE[] COMPETITION_LOBBY_LIST = new Bgm.BGM_TYPE[1]{ Bgm.BGM_TYPE.COMPETITION_LOBBY };
    private readonly Bgm.BGM_TYPE[] BINGO_LIST = new Bgm.BGM_TYPE[1]{ Bgm.BGM_TYPE.BINGO };

    public static BGMManager Instance
    {
      get
      {
        if (BGMManager._instance == null)
          BGMManager._instance = new BGMManager();
        return BGMManager._instance;
      }
    }

    private BGMManager()
    {
    }

    public static void Dispose()
    {
      if (BGMManager._instance == null)
        return;
      BGMManager._instance = (BGMManager) null;
    }

    /// <summary>
    /// Lists are shared array fields, so scenes that map to the same field compare equal. For
    /// example, TwoPick to a non-final Colosseum keeps the arena music, while Battle to Battle
    /// always reloads.
    /// </summary>
    public void RegistBgmByScene(
      UIManager.ViewScene currentScene,
      UIManager.ViewScene nextScene,
      UIManager.ChangeViewSceneParam param)
    {
      Bgm.BGM_TYPE[] currentBgmList = this.GetBgmList(currentScene);
      Bgm.BGM_TYPE[] nextBgmList = this.GetBgmList(nextScene);
      if (currentBgmList == nextBgmList && currentScene != UIManager.ViewScene.Battle && nextScene != UIManager.ViewScene.Battle)
        return;
      SoundMgr soundMgr = GameMgr.GetIns().GetSoundMgr();
      if (nextBgmList != null)
      {
        // A null next list, as for scenario scenes, leaves the queued track unchanged and loads
        // nothing.
        this._nextPlayBGM = nextBgmList[0];
        for (int index = 0; index < nextBgmList.Length; ++index)
        {
          // Each load takes one lock, and its callback releases it, so the view change waits for
          // every load.
          UIManager.GetInstance().Increment_LockCountChangeView();
          soundMgr.LoadBGM(nextBgmList[index], () => UIManager.GetInstance().Decrement_LockCountChangeView());
        }
      }
      if (currentBgmList == null)
        return;
      // One lock covers stopping plus unloading every current track, and it is released after the
      // unloads in the stop callback.
      UIManager.GetInstance().Increment_LockCountChangeView();
      soundMgr.StopBGM(() =>
      {
        for (int index = 0; index < currentBgmList.Length; ++index)
          soundMgr.UnloadBGM(currentBgmList[index]);
        UIManager.GetInstance().Decrement_LockCountChangeView();
      }, 2f);
    }

    public void OnChangeSceneStart() => this._nextPlayBGM = Bgm.BGM_TYPE.NONE;

    public void OnUnLockUIManager() => GameMgr.GetIns().GetSoundMgr().PlayBGM(this._nextPlayBGM, 0f);

    /// <summary>
    /// Colosseum depends on the current round: only the final stage gets the final list.
    /// </summary>
    private Bgm.BGM_TYPE[] GetBgmList(UIManager.ViewScene scene)
    {
      switch (scene)
      {
        case UIManager.ViewScene.Battle:
          return this.BATTLE_LIST;
        case UIManager.ViewScene.TwoPick:
          return this.ARENA_LIST;
        case UIManager.ViewScene.Colosseum:
          ArenaColosseum colosseumData = Data.ArenaData.ColosseumData;
          return colosseumData.GetStageNoFromRoundId(colosseumData.Round) != ArenaColosseum.eStageNo.FinalStage ? this.ARENA_LIST : this.COLOSSEUM_FINAL_LIST;
        case UIManager.ViewScene.Title:
        case UIManager.ViewScene.Prologue:
        case UIManager.ViewScene.Ending:
        case UIManager.ViewScene.LoginBonus:
        case UIManager.ViewScene.FreePackCampaign:
          return this.TITLE_LIST;
        case UIManager.ViewScene.Sealed:
        case UIManager.ViewScene.SealedDeckEdit:
          return this.SEALED_LIST;
        case UIManager.ViewScene.QuestSelectionPage:
          return this.QUEST_LIST;
        case UIManager.ViewScene.SealedCardPackOpen:
        case UIManager.ViewScene.Scenario:
        case UIManager.ViewScene.Scenario2:
          return (Bgm.BGM_TYPE[]) null;
        case UIManager.ViewScene.BossRushLobby:
          return this.GRAND_PRIX_SPECIAL_LIST;
        case UIManager.ViewScene.CompetitionLobby:
        case UIManager.ViewScene.Competition2Pick:
          return this.COMPETITION_LOBBY_LIST;
        case UIManager.ViewScene.Bingo:
          return this.BINGO_LIST;
        // Unlisted scenes all share HOME_LIST, so moving between them keeps the same music.
        default:
          return this.HOME_LIST;
      }
    }
  }
}
