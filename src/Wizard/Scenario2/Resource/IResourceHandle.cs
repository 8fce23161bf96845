/*
 * Names one scenario resource by id and file paths, with a settable flag recording whether it is
 * loaded.
 */
using System.Collections.Generic;

namespace Wizard.Scenario2.Resource
{
    // このデータの所持者がリソースの管理権限を持つ
    public interface IResourceHandle
    {
        string ResourceId { get; }
        IReadOnlyList<string> ResourcePaths { get; }
        bool IsLoaded { get; set; }
    }
}
