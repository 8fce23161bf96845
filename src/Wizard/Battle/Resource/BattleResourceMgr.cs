/*
 * Loads and caches what a battle displays, returning each load as a VfxBase that callers wait on,
 * with the caching done in callbacks that run after the load. Four dictionaries keyed by full
 * asset path hold the state: effect user counts, shared objects, materials and the two choice
 * brave meshes. A Get method returns an entry only after its Load callback has stored it, and
 * gives null when the asset did not load as the expected type. Frame and card image material paths
 * are built by static helpers, so loads and lookups always resolve to the same key.
 */
using System;
using System.Collections.Generic;
using Cute;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Resource
{
    /// <summary>
    /// Loads what a battle shows: assets by path, battle effects (counted by the cards that use
    /// them), shared objects, card frame materials by rarity, card image materials and the choice
    /// brave card mesh. Each load returns the effect that waits for it; what is loaded is kept
    /// for the battle and given out by path.
    /// </summary>
    public class BattleResourceMgr : IBattleResourceMgr
    {
        /// <summary>
        /// Counts users per effect key: the objectPath passed to LoadEffectBattle, or its
        /// objectFullPath when objectPath is null. An entry is removed once its count would fall to
        /// zero.
        /// </summary>
        private readonly Dictionary<string, int> _effectBattleRefCounts = new Dictionary<string, int>();
        private readonly Dictionary<string, GameObject> _sharedObjects = new Dictionary<string, GameObject>();
        private readonly Dictionary<string, Material> _materials = new Dictionary<string, Material>();
        private readonly Dictionary<string, Mesh> _meshes = new Dictionary<string, Mesh>();

        public const string CHOICE_BRAVE_MESH = "choice_brave";
        public const string CHOICE_BRAVE_MESH_ALTERNATE = "choice_brave_alt";

        private static ResourcesManager Resources { get { return Toolbox.ResourcesManager; } }

        public virtual VfxBase LoadAsset(string path, ResourcesManager.AssetLoadPathType pathType, Action action)
        {
            return LoadAsset(Resources.GetAssetTypePath(path, pathType), action);
        }

        public virtual VfxBase LoadAsset(string fullPath, Action action = null)
        {
            // An empty path loads nothing; the action still runs and a NullVfx is returned, so
            // callers can chain the result unconditionally.
            if (string.IsNullOrEmpty(fullPath))
            {
                action.Call();
                return NullVfx.GetInstance();
            }
            return new WaitLoadResourceVfx(fullPath, action);
        }

        /// <summary>Loads a battle effect and its sound sheet; each load counts one user of the effect.</summary>
        public virtual VfxBase LoadEffectBattle(string objectFullPath, string objectPath, string sePath)
        {
            int count;
            // A missing key leaves count at 0, so the first load stores 1.
            _effectBattleRefCounts.TryGetValue(objectPath ?? objectFullPath, out count);
            _effectBattleRefCounts[objectPath ?? objectFullPath] = count + 1;
            var paths = new List<string> { objectFullPath };
            if (!string.IsNullOrEmpty(sePath))
                paths.Add(sePath);
            return new WaitLoadResourceVfx(paths);
        }

        /// <summary>One user of the effect is gone; the last one lets it go.</summary>
        public virtual VfxBase DecrementEffectBattleRefCount(string objectPath)
        {
            int count;
            // Decrementing needs the same key the load counted under; a null path or an unknown
            // key changes nothing. Example: two loads give 2, one decrement gives 1, and a second
            // removes the entry. Only the count changes here.
            if (objectPath != null && _effectBattleRefCounts.TryGetValue(objectPath, out count))
            {
                if (count <= 1)
                    _effectBattleRefCounts.Remove(objectPath);
                else
                    _effectBattleRefCounts[objectPath] = count - 1;
            }
            return NullVfx.GetInstance();
        }

        /// <summary>Loads an object kept for the whole battle (one shared instance when asked).</summary>
        public virtual VfxBase LoadShardObject(string path, bool isCreateSharedInstance = true)
        {
            return new WaitLoadResourceVfx(path, () =>
            {
                var prefab = Resources.LoadObject(path, false) as GameObject;
                // A failed load stores nothing, so GetSharedObject returns null for this path. A
                // repeat load replaces the stored entry.
                if (prefab == null)
                    return;
                // With isCreateSharedInstance the cache holds an instantiated copy; otherwise it
                // holds the loaded prefab itself.
                _sharedObjects[path] = isCreateSharedInstance ? UnityEngine.Object.Instantiate(prefab) : prefab;
            });
        }

        public GameObject GetSharedObject(string path)
        {
            GameObject sharedObject;
            // The null check is needed because a Dictionary lookup throws on a null key.
            return path != null && _sharedObjects.TryGetValue(path, out sharedObject) ? sharedObject : null;
        }

        public GameObject InstantiateSharedObject(string path)
        {
            var sharedObject = GetSharedObject(path);
            // Clones whatever is cached, whether that is the shared instance or the prefab.
            return sharedObject != null ? UnityEngine.Object.Instantiate(sharedObject) : null;
        }

        /// <summary>The card frame material of a rarity (battle or hand frame, follower or spell, choice brave).</summary>
        public static string GetRerityMaterialPath(bool isBattle, bool isSpell, int rarity, bool isChoiceBrave = false)
        {
            // Example: isBattle true, isSpell false, rarity 3, not choice brave gives
            // frame_battle_unit_3; with isChoiceBrave the name becomes frame_battle_unit_3_brave.
            var name = string.Format("frame_{0}_{1}_{2}{3}", isBattle ? "battle" : "hand", isSpell ? "spell" : "unit", rarity, isChoiceBrave ? "_brave" : "");
            return Resources.GetAssetTypePath(name, ResourcesManager.AssetLoadPathType.CardFrameMaterialPlus);
        }

        public VfxBase LoadRerityMaterial(bool isBattle, bool isSpell, int rarity, bool isChoiceBrave = false)
        {
            return LoadMaterial(GetRerityMaterialPath(isBattle, isSpell, rarity, isChoiceBrave));
        }

        public Material GetRerityMaterial(bool isBattle, bool isSpell, int rarity, bool isChoiceBrave = false)
        {
            return GetMaterial(GetRerityMaterialPath(isBattle, isSpell, rarity, isChoiceBrave));
        }

        /// <summary>The image material of a card (spells and followers apart, evolved or not).</summary>
        public static string GetCardImageMaterialPath(int cardId, bool isAction, bool isEvolve)
        {
            // Example: card 100 evolved gives 100_1 and unevolved gives 100_0; isAction picks the
            // spell or the unit material folder.
            var name = cardId + (isEvolve ? "_1" : "_0");
            return Resources.GetAssetTypePath(name, isAction ? ResourcesManager.AssetLoadPathType.SpellCardMaterial : ResourcesManager.AssetLoadPathType.UnitCardMaterial);
        }

        public VfxBase LoadCardImageMaterial(int cardId, bool isAction, bool isEvolve)
        {
            return LoadMaterial(GetCardImageMaterialPath(cardId, isAction, isEvolve));
        }

        public Material GetCardImageMaterial(int cardId, bool isAction, bool isEvolve)
        {
            return GetMaterial(GetCardImageMaterialPath(cardId, isAction, isEvolve));
        }

        public VfxBase UnloadCardImageMaterial(int cardId, bool isAction, bool isEvolve)
        {
            // Removes only the cache entry, so a later LoadCardImageMaterial loads the material
            // again.
            _materials.Remove(GetCardImageMaterialPath(cardId, isAction, isEvolve));
            return NullVfx.GetInstance();
        }

        public VfxBase LoadChoiceBraveCardMesh()
        {
            // Both meshes load in one wait; each is cached only if it loaded as a Mesh, so one
            // side can be missing while the other is present.
            return new WaitLoadResourceVfx(new[] { MeshPath(false), MeshPath(true) }, () =>
            {
                foreach (bool isAlternate in new[] { false, true })
                {
                    var mesh = Resources.LoadObject(MeshPath(isAlternate), false) as Mesh;
                    if (mesh != null)
                        _meshes[MeshPath(isAlternate)] = mesh;
                }
            });
        }

        public Mesh GetChoiceBraveCardMesh(bool isAlternate)
        {
            Mesh mesh;
            return _meshes.TryGetValue(MeshPath(isAlternate), out mesh) ? mesh : null;
        }

        private static string MeshPath(bool isAlternate)
        {
            return Resources.GetAssetTypePath(isAlternate ? CHOICE_BRAVE_MESH_ALTERNATE : CHOICE_BRAVE_MESH, ResourcesManager.AssetLoadPathType.CardFrameMesh);
        }

        /// <summary>Loads a battle effect and makes an instance of it; the callback gets the instance.</summary>
        public virtual VfxBase LoadAndCreateEffectBattleInstance(string objectPath, EffectMgr.EngineType engineType, string sePath, Action<EffectBattle> loadEndCallback)
        {
            var paths = new List<string> { objectPath };
            if (!string.IsNullOrEmpty(sePath))
                paths.Add(sePath);
            // The instance is created only after the wait for the effect and its sound sheet has
            // finished.
            return SequentialVfxPlayer.Create(
                new WaitLoadResourceVfx(paths),
                InstantVfx.Create(() =>
                {
                    var prefab = Resources.LoadObject(objectPath, false) as GameObject;
                    // A missing prefab still yields an empty GameObject named after the path, so
                    // the callback always receives an effect.
                    var instance = prefab != null ? UnityEngine.Object.Instantiate(prefab) : new GameObject(objectPath);
                    // Uses the instance's own EffectBattle when it has one; otherwise one is
                    // added.
                    var effect = instance.GetComponent<EffectBattle>() ?? instance.AddComponent<EffectBattle>();
                    effect.engineType = engineType;
                    if (loadEndCallback != null)
                        loadEndCallback(effect);
                }));
        }

        public void DestroyEffectBattleInstance(EffectBattle effect)
        {
            // Destroys the effect's whole GameObject, not just the component.
            if (effect != null)
                UnityEngine.Object.Destroy(effect.gameObject);
        }

        private VfxBase LoadMaterial(string path)
        {
            // A material that is already cached is not loaded again, and the returned NullVfx
            // needs no wait.
            if (_materials.ContainsKey(path))
                return NullVfx.GetInstance();
            return new WaitLoadResourceVfx(path, () =>
            {
                var material = Resources.LoadObject<Material>(path, false);
                // A failed load is not cached, so GetMaterial keeps returning null and a later
                // LoadMaterial retries.
                if (material != null)
                    _materials[path] = material;
            });
        }

        private Material GetMaterial(string path)
        {
            Material material;
            return _materials.TryGetValue(path, out material) ? material : null;
        }
    }
}
