// Stand-in for the RedShell attribution SDK (RedShell, RedShellSDK namespaces): src/ only imports them and calls nothing, so each holds one plain class.
namespace RedShell
{
	public static class RedShellTracker
	{
	}
}

namespace RedShellSDK
{
	public static class RedShellConfig
	{
	}
}
