using System;
using System.Collections.Generic;
using UnityEngine;

public partial class EffectMgr
{
    /// <summary>
    /// Loads the effect's materials and shaders with no callback (the caller only keeps the
    /// returned asset paths to unload them later).
    /// </summary>
    public List<string> SetUIParticleShader(GameObject effectObj)
    {
        return SetUIParticleShader(effectObj, null);
    }

    /// <summary>
    /// The same load; isBack puts the effect's renderers one sorting step behind the others so
    /// it is drawn under the panel it sits in.
    /// </summary>
    public List<string> SetUIParticleShader(GameObject effectObj, bool isBack)
    {
        var paths = SetUIParticleShader(effectObj, null);
        if (isBack && effectObj != null)
        {
            foreach (var renderer in effectObj.GetComponentsInChildren<Renderer>(true))
            {
                renderer.sortingOrder -= 1;
            }
        }
        return paths;
    }

    /// <summary>
    /// The load for effects shown outside a battle's field. Without sufficient time the caller
    /// goes on at once and the materials finish loading behind it; ranking effects sit on the
    /// ranking screen, so they never count as battle effects.
    /// </summary>
    public List<string> SetUIParticleShader(List<GameObject> effectObjList, Action callback, bool isSufficientTime, bool isRanking, bool isBattle = false)
    {
        if (!isSufficientTime)
        {
            if (callback != null)
                callback();
            callback = () => { };
        }
        return SetUIParticleShader(effectObjList, callback, isBattle && !isRanking, false);
    }
}
