// Stand-in for Unity's LODGroup and LOD: keeps the levels of detail (their renderers) set on the group; a blank prefab copy's group holds its model's levels.
using System.Linq;

namespace UnityEngine
{
    public struct LOD
    {
        public float screenRelativeTransitionHeight;
        public Renderer[] renderers;

        public LOD(float screenRelativeTransitionHeight, Renderer[] renderers)
        {
            this.screenRelativeTransitionHeight = screenRelativeTransitionHeight;
            this.renderers = renderers;
        }
    }

    public class LODGroup : Component
    {
        private LOD[] _lods = new LOD[0];

        public bool enabled { get; set; } = true;

        public LOD[] GetLODs()
        {
            // A blank model copy's group holds the levels its meshes answer (GameObject.BlankModelLevels), a level per mesh with its renderer.
            if (_lods.Length == 0 && gameObject.m_blank && !gameObject.m_isAsset)
                return gameObject.GetComponentsInChildren(typeof(MeshFilter), true).Select(f => new LOD(0f, new Renderer[] { f.GetComponent<MeshRenderer>() })).ToArray();
            return (LOD[])_lods.Clone();
        }
    }
}
