/*
 * Holds player data parsed from server responses: currency balances, special crystal purchase
 * offers, friend entries, tutorial progress and vote results. UserCrystalCount fills its balances
 * through SetUserCrystalCount and builds its SpecialCrystalInfo list through ParseSpecialCrystal.
 * ParseSpecialCrystal hands each offer the whole response so the offer can read the server time
 * from the headers. That list must exist before EnableSpecialCrystal, NeedNewIcon or
 * GetCloseTimeLimit is read. UserTutorial keeps the raw step number, and its TutorialStep getter
 * may overwrite that number with the end step when the maintenance codes show gifts or card packs
 * are down.
 */
using System.Collections.Generic;

/// <summary>
/// One purchase offer built from one element of the special_crystal_info array; every property is
/// set only by the constructor.
/// </summary>
public class SpecialCrystalInfo
{
    /// <summary>
    /// ストアに登録した課金パックのプロダクトID
    /// </summary>
    public string ProductId { get; private set; }
    /// <summary>
    /// 追加課金できるかを決めるための購入回数
    /// </summary>
    public int AvailablePurchaseCount { get; private set; }
    /// <summary>
    /// 表示を終了する日時
    /// </summary>
    public Wizard.RemainTime RemainTime { get; private set; }
    /// <summary>
    /// 課金パック遷移ダイアログのタイトルの文字列
    /// </summary>
    public string DialogTitle { get; private set; }
    /// <summary>
    /// 課金パック遷移ダイアログに表示する背景画像のファイル名
    /// </summary>
    public string DialogBGImageFileName { get; private set; }
    /// <summary>
    /// 課金結果プレゼントダイアログ（おまけ景品ダイアログ）を利用する場合はtrue
    /// </summary>
    public bool EnableExtraResult { get; private set; }
    /// <summary>
    /// 追加課金できるかを決めるための購入回数
    /// </summary>
    public int ExtraResultPurchaseCount { get; private set; }
    /// <summary>
    /// 課金結果プレゼントダイアログ（おまけ景品ダイアログ）に表示する背景画像のファイル名
    /// </summary>
    public string ExtraResultDialogBGImageFileName { get; private set; }
    /// <summary>
    /// 課金結果プレゼントダイアログ（おまけ景品ダイアログ）のボタンを押した時に次の動作を決めるコード
    /// </summary>
    public string ResultDialogNextSceneClick { get; private set; }
    /// <summary>
    /// 課金結果プレゼントダイアログ（おまけ景品ダイアログ）のボタンを押した時に、
    /// 課金遷移ダイアログに表示している画像を変更するか
    /// </summary>
    public string ResultDialogNextSceneStatus { get; private set; }
    /// <summary>
    /// 課金パック遷移ダイアログの表示状態
    /// </summary>
    public string Status { get; private set; }

