/*
 * Holds one chat participant's viewer id, name, emblem and degree, read from a JSON object when
 * constructed. Initialize sets defaults and ParseJsonData then overwrites them, while IsMyself
 * compares the id with the logged-in player's. GetResourcePathList returns the asset paths needed
 * to draw the user, which the chat message code merges into its own list.
 */
using LitJson;
using static Cute.Toolbox;

using System.Collections.Generic;

namespace Wizard
{
  // チャットユーザー情報を管理するクラス.
  public class ChatUserInfo
  {

    // プレイヤーID.
    public int ViewerId
    {
      get; private set;
    }
    // プレイヤー名.
    public string Name
    {
      get; private set;
    }
    // エンブレムID.
    public long EmblemId
    {
      get; private set;
    }
    // 称号ID.
    public long DegreeId
    {
      get; private set;
    }

    // コンストラクタ.
    public ChatUserInfo( JsonData json )
    {
      // データを初期化.
      Initialize();

      // パースしたデータを受け取る.
      ParseJsonData( json );
    }

    // 自分自身の情報か返す
    public bool IsMyself()
    {
      return ViewerId == PlayerStaticData.UserViewerID;
    }

    // 各パスのリストを取得します.
    public List<string> GetResourcePathList()
    {
      // The medium emblem path comes first, followed by the small degree resources from
      // DegreeHelper.
      List<string> pathList = new List<string>()
      {
        // 該当ユーザーのエンブレム.
        ResourcesManager.GetAssetTypePath( EmblemId.ToString(), 
                            global::Cute.ResourcesManager.AssetLoadPathType.Emblem_M ),
      };


      pathList.AddRange( DegreeHelper.GetDegreeResourceList( DegreeId,
                                                              DegreeHelper.DegreeType.SMALL,
                                                              false ) );

      return pathList;
    }

    // 初期化.
    void Initialize()
    {
      ViewerId    = 0;
      Name        = null;
      EmblemId    = 0;
      DegreeId    = 0;
    }

    // 受け取ったJSONデータをクラスへセット.
    void ParseJsonData( JsonData json )
    {
      // All four keys are read with the indexer, so each must be present in the JSON.
      ViewerId    = json[ "viewer_id" ].ToInt();
      Name        = json[ "name" ].ToString();
      EmblemId    = json[ "emblem_id" ].ToLong();
      DegreeId    = json[ "degree_id" ].ToLong();
    }

  }
}
