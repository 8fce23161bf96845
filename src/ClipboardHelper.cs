using UnityEngine;

/// <summary>
/// The system clipboard, for pasting room ids and codes and copying them out.
/// </summary>
public static class ClipboardHelper
{
	public static string Clipboard
	{
		get { return GUIUtility.systemCopyBuffer ?? string.Empty; }
		set { GUIUtility.systemCopyBuffer = value ?? string.Empty; }
	}
}
