// Stand-in for the Unity engine's GameObject (its prefab rule, continued): a pager's page lies in the root named for it, and buttons carry their colliders when asked for.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed partial class GameObject
    {
        // A holder's page (its part `_x` of the program's own, a kind named ...Page that is no screen) lies in the holder's root named
        // for it (`_xRoot`), as a pager's prefab lays its page in the root that takes the page's drags (the vote's SelectionView._pageRoot: _page).
        static void LayPagesInRoots(Component c, List<GameObject> made)
        {
            var fields = SerializedFields(c.GetType());
            foreach (var f in fields)
            {
                if (!OwnPart(f.FieldType) || !f.FieldType.Name.EndsWith("Page", StringComparison.Ordinal) || IsScreen(f.FieldType)) continue;
                var page = (f.GetValue(c) as Component)?.m_gameObject;
                var root = fields.FirstOrDefault(g => g.Name == f.Name + "Root" && g.FieldType == typeof(GameObject))?.GetValue(c) as GameObject;
                if (page == null || root == null || !made.Contains(page) || !made.Contains(root) || page.m_transform.m_parent != root.m_transform.m_parent) continue;
                page.m_transform.SetParent(root.m_transform, false);
            }
        }

        // A blank object asked for the box colliders in it, holding none, answers with its buttons' own, as each NGUI button of a prefab
        // takes its touches through a BoxCollider (the vote's page root: its cards' _thumbnailButton, dragged to turn the page); a button
        // disabled holds its collider off, as NGUI's isEnabled does.
        Component[] BlankButtonColliders(bool includeInactive)
        {
            return SelfAndDescendants(includeInactive).SelectMany(g => g.GetComponents<global::UIButton>().Take(1)).Select(b =>
            {
                var box = (BoxCollider)b.m_gameObject.AddComponentInternal(typeof(BoxCollider), false);
                box.enabled = b.enabled;
                b.enabled = true;
                return (Component)box;
            }).ToArray();
        }
    }
}
