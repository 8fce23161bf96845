/*
 * Resolves asset paths for degree images of two sizes and applies them to an NGUI UITexture. The
 * id is written as at least four zero-padded digits and combined with a size-specific asset type.
 * Premium degrees also need a material and a mask texture. LoadInstant chains the steps: it loads
 * the resource list as a group, then calls InitializeDegree and passes the path list to the
 * caller.
 */
namespace Wizard
{
    using Cute;
    // using Data.Master;  (Data.Master is a field, not a namespace: its managers are reached through it below)
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public partial class DegreeHelper
    {
        /// <summary>
        /// The base image path always comes first. A premium degree adds its material and mask
        /// paths, giving three entries; otherwise there is one.
        /// </summary>
        public static List<string> GetDegreeResourceList(long id, DegreeType type, bool isFetch)
        {
            List<string> pathList = new List<string> {
                GetDegreePath(id, type, isFetch)
            };
            if (Data.Master.DegreeMgr.Get((int) id).IsPremium)
            {
                pathList.Add(GetDegreeMaterialPath(id, type, isFetch));
                pathList.Add(GetMaskPath(id, isFetch));
            }
            return pathList;
        }

        private static string GetDegreeMaterialPath(long id, DegreeType type, bool isFetch)
        {
            // The "0000" format pads short ids and never truncates: 5 gives "0005" and 12345 stays
            // "12345".
            return Cute.Toolbox.ResourcesManager.GetAssetTypePath(id.ToString("0000"), GetMaterialType(type), isFetch);
        }

        private static string GetDegreePath(long id, DegreeType type, bool isFetch)
        {
            return Cute.Toolbox.ResourcesManager.GetAssetTypePath(id.ToString("0000"), GetResourceType(type), isFetch);
        }

        private static Cute.ResourcesManager.AssetLoadPathType GetMaterialType(DegreeType type)
        {
            if (type != DegreeType.SMALL)
            {
                return Cute.ResourcesManager.AssetLoadPathType.DegreeMaterial_M;
            }
            return Cute.ResourcesManager.AssetLoadPathType.DegreeMaterial_S;
        }

        private static string GetMaskPath(long id, bool isFetch)
        {
            return Cute.Toolbox.ResourcesManager.GetAssetTypePath(id.ToString("0000"), Cute.ResourcesManager.AssetLoadPathType.DegreeMask, isFetch);
        }

        private static Cute.ResourcesManager.AssetLoadPathType GetResourceType(DegreeType type)
        {
            if (type != DegreeType.SMALL)
            {
                return Cute.ResourcesManager.AssetLoadPathType.Degree_M;
            }
            return Cute.ResourcesManager.AssetLoadPathType.Degree_S;
        }

        /// <summary>
        /// A premium degree gets its material plus the mask bound to "_MaskTex". Any other degree
        /// gets its material cleared to null, so a texture reused after showing a premium degree
        /// does not keep the old material.
        /// </summary>
        public static void InitializeDegree(UITexture texture, long id, DegreeType type)
        {
            string path = GetDegreePath(id, type, true);
            texture.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(path, true, false);
            if (Data.Master.DegreeMgr.Get((int) id).IsPremium)
            {
                string materialPath = GetDegreeMaterialPath(id, type, true);
                texture.material = Cute.Toolbox.ResourcesManager.LoadObject<Material>(materialPath, true, false);
                Texture maskTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(GetMaskPath(id, true), true, false);
                texture.material.SetTexture("_MaskTex", maskTexture);
            }
            else
            {
                texture.material = null;
            }
        }

        /// <summary>
        /// A static method has no MonoBehaviour of its own, so the UIManager instance runs the
        /// coroutine. The group is loaded with isFetch false, while InitializeDegree then resolves
        /// the assets with isFetch true.
        /// </summary>
        public static void LoadInstant(UITexture texture, long id, DegreeType type, Action<List<string>> onFinish)
        {
            List<string> path = GetDegreeResourceList(id, type, false);
            UIManager.GetInstance().StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupSync(path, delegate {
                InitializeDegree(texture, id, type);
                onFinish(path);
            }, true));
        }

        /// <summary>
        /// SMALL selects the `_S` asset types, and every other value selects the `_M` types.
        /// </summary>
        public enum DegreeType
        {
            SMALL,
            MIDDLE
        }
    }
}
