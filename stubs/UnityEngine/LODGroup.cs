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

        public int lodCount => _lods.Length;

        public LOD[] GetLODs()
        {
            return (LOD[])_lods.Clone();
        }

        public void SetLODs(LOD[] lods)
        {
            _lods = lods == null ? new LOD[0] : (LOD[])lods.Clone();
        }
    }
}
