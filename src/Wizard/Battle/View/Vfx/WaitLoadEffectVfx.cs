/*
 * Loads 2D effect prefabs, creates them under the effect container, applies the UI particle shader
 * and waits for it. WaitLoadEffectVfx does this for one file and passes the instance to a
 * callback. WaitLoadEffectAndSetSeVfx wraps that callback to attach a CRI sound cue first.
 * WaitLoadEffectAndSetSeParallelVfx handles a list of files at once. Each registers a resource
 * wait, an instant creation step and then a WaitCallbackVfx, so the sequence ends only when
 * SetUIParticleShader's callback fires.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// エフェクトを読み込んでセットして引数で指定したフラグが立つのを待つ
    /// </summary>
    public class WaitLoadEffectVfx : SequentialVfxPlayer
    {
        /// <summary>
        /// NowStep records progress from 0 to 6 through loading and creation, so an outside reader
        /// can see where a stalled load stopped. It stays 0 when loading is skipped.
        /// </summary>
        public int NowStep { get; private set; }
        public string FileName { get; private set; }

        public WaitLoadEffectVfx(string fileName, Action<GameObject> setEffectObject)
        {
            NowStep = 0;
            FileName = fileName;

            // During recovery or for an empty file name nothing is registered, so the sequence is
            // empty and setEffectObject is never called.
            if (BattleManagerBase.GetIns().IsRecovery || fileName == string.Empty)
            {
                return;
            }
            var waitCallbackVfx = new WaitCallbackVfx();

            NowStep = 1;
            var assetLoadPathType = Cute.ResourcesManager.AssetLoadPathType.Effect2D;
            // The resource wait uses the path built with false, while the instantiate step
            // rebuilds the path with true.
            var resourcePath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(fileName, assetLoadPathType, false);
            NowStep = 2;
            // エフェクトの読込
            Register(new WaitLoadResourceVfx(resourcePath));

            Register(
                InstantVfx.Create(() =>
                {
                    NowStep = 3;
                    // エフェクトの生成
                    var assetPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(fileName, assetLoadPathType, true);
                    var originObject = Cute.Toolbox.ResourcesManager.LoadObject<GameObject>(assetPath, true, false);
                    var effectObject = UnityEngine.Object.Instantiate(originObject);

                    NowStep = 4;
                    effectObject.transform.parent = GameMgr.GetIns().GetEffectMgr().EffectContainer.transform;
                    // The second argument is evaluated after AddComponent has already used
                    // effectObject.
                    effectObject.AddComponent<Effect>().Init(EffectMgr.EffectType.NONE, effectObject != null);

                    NowStep = 5;
                    GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(
                        new List<GameObject>() { effectObject }, () =>
                        {
                            // Releasing the wait here is what lets the sequence end.
                            waitCallbackVfx.Callback();
                        }, isSufficientTime: true, isRanking: false);

                    NowStep = 6;
                    // The callback gets the object right after shader setup is requested, possibly
                    // before the shader callback has released the wait.
                    setEffectObject(effectObject);
                }));

            Register(waitCallbackVfx);
        }
    }

    /// <summary>
    /// エフェクトを読み込んでSEをセットするVFX
    /// </summary>
    public class WaitLoadEffectAndSetSeVfx : WaitLoadEffectVfx
    {
        public WaitLoadEffectAndSetSeVfx(string fileName, string criSeName, System.Action<GameObject> setEffectObject)
            : base(fileName, (effectObject) =>
            {
                // In recovery, or when the sound manager rejects new sounds, this returns before
                // the caller's setEffectObject, so the caller never receives the created effect.
                if (BattleManagerBase.GetIns().IsRecovery || GameMgr.GetIns().GetSoundMgr().IsRejectNewSound())
                {
                    return;
                }

                if (effectObject != null && !string.IsNullOrEmpty(criSeName))
                {
                    effectObject.AddComponent<CriWare.CriAtomSource>().cueName = criSeName;
                }
                setEffectObject.Call(effectObject);
            })
        {
        }
    }

    /// <summary>
    /// 複数のエフェクトを読み込んでSEをセットして同時に再生させるVFX
    /// </summary>
    public class WaitLoadEffectAndSetSeParallelVfx : SequentialVfxPlayer
    {
        /// <summary>
        /// The lists are index-aligned: criSeNameList needs at least as many entries as
        /// fileNameList. The created effects are appended to the caller's effectObjectList.
        /// </summary>
        public WaitLoadEffectAndSetSeParallelVfx(List<string> fileNameList, List<string> criSeNameList, List<GameObject> effectObjectList)
        {
            if(BattleManagerBase.GetIns().IsRecovery)
            {
                return;
            }
            var waitCallbackVfx = new WaitCallbackVfx();
            var assetLoadPathType = Cute.ResourcesManager.AssetLoadPathType.Effect2D;
            var effectMgr = GameMgr.GetIns().GetEffectMgr();
            // エフェクトの読込
            Register(new WaitLoadResourceVfx(
                    fileNameList.Select(f => Cute.Toolbox.ResourcesManager.GetAssetTypePath(f, assetLoadPathType, false))));
            Register(
                InstantVfx.Create(() =>
                {
                    for (int count = 0; count < fileNameList.Count; ++count)
                    {
                        var resourcePath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(fileNameList[count], assetLoadPathType, true);
                        
                        // エフェクトの生成
                        var originObject = Cute.Toolbox.ResourcesManager.LoadObject<GameObject>(resourcePath, true, false);
                        var effectObject = UnityEngine.Object.Instantiate(originObject);

                        effectObject.transform.parent = effectMgr.EffectContainer.transform;
                        effectObject.AddComponent<Effect>().Init(EffectMgr.EffectType.NONE, effectObject != null);
                        // When new sounds are rejected, the effect is still created but not added
                        // to effectObjectList, so neither the shader setup nor the caller sees it.
                        if (!GameMgr.GetIns().GetSoundMgr().IsRejectNewSound())
                        {
                            if (effectObject != null && !string.IsNullOrEmpty(criSeNameList[count]))
                            {
                                effectObject.AddComponent<CriWare.CriAtomSource>().cueName = criSeNameList[count];
                            }
                            effectObjectList.Add(effectObject);
                        }
                    }

                    // The shader is applied once to the whole list, including any entries the
                    // caller had already put in it.
                    effectMgr.SetUIParticleShader(
                            effectObjectList, () =>
                            {
                                waitCallbackVfx.Callback();
                            }, isSufficientTime: true, isRanking: false);
                }));
            // The sequence ends only after the shader callback releases this wait, which happens
            // once for all effects.
            Register(waitCallbackVfx);
        }
    }
}
