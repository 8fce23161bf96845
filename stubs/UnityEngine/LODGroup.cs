// Stand-in for Unity's LODGroup and LOD: keeps the levels of detail (their renderers) set on the group.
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
            return (LOD[])_lods.Clone();
        }
    }
}
