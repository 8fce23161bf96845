// Stand-in for the Unity engine's GameObject (its prefab rule, continued): a pop-up that its button opens and closes lies hidden in its prefab.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace UnityEngine
{
    public sealed partial class GameObject
    {
        static readonly Dictionary<FieldInfo, bool> s_toggled = new Dictionary<FieldInfo, bool>();

        // An object that the holder's code shows or hides by its own state (SetActive(!x.activeSelf), a pop-up its button opens and
        // closes) stands hidden in its prefab until opened, holding the table or grid of its rows declared right after it
        // (an options drop-down, Wizard.Dialog.Setting.ItemSelect._list: its _table of values, shown at the button's first click).
        static void LayToggledPopups(Component c, List<GameObject> made)
        {
            var fields = SerializedFields(c.GetType());
            for (int i = 0; i < fields.Length; i++)
            {
                if (!(fields[i].GetValue(c) is GameObject popup) || !made.Contains(popup) || !Toggled(fields[i])) continue;
                popup.SetActive(false);
                var rows = i + 1 < fields.Length ? fields[i + 1].GetValue(c) as Component : null;
                if ((rows is global::UITable || rows is global::UIGrid) && made.Contains(rows.m_gameObject)) rows.m_gameObject.m_transform.SetParent(popup.m_transform, false);
            }
        }

        // The holder's code reads the field's activeSelf and negates it (ldfld f, get_activeSelf, ldc.i4.0, ceq).
        static bool Toggled(FieldInfo f)
        {
            lock (s_copiedOnly)
            {
                if (s_toggled.TryGetValue(f, out bool known)) return known;
                var code = CodeOf(f.DeclaringType);
                return s_toggled[f] = code.Any(kv => Enumerable.Range(0, System.Math.Max(0, kv.Value.Count - 3)).Any(i => kv.Value[i].Op == OpCodes.Ldfld && kv.Value[i].Token == f.MetadataToken
                    && kv.Key.Module == f.Module && Getter(kv.Key, kv.Value[i + 1], "get_activeSelf") && kv.Value[i + 2].Op == OpCodes.Ldc_I4_0 && kv.Value[i + 3].Op == OpCodes.Ceq));
            }
        }
    }
}
