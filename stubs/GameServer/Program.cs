// Stand-in for the game's server: the command line entry. Usage: GameServer [port] [--tutorial-done] [--colosseum|--competition|--competition-2pick] [--free-pack-campaign] [--special-login-bonus]; reads "quit" and "day" (the next day) from its input
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			// Without an argument it takes 8080, the port the client's server setting defaults to.
			int port = 8080;
			if (args.Length > 0 && !int.TryParse(args[0], out port))
			{
				Console.Error.WriteLine("usage: GameServer [port] [--tutorial-done] [--colosseum|--competition|--competition-2pick] [--free-pack-campaign] [--special-login-bonus]");
				return 2;
			}
			Server server = new Server();
			if (Array.IndexOf(args, "--tutorial-done") >= 0)
			{
				server.NewUserTutorialStep = Server.TUTORIAL_DONE_STEP;
			}
			server.FreePackCampaignHeld = Array.IndexOf(args, "--free-pack-campaign") >= 0;
			server.SpecialLoginBonusHeld = Array.IndexOf(args, "--special-login-bonus") >= 0;
			foreach (string arenaEvent in new[] { Server.ARENA_COLOSSEUM, Server.ARENA_COMPETITION })
			{
				if (Array.IndexOf(args, "--" + arenaEvent) >= 0)
				{
					server.HeldArenaEvent = arenaEvent;
				}
			}
			if (Array.IndexOf(args, "--competition-2pick") >= 0)
			{
				server.HeldArenaEvent = Server.ARENA_COMPETITION;
				server.CompetitionTwoPick = true;
			}
			server.Start(port);
			server.Realtime = new RealtimeServer();
			server.Realtime.UseUsersOf(server);
			server.Realtime.Start(port + 1);
			Console.WriteLine("GameServer listening on " + server.BaseUrl + " (type quit or press Ctrl+C to stop)");
			ManualResetEvent stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
			AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
			new Thread(() =>
			{
				string line;
				while ((line = Console.In.ReadLine()) != null)
				{
					if (line.Trim() == "quit")
					{
						stop.Set();
						return;
					}
					if (line.Trim() == "day")
					{
						// The day moves on, as past midnight: the day's login bonus is due again.
						server.DaysAhead++;
						Console.WriteLine("login bonus day " + server.Today.ToString("yyyy-MM-dd"));
					}
				}
			}) { IsBackground = true }.Start();
			stop.WaitOne();
			server.Realtime.Stop();
			server.Stop();
			return 0;
		}
	}
}
