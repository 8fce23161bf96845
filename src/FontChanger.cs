/*
 * Loads the font asset bundle picked from saved data and publishes the loaded Font and its name
 * through Global. Both coroutines build a lower-cased bundle name, ask the asset manager to cache
 * it, and yield one frame at a time until the cache callback sets a captured flag; only then do
 * they load the Font from the Font/ path and invoke the callback. FontTryChangePersistant uses the
 * pre-manifest persistent cache, and when it gets no handle or no font it clears the bundle cache
 * and sets the same default name that FontReset sets.
 */
using System;
using System.Collections;
using Cute;
using static Cute.Toolbox;
using UnityEngine;
using Wizard;
using Font = UnityEngine.Font;

public partial class FontChanger
{
	private static Cute.AssetManager AssetManager { get { return Cute.Toolbox.AssetManager; } }
	private static Cute.SavedataManager SavedataManager { get { return Cute.Toolbox.SavedataManager; } }
	public void Start()
	{
	}

    public static IEnumerator FontChange(Action callback)
    {
        // Only the bundle name is lower-cased; the Font/ resource path keeps the saved casing, so
        // a saved value "Abc" caches font_abc.unity3d but loads Font/Abc.
        string font = getFont();
        string assetName = "font_" + font + ".unity3d";
        bool isDone = false;
        string filename = assetName.ToLower();
        AssetManager.CacheAsset(filename, delegate
        {
            AssetHandle assetHandle = global::Cute.Toolbox.AssetManager.GetAssetHandle(filename);
            if (assetHandle != null)
            {
                assetHandle.isMultipleHandleIgnorAsset = true;
            }
            isDone = true;
        });
        // The cache callback may arrive on a later frame, so the coroutine cannot load the Font
        // until isDone is set; if the callback never runs, this loop never ends.
        while (!isDone)
        {
            yield return 0;
        }
        Global.GAME_FONT = Cute.Toolbox.ResourcesManager.LoadObject<Font>("Font/" + font);
        // When the load returns null, GAME_FONT_NAME is left as it was and can still name an
        // earlier font.
        if (Global.GAME_FONT != null)
        {
            Global.GAME_FONT_NAME = font;
        }
        callback?.Invoke();
    }

    public static IEnumerator FontTryChangePersistant(Action callback)
    {
        string font = getFont();
        string assetName = "font_" + font + ".unity3d";
        bool isDone = false;
        bool isHandle = false;
        string filename = assetName.ToLower();
        AssetManager.CachePersistantAssetBeforeManifestLoad(filename, delegate
        {
            AssetHandle assetHandle = global::Cute.Toolbox.AssetManager.GetAssetHandle(filename);
            if (assetHandle != null)
            {
                assetHandle.isMultipleHandleIgnorAsset = true;
                Cute.Toolbox.ResourcesManager.RegistTemporaryAsset(filename);
                isHandle = true;
            }
            isDone = true;
        });
        while (!isDone)
        {
            yield return 0;
        }
        // Without a handle the load is skipped, which sends control into the fallback branch
        // below.
        if (isHandle)
        {
            Global.GAME_FONT = Cute.Toolbox.ResourcesManager.LoadObject<Font>("Font/" + font);
        }
        else
        {
            Global.GAME_FONT = null;
        }
        if (Global.GAME_FONT != null)
        {
            Global.GAME_FONT_NAME = font;
        }
        else
        {
            AssetManager.ClearAssetCacheAssetBundle();
            Global.GAME_FONT_NAME = "A-OTF-KaiminTuStd-Bold";
        }
        callback?.Invoke();
    }

    public static void FontReset()
    {
        Global.GAME_FONT = null;
        Global.GAME_FONT_NAME = "A-OTF-KaiminTuStd-Bold";
    }

    private static string getFont()
    {
        // Passes the font type for the English language type as the default for LANG_FONT.
        return SavedataManager.GetString("LANG_FONT", Global.GetFontLangType(Global.LANG_TYPE.Eng.ToString()));
    }
}
