using System.Collections.Generic;

namespace Wizard
{
    public partial class DegreeHelper
    {
        /// <summary>The title's assets as an asset group loads them.</summary>
        public static List<string> GetDegreeResourceList(long id, DegreeType type)
        {
            return GetDegreeResourceList(id, type, false);
        }
    }
}
