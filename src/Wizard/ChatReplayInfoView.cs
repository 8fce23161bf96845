/*
 * Fills a panel describing one shared replay: both players' names, emblems and class info, the
 * battle type and start time, the format icon and name, and who won. The public SetData methods
 * fill every part through three setter methods. The overload that takes a chat user also rebinds
 * the play button to the caller's action. Own-side data comes from the caller, while opponent data
 * comes entirely from the replay item. Both sides run the same class, subclass and avatar steps,
 * and emblems are loaded synchronously from the resource manager.
 */
using System;
using Cute;
using static Cute.Toolbox;
using static Wizard.Data;
using TMPro;
// using Wizard.Sound;  (no such namespace; nothing here used it)
using UnityEngine;
using UnityEngine.EventSystems;

namespace Wizard
{
    using static Cute.Toolbox;
  public class ChatReplayInfoView : MonoBehaviour
  {
    [SerializeField] private UILabel _ownNameLabel = null;
    [SerializeField] private UITexture _ownEmblemTexture = null;
    [SerializeField] private ClassInfoParts _ownClassInfoParts = null;
    
    [SerializeField] private UILabel _opponentNameLabel = null;
    [SerializeField] private UITexture _opponentEmblemTexture = null;
    [SerializeField] private ClassInfoParts _opponentClassInfoParts = null;

    [SerializeField] private UISprite _formatIconSprite = null;
    [SerializeField] private UILabel _formatNameLabel = null;
    
    [SerializeField] private UILabel _battleInfoLabel = null;
    [SerializeField] private UILabel _ownWinLabel = null;
    [SerializeField] private UILabel _ownLoseLabel = null;
    [SerializeField] private UILabel _opponentWinLabel = null;
    [SerializeField] private UILabel _opponentLoseLabel = null;
    [SerializeField] private UIButton _btnPlayReplay = null;

    /// <summary>
    /// Entry point for chat: the user's name and emblem id describe the own side, and the play
    /// button gets a fresh handler on each call.
    /// </summary>
    public void SetData(ChatUserInfo userInfo, ReplayInfoItem replayInfoItem, Action onClickPlayBtn)
    {
      SetData(userInfo.Name, userInfo.EmblemId, replayInfoItem);
      
      // Clearing first keeps a reused view from firing handlers bound for earlier replays.
      _btnPlayReplay.onClick.Clear();
      _btnPlayReplay.onClick.Add(new EventDelegate(() =>
      {
        onClickPlayBtn.Call();
      }));
    }

    /// <summary>
    /// Fills the own side, then the opponent side, then the battle info, and leaves the play button
    /// as it was.
    /// </summary>
    public void SetData(string ownName, long ownEmblemId, ReplayInfoItem replayInfoItem)
    {
      SetViewUserInfoOwn(ownName, ownEmblemId, replayInfoItem);
      SetViewUserInfoOpponent(replayInfoItem);
      SetViewBattleInfo(replayInfoItem);
    }

    private void SetViewUserInfoOwn(string name, long emblemId, ReplayInfoItem replayInfoItem)
    {
      _ownNameLabel.text = name;
      // The class portrait data and the class name both key on ClassId; the name also depends on
      // RotationId.
      var chara = GameMgr.GetIns().GetDataMgr().GetCharaPrmByCharaId(replayInfoItem.ClassId);
      var rotationName = DeckData.GetClassName(replayInfoItem.ClassId, replayInfoItem.RotationId);
      _ownClassInfoParts.InitByCharaPrm(chara, -1, rotationName);
      
      var behavior = FormatBehaviorManager.GetDefaultBehaviour(replayInfoItem.BattleFormat);
      // Formats whose default behaviour uses a subclass show the subclass instead of the class
      // name, so the name label is hidden.
      if (behavior.UseSubClass)
      {
        _ownClassInfoParts.SetSubClass((CardBasePrm.ClanType)replayInfoItem.SubClassId);
        _ownClassInfoParts.ClassNameLabel.gameObject.SetActive(false);
      }
      
      // In the avatar format the class name label shows the chosen avatar's character name, looked
      // up by CharaId. This runs after the subclass step, so the text is set even if that step hid
      // the label.
      if (replayInfoItem.BattleFormat == Format.Avatar)
      {
        var avatar = GameMgr.GetIns().GetDataMgr().GetCharaPrmByCharaId(replayInfoItem.CharaId);
        _ownClassInfoParts.ClassNameLabel.text = avatar.chara_name;
      }
	   
      // The own emblem id is numeric and is turned into the string the path lookup takes.
      SetViewEmblem(emblemId.ToString(), _ownEmblemTexture);
    }
    
