// Stand-in for NGUI's NGUI.Extension namespace, which the project imports; a namespace exists in an assembly only through a type, so it holds this marker.
namespace NGUI.Extension
{
    public static class ExtensionNamespace { }
}
