using UnityEngine;

namespace Wizard
{
    public partial class MyPageHomeDialog
    {
        /// <summary>The dialog with nothing to call when it closes.</summary>
        public static void Create(GameObject prefab, MyPageHomeDialogData data)
        {
            Create(prefab, data, null);
        }
    }
}