    /// <summary>
    /// json is one offer element and responseData is the full response, so the end time becomes a
    /// RemainTime measured against the server time under data_headers.
    /// </summary>
    public SpecialCrystalInfo(LitJson.JsonData json, LitJson.JsonData responseData)
    {
        // These six keys are read without a presence check, so every offer element is expected to
        // carry them.
        ProductId = json["product_id"].ToString();
        AvailablePurchaseCount = json["available_purchase_num"].ToInt();
        RemainTime = new Wizard.RemainTime(json["end_time"].ToString(), responseData["data_headers"]["servertime"].ToDouble());
        DialogTitle = json["dialog_top_title"].ToString();
        DialogBGImageFileName = json["dialog_top_img"].ToString();
        Status = json["status_id"].ToString();

        // The presence of ex_dialog_img alone turns on the extra result dialog, and in that case
        // the other three ex_dialog keys are read without further checks.
        if (json.Keys.Contains("ex_dialog_img") == true)
        {
            EnableExtraResult = true;
            ExtraResultPurchaseCount = json["ex_dialog_condtion_available_purchase_num"].ToInt();
            ExtraResultDialogBGImageFileName = json["ex_dialog_img"].ToString();
            ResultDialogNextSceneClick = json["ex_dialog_click"].ToString();
            ResultDialogNextSceneStatus = json["ex_dialog_status"].ToString();
        }
        else
        {
            EnableExtraResult = false;
            // The value -1 marks that no extra result purchase count was sent, and the empty
            // strings mark the absent image and scene codes, so callers should test
            // EnableExtraResult before using any of them.
            ExtraResultPurchaseCount = -1;
            ExtraResultDialogBGImageFileName = string.Empty;
            ResultDialogNextSceneClick = string.Empty;
            ResultDialogNextSceneStatus = string.Empty;
        }
    }
}
/// <summary>
/// Currency balances plus the special crystal offers. The balances and the offers are filled by
/// separate calls because the offers sit in their own nested array in the response.
/// </summary>
public class UserCrystalCount : HeaderData
{
    /// <summary>
    /// プレイヤーが所有しているクリスタル数
    /// </summary>
    public int total_crystal;
    /// <summary>
    /// フリークリスタル数
    /// </summary>
    public int free_crystal;
    /// <summary>
    /// 課金クリスタル数
    /// </summary>
    public int charge_crystal;
    private const string ORB_KEY = "orb";
    /// <summary>
    /// レッドエーテル
    /// </summary>
    public int red_ether;
    /// <summary>
    /// ルピー
    /// </summary>
    public int rupy;
    public int _spotcardPoint;
    public string create_time;
    public string update_time;
    public string delete_time;
    public string affected_rows;
    public int last_payment_date;
    public string _lastPaymentId;
    public int _lastPaymentItemBuyNumber;
    /// <summary>
    /// 特別なクリスタルの情報（2つの課金ダイアログが１つのAPIから入れ子の構造で取得できるのでリストにして保持する）
    /// </summary>
    public List<SpecialCrystalInfo> SpecialCrystalInfo { get; private set; }
    /// <summary>
    /// True when at least one offer was parsed; the list stays null until ParseSpecialCrystal runs,
    /// so that call must come first.
    /// </summary>
    public bool EnableSpecialCrystal
    {
        get
        {
            return SpecialCrystalInfo.Count > 0;
        }
    }

    /// <summary>
    /// 期間が一番短いものを返してあげる
    /// </summary>
    /// <returns>終了時間が迫っている、一番最初に終了する特別なクリスタルの情報</returns>
    public Wizard.RemainTime GetCloseTimeLimit()
    {
        // Starting at int.MaxValue lets any offer with fewer remaining seconds replace it; with an
        // empty list the loop never runs and null is returned.
        int time = int.MaxValue;
        Wizard.RemainTime tmep = null;
        foreach (var crystalInfo in SpecialCrystalInfo)
        {
            // Strict less-than keeps the earliest offer on ties, so with offers at 300, 120 and
            // 120 seconds the second offer's RemainTime is returned.
            if (crystalInfo.RemainTime.Second < time)
            {
                time = crystalInfo.RemainTime.Second;
                tmep = crystalInfo.RemainTime;
            }
        }
        return tmep;
    }

    /// <summary>
    /// Overwrites only the five balances and leaves every other field as it was; charge_crystal is
    /// read from the crystal key.
    /// </summary>
    public void SetUserCrystalCount(LitJson.JsonData data)
    {
        total_crystal = data["total_crystal"].ToInt();
        free_crystal = data["free_crystal"].ToInt();
        charge_crystal = data["crystal"].ToInt();
        red_ether = data["red_ether"].ToInt();
        rupy = data["rupy"].ToInt();
    }


    /// <summary>
    /// データ構造が違うため別途変換する
    /// </summary>
    public void ParseSpecialCrystal(LitJson.JsonData responseData)
    {
        // The list is rebuilt on every call, so a new response replaces earlier offers instead of
        // adding to them. A response without special_crystal_info leaves an empty list rather than
        // null.
        SpecialCrystalInfo = new List<SpecialCrystalInfo>();

        LitJson.JsonData data = responseData["data"];
        if (data.Keys.Contains("special_crystal_info") == false)
            return;

        LitJson.JsonData crystalInfo = data["special_crystal_info"];

        for (int i = 0; i < crystalInfo.Count; i++)
        {
            // Each element gets the full response so its constructor can reach
            // data_headers.servertime.
            SpecialCrystalInfo crystal = new SpecialCrystalInfo(crystalInfo[i], responseData);
            SpecialCrystalInfo.Add(crystal);
        }
    }

