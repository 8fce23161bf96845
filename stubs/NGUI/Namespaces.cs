// Stand-in for NGUI's NGUI.Extension namespace, which the project imports.
namespace NGUI.Extension { }
