// Stand-in for the Unity engine (UnityEngine namespace): a plain replacement that lets the program run outside the editor.
namespace UnityEngine { }
