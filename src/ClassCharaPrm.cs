using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// A class's leader character: its class and skin, its name, how it is shown (icon, label
/// colour, model path and flags), its voice lines (EmotionType) and motions, and the player's
/// level, experience and record with the class.
/// </summary>
public class ClassCharaPrm : Wizard.ClassCharacterMasterData
{
    /// <summary>
    /// The voice lines and emotes of a leader.
    /// </summary>
    public enum EmotionType
    {
        NULL,
        GREET,
        THANK,
        APOLOGY,
        PRAISE,
        SURPRISE,
        WORRY,
        CONFUSE,
        PROVOCATION,
        SELECT,
        LEADER_SELECT,
        BATTLESTART_SAME,
        BATTLESTART_DIFF,
        EVOLUTION_1,
        EVOLUTION_2,
        EVOLUTION_3,
        DAMAGE_S_1,
        DAMAGE_S_2,
        DAMAGE_S_3,
        DAMAGE_L_1,
        DAMAGE_L_2,
        WIN,
        LOSE,
        STORY_LOSE,
    }

    /// <summary>
    /// The leader model's motions; the names are the animation clip names.
    /// </summary>
    public enum MotionType
    {
        idle,
        battle_idle_normal,
        evo_idle_normal,
        wait_pose,
        damage,
        extra,
        opponentBrave,
        opponentJoy,
        opponentSmile,
        z_idle,
        z_damage,
        z_pose4,
        z_pose5,
    }

    /// <summary>
    /// The leader's face textures.
    /// </summary>
    public enum FaceType
    {
        skin_01,
        skin_02,
    }

    // One colour a class, used for class names.
    private static readonly Dictionary<CardBasePrm.ClanType, Color> ClassColors = new Dictionary<CardBasePrm.ClanType, Color>
    {
        { CardBasePrm.ClanType.ALL, new Color(0.85f, 0.85f, 0.85f, 1f) },
        { CardBasePrm.ClanType.FOREST, new Color(0.45f, 0.85f, 0.35f, 1f) },
        { CardBasePrm.ClanType.ROYAL, new Color(0.95f, 0.85f, 0.3f, 1f) },
        { CardBasePrm.ClanType.WITCH, new Color(0.35f, 0.55f, 1f, 1f) },
        { CardBasePrm.ClanType.DRAGON, new Color(0.95f, 0.6f, 0.25f, 1f) },
        { CardBasePrm.ClanType.NECRO, new Color(0.7f, 0.4f, 0.9f, 1f) },
        { CardBasePrm.ClanType.VAMPIRE, new Color(0.9f, 0.25f, 0.3f, 1f) },
        { CardBasePrm.ClanType.BISHOP, new Color(0.95f, 0.95f, 0.8f, 1f) },
        { CardBasePrm.ClanType.NEMESIS, new Color(0.4f, 0.85f, 0.9f, 1f) },
    };

    public bool IsRandomLeaderSkin;
    public List<int> LeaderSkinIdList = new List<int>();

    private int _classCharaLv = 1;
    private int _classCharaExp;
    private int _classCharaWin;
    private int _classCharaBattleCount;

    public ClassCharaPrm(int charaId, string charaName, CardBasePrm.ClanType clan, int skinId)
    {
        chara_id = charaId;
        chara_name = charaName;
        this.clan = clan;
        class_id = (int)clan;
        skin_id = skinId;
        _className = GetNameText(clan);
        path = "class_chara_" + skinId;
    }

    public int GetClassCharaLv() { return _classCharaLv; }

    public int GetClassCharaExp() { return _classCharaExp; }

    public int GetClassCharaWin() { return _classCharaWin; }

    public void SetClassCharaLv(int lv) { _classCharaLv = lv; }

    public void SetClassCharaExp(int exp) { _classCharaExp = exp; }

    public void AddClassCharaWin() { _classCharaWin++; }

    public void AddClassCharaBattleCount() { _classCharaBattleCount++; }

    /// <summary>
    /// Takes the player's level, experience and record with the class from a user_class_list
    /// entry of the server's answer.
    /// </summary>
    public void SetParamWithUserClassJson(JsonData json)
    {
        if (json.ContainsKey("level")) _classCharaLv = ReadInt(json["level"]);
        if (json.ContainsKey("exp")) _classCharaExp = ReadInt(json["exp"]);
        if (json.ContainsKey("win_count")) _classCharaWin = ReadInt(json["win_count"]);
        if (json.ContainsKey("battle_count")) _classCharaBattleCount = ReadInt(json["battle_count"]);
        if (json.ContainsKey("leader_skin_id")) skin_id = ReadInt(json["leader_skin_id"]);
        if (json.ContainsKey("is_random_leader_skin")) IsRandomLeaderSkin = ReadInt(json["is_random_leader_skin"]) != 0;
        if (json.ContainsKey("random_leader_skin_id_list") && json["random_leader_skin_id_list"].IsArray)
        {
            LeaderSkinIdList = new List<int>();
            var list = json["random_leader_skin_id_list"];
            for (int i = 0; i < list.Count; i++)
                LeaderSkinIdList.Add(ReadInt(list[i]));
        }
    }

    private static int ReadInt(JsonData data)
    {
        if (data.IsInt) return (int)data;
        if (data.IsLong) return (int)(long)data;
        int value;
        return int.TryParse(data.ToString(), out value) ? value : 0;
    }

    /// <summary>
    /// The class's name as the screens show it.
    /// </summary>
    public static string GetNameText(CardBasePrm.ClanType clan)
    {
        if (clan == CardBasePrm.ClanType.ALL)
            return "Neutral";
        string name = clan.ToString().ToLowerInvariant();
        return char.ToUpperInvariant(name[0]) + name.Substring(1);
    }

    /// <summary>
    /// The sprite of the class's icon in the common atlas.
    /// </summary>
    public static string GetIconSpriteName(CardBasePrm.ClanType clan)
    {
        return "icon_class_" + ((int)clan).ToString("00");
    }

    public static string GetIconSpriteName(int clan)
    {
        return GetIconSpriteName((CardBasePrm.ClanType)clan);
    }

    /// <summary>
    /// The class's icon texture.
    /// </summary>
    public static Texture GetClassIconTexture(int clan)
    {
        return Resources.Load<Texture>("Texture/ClassIcon/" + GetIconSpriteName(clan));
    }

    /// <summary>
    /// Colours a label in the class's colour, with a dark outline.
    /// </summary>
    public static void SetClassLabelSetting(UILabel label, CardBasePrm.ClanType clan)
    {
        if (label == null)
            return;
        Color color;
        if (!ClassColors.TryGetValue(clan, out color))
            color = Color.white;
        label.color = color;
        label.effectStyle = UILabel.Effect.Outline;
        label.effectColor = new Color(color.r * 0.25f, color.g * 0.25f, color.b * 0.25f, 1f);
    }

    public static void SetClassLabelSetting(UILabel label, int clan)
    {
        SetClassLabelSetting(label, (CardBasePrm.ClanType)clan);
    }
}
