/*
 * Holds what ResourceManager needs to load one resource: its id, the bundle paths it depends on,
 * and a loaded flag that the manager sets after loading and clears on unload. Subclasses choose a
 * constructor by how many paths they have, and the single-path constructor wraps its path in a
 * one-element array.
 */
using System.Collections.Generic;

namespace Wizard.Scenario2.Resource
{
    public class ResourceHandleBase : IResourceHandle
    {
        //
        // Properties
        //
        public string ResourceId { get; }
        public IReadOnlyList<string> ResourcePaths { get; }

        /// <summary>
        /// <para>ロードされたかどうか</para>
        /// </summary>
        public bool IsLoaded { get; set; }

        //
        // Impl.
        //
        /// <summary>
        /// <para>リソースIDが複数のアセットバンドルに紐づいている場合はこちらを使用</para>
        /// </summary>
        /// <param name="resourceId"></param>
        /// <param name="resourcePaths"></param>
        public ResourceHandleBase(string resourceId, IReadOnlyList<string> resourcePaths)
        {
            ResourceId = resourceId;
            ResourcePaths = resourcePaths;
        }

        /// <summary>
        /// <para>リソースIDが１つのアセットバンドルに紐づいている場合はこちらを使用</para>
        /// </summary>
        public ResourceHandleBase(string resourceId, string resourcePath) 
            : this(resourceId, new [] { resourcePath })
        {
            
        }
    }
}
