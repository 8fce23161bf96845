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
}
