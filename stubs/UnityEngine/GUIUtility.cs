// Stand-in for UnityEngine.GUIUtility: only the system clipboard, kept in memory for the process.
namespace UnityEngine
{
    public class GUIUtility
    {
        private static string s_copyBuffer = string.Empty;

        public static string systemCopyBuffer
        {
            get { return s_copyBuffer; }
            set { s_copyBuffer = value ?? string.Empty; }
        }
    }
}
