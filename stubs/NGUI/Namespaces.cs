// Stand-in for the NGUI.Extension namespace that the project imports; a namespace exists in an assembly only through a type, so it holds this marker.
namespace NGUI.Extension
{
    public static class ExtensionNamespace { }
}