    private void SetViewUserInfoOpponent(ReplayInfoItem replayInfoItem)
    {
      _opponentNameLabel.text = replayInfoItem.OpponentName;
      var chara = GameMgr.GetIns().GetDataMgr().GetCharaPrmByCharaId(replayInfoItem.OpponentClassId);
      var rotationName = DeckData.GetClassName(replayInfoItem.OpponentClassId, replayInfoItem.OpponentRotationId);
      _opponentClassInfoParts.InitByCharaPrm(chara, -1, rotationName);
      
      var behavior = FormatBehaviorManager.GetDefaultBehaviour(replayInfoItem.BattleFormat);
      if (behavior.UseSubClass)
      {
        _opponentClassInfoParts.SetSubClass((CardBasePrm.ClanType)replayInfoItem.OpponentSubClassId);
        _opponentClassInfoParts.ClassNameLabel.gameObject.SetActive(false);
      }
      
      if (replayInfoItem.BattleFormat == Format.Avatar)
      {
        var avatar = GameMgr.GetIns().GetDataMgr().GetCharaPrmByCharaId(replayInfoItem.OpponentCharaId);
        _opponentClassInfoParts.ClassNameLabel.text = avatar.chara_name;
      }

      // The opponent's emblem id already arrives as a string.
      SetViewEmblem(replayInfoItem.OpponentEmblemId, _opponentEmblemTexture);
    }
    
    /// <summary>
    /// Builds the small-emblem asset path for the id, loads the texture at once and puts it on the
    /// given texture widget.
    /// </summary>
    private void SetViewEmblem(string emblemId, UITexture emblemTexture)
    {
      string resourcePath = ResourcesManager.GetAssetTypePath(emblemId,
                                                              ResourcesManager.AssetLoadPathType.Emblem_S, true);
      emblemTexture.mainTexture = ResourcesManager.LoadObject<Texture>(resourcePath, true, false);
    }

    private void SetViewBattleInfo(ReplayInfoItem replayInfoItem)
    {
      // The battle type name and the start time, converted to local time, are filled into the
      // Guild_Chat_0033 system text.
      string battleTypeName = UIUtil.GetBattleTypeName(replayInfoItem.BattleParameter.BattleType);
      string timeText = ConvertTime.ToLocal(replayInfoItem.BattleStartTime, ConvertTime.FORMAT.TIME_DATE_SHORT);
      _battleInfoLabel.text = Data.SystemText.Get("Guild_Chat_0033", battleTypeName, timeText);
      SetViewBattleFormat(replayInfoItem);
      
      // Exactly one label of each pair is shown, mirrored between the sides. With IsWin true the
      // own win and opponent lose labels show; with false the own lose and opponent win labels
      // show.
      _ownWinLabel.gameObject.SetActive(replayInfoItem.IsWin);
      _ownLoseLabel.gameObject.SetActive(!replayInfoItem.IsWin);
      _opponentWinLabel.gameObject.SetActive(!replayInfoItem.IsWin);
      _opponentLoseLabel.gameObject.SetActive(replayInfoItem.IsWin);
    }
    
    /// <summary>
    /// Chooses the format icon and name in order: two-pick first, then sealed, then the format's
    /// default behaviour. A replay that passes both the two-pick and sealed checks therefore shows
    /// as two-pick.
    /// </summary>
    private void SetViewBattleFormat(ReplayInfoItem replayInfoItem)
    {
      var formatIconSpriteName = string.Empty;
      var formatName = string.Empty;

      if (UIUtil.IsTwoPickForReplay(replayInfoItem.BattleParameter))
      {
        formatIconSpriteName = "icon_2pick";
        formatName = Data.SystemText.Get("Battle_0004");
      }
      else if (replayInfoItem.BattleParameter.IsSealed)
      {
        formatIconSpriteName = "icon_sealed_s";
        formatName = Data.SystemText.Get("BattleName_Sealed");
      }
      else
      {
        formatIconSpriteName = FormatBehaviorManager.GetDefaultBehaviour(replayInfoItem.BattleFormat).SmallIconSpriteName;
        formatName = FormatBehaviorManager.GetFormatName(replayInfoItem.BattleFormat);
      }

      // An empty icon or name hides its widget instead of showing a blank, and each value is
      // written only when present.
      var isFormatIconSpriteName = formatIconSpriteName != string.Empty;
      var isFormatName = formatName != string.Empty;
      
      _formatIconSprite.gameObject.SetActive(isFormatIconSpriteName);
      _formatNameLabel.gameObject.SetActive(isFormatName);

      if (isFormatIconSpriteName)
      {
        _formatIconSprite.spriteName = formatIconSpriteName;
      }

      if (isFormatName)
      {
        _formatNameLabel.text = formatName;
      }
    }
  }
}