    /// <summary>
    /// リストで返していたSpecialCrystalInfoから特別なクリスタルが購入可能かどうかの判定を行う
    /// </summary>
    /// <returns>特別なクリスタルが購入可能かどうか</returns>
    public bool NeedNewIcon
    {
        get
        {
            // Returns true as soon as any offer still has purchases available; an empty list gives
            // false.
            foreach (var crystalInfo in SpecialCrystalInfo)
            {
                if (crystalInfo.AvailablePurchaseCount > 0)
                    return true;
            }
            return false;
        }
    }
}
public class UserDegree : HeaderData
{
    public int degree_id;
    public int is_get;
    public string create_time;
    public string update_time;
    public string delete_time;
    public string affected_rows;
}
public class UserEmblem : HeaderData
{
    public int emblem_id;
    public int is_get;
    public string create_time;
    public string update_time;
    public string delete_time;
    public string affected_rows;
}
public class UserFriend : HeaderData
{
    /// <summary>
    /// プレイヤー固有番号（仮実装：DBに格納している値そのまま）viewer_id
    /// </summary>
    public int viewerId;
    /// <summary>
    /// プレイヤー名（仮実装：DBに格納している値そのまま）name
    /// </summary>
    public string name;
    /// <summary>
    /// プレイヤーの国コード（仮実装：DBに格納している値そのまま）country_code
    /// </summary>
    public string countryCode;
    /// <summary>
    /// フレンド取扱フラグ（0：フレンド以外，1：フレンド）is_friend
    /// </summary>
    public bool IsFriend { get; private set; }
    /// <summary>
    /// プレイヤーのランク（仮実装：DBに格納している値そのまま）rank
    /// </summary>
    public int rank;
    /// <summary>
    /// 選択中のエンブレムID（仮実装：DBに格納している値そのまま）emblem_id
    /// </summary>
    public long emblemId;
    /// <summary>
    /// 選択中の称号ID（仮実装：DBに格納している値そのまま）degree_id
    /// </summary>
    public int degreeId;
    /// <summary>
    /// 同じギルドのメンバーか is_guild_member
    /// </summary>
    public bool IsSameGuildMember { get; private set; }

    /// <summary>
    /// The six profile keys are read without checks. IsFriend and IsSameGuildMember are set only
    /// when their keys are present, so they stay false otherwise.
    /// </summary>
    public UserFriend(LitJson.JsonData data)
    {
        viewerId = data["viewer_id"].ToInt();
        name = data["name"].ToString();
        countryCode = data["country_code"].ToString();
        rank = data["rank"].ToInt();
        // The emblem id is read as a long, matching UserInfo.selected_emblem_id.
        emblemId = data["emblem_id"].ToLong();
        degreeId = data["degree_id"].ToInt();
        if (data.Keys.Contains("is_friend"))
            IsFriend = data["is_friend"].ToBoolean();

        if (data.Keys.Contains("is_guild_member"))
            IsSameGuildMember = data["is_guild_member"].ToBoolean();
    }
}
public class UserInfo : HeaderData
{
    public string name;
    public long selected_emblem_id;
    public int selected_degree_id;
    public string country_code;
    public string birth_day;
}
public class UserPromotionMatch : HeaderData
{
    public int match_count;
    public int battle_result;
    public int win;
    public int lose;
    public bool is_promotion;
    public string create_time;
    public string update_time;
    public string delete_time;
    public string affected_rows;
}
/// <summary>
/// Tutorial progress; tutorial_step holds the server's step value, which runs from 0 before the
/// tutorial through the step constants up to TUTORIAL_END at 100.
/// </summary>
public class UserTutorial : HeaderData
{

