/*
 * Loads a colon-separated text asset of enum names and HTML colour strings into a static map, then
 * answers colour lookups from it, returning red for anything unknown.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Cute;
using static Cute.Toolbox;

namespace Wizard
{
public static class ColorCode
{
    public const string MASTER_NAME = "color_code";
    static Dictionary<eColorCodeId, Color> _colorCodeDic = new Dictionary<eColorCodeId, Color>();
    const char INFO_DELIMITER=':';

    public static void BuildData()
    {

        var textAsset = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(MASTER_NAME,Cute.ResourcesManager.AssetLoadPathType.MasterEtc,true), true, false) as TextAsset;

        // Trimming and dropping carriage returns keeps stray blank lines and '\r' characters out
        // of the ids and colour strings.
        var dataArray = textAsset.text.Trim().Replace("\r", "").Split('\n');
        for (int i = 0; i < dataArray.Length; i++)
        {
            var columns = dataArray[i].Split(INFO_DELIMITER);
            eColorCodeId id;
            // Lines whose first field isn't an eColorCodeId name are skipped, and a repeated id
            // keeps the colour from its last line.
            if (Enum.TryParse(columns[0], out id))
            {
                Color c;
                ColorUtility.TryParseHtmlString(columns[1], out c);
                _colorCodeDic[id] = c;
            }
            
        }
    }

    public static Color GetWithString(string id)
    {
        eColorCodeId colorCodeId;
        if(Enum.TryParse(id,out colorCodeId) )
        {
            return Get(colorCodeId);
        }

        return Color.red;
    }

    public static Color Get(eColorCodeId id)
    {
        Color color;
        // Until BuildData has run the map is empty, so every lookup falls back to red.
        if (!_colorCodeDic.TryGetValue(id, out color))
        {
            
            return Color.red;
        }

        return color;
    }
}
}
