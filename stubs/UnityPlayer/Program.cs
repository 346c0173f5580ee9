// Stand-in for the Unity player: the command line that starts a start script and feeds it the
// commands typed on standard input, one a line.
using System;

namespace UnityPlayer
{
	static class Program
	{
		static int Main(string[] args)
		{
			if (args.Length != 2)
			{
				Console.Error.WriteLine("usage: UnityPlayer <Resources folder> <start type>");
				return 2;
			}
			Player player;
			try
			{
				player = new Player(args[0], args[1]);
			}
			catch (ArgumentException e)
			{
				Console.Error.WriteLine(e.Message);
				return 2;
			}
			string line;
			while ((line = Console.ReadLine()) != null)
				player.Command(line);
			return 0;
		}
	}
}
