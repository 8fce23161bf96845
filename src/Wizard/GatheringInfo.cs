/*
 * Parses a gathering response into rule, state, the local player's role, members, owner, times and
 * description. Most fields come from the gathering object, while the rule also takes the top-level
 * gathering_config. The role and each member's owner flag are both derived from master_viewer_id.
 * End time and finished flag are optional and are read only when their keys exist. The
 * parameterless constructor leaves every property at its default.
 */
using LitJson;
using System;
using System.Collections.Generic;

namespace Wizard {
  /// <summary>
  /// 交流会情報.
  /// </summary>
  public class GatheringInfo {
    //ルール_[必須項目]
    /// <summary>
    /// ルール情報を取得します.
    /// </summary>
    public GatheringRule Rule { get; private set; }
    
    //交流会状態
    public enum eState {
      BEFORE_BATTLE = 1,  //募集中
      ACTIVE_BATTLE,      //戦闘中
      AFTER_BATTLE        //終了
    }
    //交流会状態_[必須項目]
    //募集中、戦闘中、終了中 の3種類の値
    /// <summary>
    /// 状態を取得します.
    /// </summary>
    public eState State { get; private set; }
    
    /// <summary>
    /// 交流会の操作権限を取得します.
    /// </summary>
    public GatheringRule.eRole Role { get; private set; }

    //交流会ID(文字列)_[必須項目]
    public string Id { get; private set; }

    //現在の参加人数。[必須項目]
    /// <summary>
    /// 現在の参加人数を取得します.
    /// </summary>
    public int CurrentMemberCount { get; private set; }

    //参加しているメンバーリスト_[参加時必須項目]
    public List<GatheringUserInfo> MemberList { get; private set; }
    
    /// <summary>
    /// オーナー情報.
    /// </summary>
    public GatheringUserInfo OwnerInfo { get; private set; }

    //バトル開始時間_[必須項目]
    public string BattleStartTime { get; private set; }
    public string BattleStartTimeShort { get; private set; }

    /// <summary>
    /// 戦闘終了時間(戦闘終了後でないと値は設定されません).
    /// </summary>
    public string FinishTime { get; private set; }
    /// <summary>
    /// 戦闘終了かどうか.
    /// </summary>
    public bool IsGatheringFinish { get; private set; }

    /// <summary>
    /// 交流会説明文を取得します.
    /// </summary>
    public string Description { get; private set; }

    /// <summary>
    /// (設定必須では無い)戦闘への参加判定。オーナーの参加が許可されていない場合はFalse
    /// </summary>
    public bool CanBattleJoin {
      get {
        // Only an owner whose rule forbids owner entry is blocked; every other member, and any
        // owner when entry is allowed, can join.
        if ( ( this.Role == GatheringRule.eRole.OWNER )&& ( this.Rule.IsOwnerEntryBattle == false ) ) {
          return false;
        } else {
          return true;
        }
      }
    }

    // コンストラクタ_通常
    public GatheringInfo() {
    }

    /// <summary>
    /// コンストラクタ_パース.
    /// </summary>
    /// <param name="data">データ.</param>
    public GatheringInfo( JsonData data ) {
      //特別なデータ
      JsonData gathering = data["gathering"];

      this.Rule = new GatheringRule( gathering, data[ "gathering_config" ] );

      //基本情報
      this.CurrentMemberCount = gathering["join_member_count"].ToInt();
      this.Id = gathering["id"].ToString();

      //権限情報
      int masterViewerId = gathering["master_viewer_id"].ToInt();
      // The local player's role is OWNER when they are the gathering's master, otherwise OTHER.
      this.Role = ( masterViewerId == PlayerStaticData.UserViewerID ) ? GatheringRule.eRole.OWNER : GatheringRule.eRole.OTHER;

      //参加メンバー
      this.MemberList = new List<GatheringUserInfo>();
      // members is optional; without it MemberList stays empty but not null.
      if ( data.Keys.Contains( "members" ) ) {
        JsonData members = data[ "members" ];
        for ( int i = 0; i < members.Count; ++i ) {
          GatheringUserInfo memberInfo = new GatheringUserInfo( members[ i ] );

          // オーナーかどうか 代入.
          memberInfo.IsOwner = ( memberInfo.ViewerId == masterViewerId );

          this.MemberList.Add( memberInfo );
        }
      }

      //オーナー
      this.OwnerInfo = new GatheringUserInfo( gathering["master_user"] );

      //バトル開始時間
      DateTime serverDateTime = DateTime.Parse( gathering["battle_begin_time"].ToString() );
      // The server time string is parsed once and formatted twice in local time, as long and short
      // text.
      this.BattleStartTime = ConvertTime.ToLocal( serverDateTime, ConvertTime.FORMAT.TIME_DATE_LONG ).ToString();
      this.BattleStartTimeShort = ConvertTime.ToLocal( serverDateTime, ConvertTime.FORMAT.TIME_DATE_SHORT ).ToString();

      JsonData tmpJsonData;
      // battle_end_time is optional; when absent FinishTime stays null.
      if( JsonDataExtension.TryGetValue( gathering, "battle_end_time", out tmpJsonData ) ) {
        this.FinishTime = ConvertTime.ToLocal( DateTime.Parse( tmpJsonData.ToString() ) , ConvertTime.FORMAT.TIME_DATE_LONG ).ToString();
      }

      if( JsonDataExtension.TryGetValue( gathering, "is_battle_finished", out tmpJsonData ) ) {
        // Any nonzero value counts as finished; without the key the flag stays false.
        this.IsGatheringFinish =  ( tmpJsonData.ToInt() == 0 ) ? false : true;
      }
      
      this.Description = gathering[ "description" ].ToString();

      //状態
      this.State = (eState)gathering["status"].ToInt();
      

    }

  }
}
