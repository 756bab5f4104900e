// Stand-in for the ABB virtual controller (RobotStudio's VRC): the console program. It hosts the service on
// net.tcp://<host>:<port>/AbbVrcTecnomatixService for the mechanisms named, running the RAPID module given, until
// it is stopped (Ctrl+C).
using System;
using System.Threading;

namespace AbbVrcServer
{
	public static class Program
	{
		private const string C_STR_USAGE = @"usage: AbbVrcServer <host> <port> <module file> <mechanism>[,<mechanism>...]
  host: 127.0.0.1 or localhost; mechanism: the VRC name of a robot (its VRC connection setting)";

		public static int Main(string[] args)
		{
			int port;
			if (args.Length != 4 || !int.TryParse(args[1], out port) || !CAbbVrcServiceHost.IsLocalHost(args[0]))
			{
				Console.Error.WriteLine(C_STR_USAGE);
				return 2;
			}
			using (CAbbVrcServiceHost host = new CAbbVrcServiceHost(args[0], port, args[2], args[3].Split(',')))
			{
				host.Log = Console.WriteLine;
				host.Open();
				Console.WriteLine("listening on " + host.Address + " for " + args[3] + " (Ctrl+C stops)");
				Thread.Sleep(Timeout.Infinite);
			}
			return 0;
		}
	}
}