    /// <summary>
    /// 最初に行うチュートリアルのステップ
    /// </summary>
    public const int TUTORIAL_STEP0 = 1;
    /// <summary>
    /// AIとの通常戦闘（最初の１戦）
    /// </summary>
    public const int TUTORIAL_STEP1 = 11;
    public const int TUTORIAL_STEP2 = 21;
    public const int TUTORIAL_STEP_RECEIVE_GIFT = 31;
    public const int TUTORIAL_STEP_BUY_CARD_PACK = 41;
    public const int TUTORIAL_END = 100;
    public int tutorial_step;
    public int tutorial_replay_step;
    public string create_time;
    public string update_time;
    public string delete_time;
    public string affected_rows;

    /// <summary>
    /// チュートリアル前の状態
    /// </summary>
    public const int PRE_TUTORIAL_STEP = 0;
    /// <summary>
    /// チュートリアル中の最初の、ユーザーID入力完了ボタンを押したタイミングのステップ
    /// </summary>
    public const int ENTER_USER_ID_ACTION_NUMBER = 1;
    /// <summary>
    /// プロローグ会話終了後のステップ
    /// </summary>
    public const int CLEARED_PROLOGUE_ACTION_NUMBER = 2;

    /// <summary>
    /// True from the gift step upward, so steps 31, 41 and 100 need the full resource set while 0,
    /// 1, 11 and 21 do not.
    /// </summary>
    public bool NeedAllResource
    {
        get
        {
            return tutorial_step >= TUTORIAL_STEP_RECEIVE_GIFT;
        }
    }

    /// <summary>
    /// Reading this getter can change state. At the gift or card pack step, an active gift or card
    /// pack maintenance code makes it store TUTORIAL_END in tutorial_step. Later reads and
    /// NeedAllResource then see 100 even after maintenance ends, until Update or the setter writes
    /// a new value. For example, step 41 with SHOP_CARDPACK_MAINTENANCE listed returns 100.
    /// </summary>
    public int TutorialStep
    {
        get
        {
            //ギフトか課金のメンテしかない
            if (tutorial_step == TUTORIAL_STEP_RECEIVE_GIFT || tutorial_step == TUTORIAL_STEP_BUY_CARD_PACK)
            {
                // With no maintenance list loaded, the stored step is returned unchanged.
                if (Wizard.Data.MaintenanceCodeList != null)
                {
                    bool gift_maintenance = Wizard.Data.MaintenanceCodeList.Contains(Wizard.NetworkDefine.MAINTENANCE_TYPE.GIFT_MAINTENANCE);
                    bool card_pack_maintenance = Wizard.Data.MaintenanceCodeList.Contains(Wizard.NetworkDefine.MAINTENANCE_TYPE.SHOP_CARDPACK_MAINTENANCE);

                    //メンテしてるだと！
                    if (gift_maintenance || card_pack_maintenance)
                    {
                        //End扱い
                        tutorial_step = TUTORIAL_END;
                    }
                }
            }
            return tutorial_step;
        }
        set { tutorial_step = value; }
    }

    /// <summary>
    /// Changes the step only when the response carries tutorial_step; a response without it leaves
    /// the current step in place.
    /// </summary>
    public void Update(LitJson.JsonData data)
    {
        if (data.Keys.Contains("tutorial_step"))
            tutorial_step = data["tutorial_step"].ToInt();
    }

}
/// <summary>
/// Vote screen state filled from a response; vote_target_list maps an integer key to a string for
/// each vote target.
/// </summary>
public class VoteData : HeaderData
{
    /// 投票済みフラグ
    public bool is_vote;
    /// 投票済み画面のタイトル
    public string title_text;
    /// 投票結果の前のテキスト情報
    public string before_content_text;
    /// 投票結果の後のテキスト情報
    public string after_content_text;
    /// つぶやく文言
    public string tweet_text;
    /// つぶやくタグ
    public string tweet_tag;
    /// つぶやくURL
    public string tweet_url;
    /// つぶやく画像
    public string tweet_image;
    /// 投票内容
    public string vote_name;
    /// 投票先リスト
    public Dictionary<int, string> vote_target_list;
}
