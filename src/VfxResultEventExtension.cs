using System;
using System.Collections.Generic;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Calls every handler of an event whose handlers return effects and plays their effects one
/// after another, in the order the handlers were added. An event with no handlers gives the
/// empty effect.
/// </summary>
public static class VfxResultEventExtension
{
    public static VfxBase GetAllFuncVfxResults(this Func<VfxBase> handlers)
    {
        var results = new List<VfxBase>();
        if (handlers != null)
        {
            foreach (Func<VfxBase> handler in handlers.GetInvocationList())
            {
                results.Add(handler());
            }
        }
        return Combine(results);
    }

    public static VfxBase GetAllFuncVfxResults<T>(this Func<T, VfxBase> handlers, T arg)
    {
        var results = new List<VfxBase>();
        if (handlers != null)
        {
            foreach (Func<T, VfxBase> handler in handlers.GetInvocationList())
            {
                results.Add(handler(arg));
            }
        }
        return Combine(results);
    }

    private static VfxBase Combine(List<VfxBase> results)
    {
        results.RemoveAll(v => v == null);
        if (results.Count == 0)
        {
            return NullVfx.GetInstance();
        }
        return results.Count == 1 ? results[0] : SequentialVfxPlayer.Create(results);
    }
}
