/*
 * Provides a global Debug class with the same method names as UnityEngine.Debug. Drawing, plain
 * logging, warnings, asserts, Break and console clearing have empty bodies. Each error and
 * exception overload turns its input into one string and passes it to
 * Wizard.LocalLog.AccumulateTraceLog. isDebugBuild passes Unity's value through unchanged.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using UnityEngine;
using Wizard;

/// <summary>
/// Replaces UnityEngine.Debug for the project: calls marked Conditional are removed at compile time
/// unless RENVITRA_DEBUG is defined, and even then their bodies do nothing, so only the error and
/// exception methods record anything.
/// </summary>
public static class Debug
{
	public static bool isDebugBuild
	{
		// This is read from Unity on every access, so it reflects the player build type rather
		// than whether RENVITRA_DEBUG is defined.
		get { return UnityEngine.Debug.isDebugBuild; }
	}

	/// <summary>
	/// Conditional applies here and to every method marked the same way. The compiler removes each
	/// call, including the evaluation of its arguments, from any code compiled without
	/// RENVITRA_DEBUG. When the symbol is defined, the call is kept but reaches an empty body.
	/// </summary>
	[Conditional("RENVITRA_DEBUG")]
	public static void Assert(bool condition)
	{
	}

	[Conditional("RENVITRA_DEBUG")]
	public static void Assert(bool condition, string message)
	{
	}

	[Conditional("RENVITRA_DEBUG")]
	public static void Assert(bool condition, string format, params object[] args)
	{
	}

	[Conditional("RENVITRA_DEBUG")]
	public static void Break()
	{
	}

	[Conditional("RENVITRA_DEBUG")]
	public static void ClearDeveloperConsole()
	{
	}

	[Conditional("RENVITRA_DEBUG")]
	public static void DrawLine(Vector3 start, Vector3 end)
	{
	}

	[Conditional("RENVITRA_DEBUG")]
	public static void DrawLine(Vector3 start, Vector3 end, Color color)
	{
	}

	[Conditional("RENVITRA_DEBUG")]
	public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
	{
	}

	[Conditional("RENVITRA_DEBUG")]
	public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest)
	{
	}

	[Conditional("RENVITRA_DEBUG")]
	public static void DrawRay(Vector3 start, Vector3 dir)
	{
	}

	[Conditional("RENVITRA_DEBUG")]
	public static void DrawRay(Vector3 start, Vector3 dir, Color color)
	{
	}

	[Conditional("RENVITRA_DEBUG")]
	public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
	{
	}

	[Conditional("RENVITRA_DEBUG")]
	public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest)
	{
	}

	[Conditional("RENVITRA_DEBUG")]
	public static void Log(object message, UnityEngine.Object context = null)
	{
	}

	[Conditional("RENVITRA_DEBUG")]
	public static void LogFormat(string format, params object[] args)
	{
	}

	[Conditional("RENVITRA_DEBUG")]
	public static void LogFormat(UnityEngine.Object context, string format, params object[] args)
	{
	}

	public static void LogError(object message, UnityEngine.Object context = null)
	{
		// ToString is called on the message directly, so a null message throws instead of being
		// logged. The context argument is dropped.
		Wizard.LocalLog.AccumulateTraceLog(message.ToString());
	}

	public static void LogErrorFormat(string format, params object[] args)
	{
		// The arguments are substituted into the format string before it is stored.
		Wizard.LocalLog.AccumulateTraceLog(string.Format(format, args));
	}

	public static void LogErrorFormat(UnityEngine.Object context, string format, params object[] args )
	{
		// The arguments are substituted into the format string; a null context is logged as empty.
		Wizard.LocalLog.AccumulateTraceLog(string.Format(format, args) + "Context:" + context);
	}

	public static void LogException(System.Exception exception)
	{
		// The exception's full ToString text becomes a single trace entry.
		Wizard.LocalLog.AccumulateTraceLog(exception.ToString());
	}

	public static void LogException(System.Exception exception, UnityEngine.Object context)
	{
		// Unlike the format overload, this one calls ToString on the context explicitly, so a null
		// reference throws here.
		Wizard.LocalLog.AccumulateTraceLog(exception.ToString() + "Context:" + context.ToString());
	}

	[Conditional("RENVITRA_DEBUG")]
	public static void LogWarning(object message, UnityEngine.Object context = null)
	{
	}

	[Conditional("RENVITRA_DEBUG")]
	public static void LogWarningFormat(string format, params object[] args)
	{
	}

	[Conditional("RENVITRA_DEBUG")]
	public static void LogWarningFormat(UnityEngine.Object context, string format, params object[] args)
	{
	}
}
