using System.Collections.Generic;
using UnityEngine;

public partial class EffectMgr
{
    /// <summary>
    /// Sets up a UI effect's particle shaders when nobody waits for it to finish; returns the
    /// asset paths it loads so the caller can free them.
    /// </summary>
    public List<string> SetUIParticleShader(GameObject effectObj)
    {
        return SetUIParticleShader(effectObj, null);
    }
}
