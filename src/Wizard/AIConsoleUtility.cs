using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// The AI's messages to the console.
    /// </summary>
    public static class AIConsoleUtility
    {
        public static void LogError(string message)
        {
            Debug.LogError(message);
        }
    }
}
