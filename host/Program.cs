// The start program: plays the Unity player, reading commands from standard input (see GameHost).
using System;
using System.Globalization;
using System.IO;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int exitCode;
			// PrepareOrRelaunch must run before anything else. When it returns true, this process
			// only started a second copy of itself and waited for it, so that copy's exit code is
			// passed on and no game is played here.
			if (Mail.PrepareOrRelaunch(args, out exitCode))
				return exitCode;

			string prefs = Path.Combine(Directory.GetCurrentDirectory(), "playerprefs.txt");
			int seed = 1;
			bool offline = false;

			for (int i = 0; i < args.Length; ++i)
			{
				switch (args[i])
				{
					case "--prefs":
						if (++i >= args.Length)
							return Usage("--prefs needs a file");
						prefs = args[i];
						break;
					case "--seed":
						// The ++i steps onto the option's value. Usage exit 2 follows if the value
						// is missing or not an invariant-culture integer; "--seed" given last
						// fails the length test.
						if (++i >= args.Length || !int.TryParse(args[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out seed))
							return Usage("--seed needs a number");
						break;
					case "--offline":
						offline = true;
						break;
					default:
						return Usage("unknown option " + args[i]);
				}
			}

			var host = new GameHost(prefs, seed, offline);
			host.Start();

			string line;
			// Stops on the quit command, on the game's own quit request, or at end of input when
			// ReadLine returns null.
			while (!host.Ended && (line = Console.ReadLine()) != null)
				host.Run(line);

			Console.Out.Flush();
			return 0;
		}

		static int Usage(string error)
		{
			Console.Error.WriteLine(error);
			Console.Error.WriteLine("usage: Host [--prefs FILE] [--seed N] [--offline]");
			return 2;
		}
	}
}
