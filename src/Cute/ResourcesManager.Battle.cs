namespace Cute
{
	public partial class ResourcesManager
	{
		//! The asset at path, kept in the cache or not; the battle loads it at once (isAsync has no other way here).
		public UnityEngine.Object LoadObject(string path, bool isCache, bool isAsync)
		{
			return LoadObject(path, true, false, false, false, isCache);
		}
	}
}
