// Stand-in support: starts one outside server's stand-in from the command line, e.g.
//   mono Telbebex.Stubs.OutsideServers.exe Quendoo 9101 bookings.json
// (name of a LoopbackServer class in this folder, with or without "Server"; port, 0 or none for a
// free one; an optional JSON file it reads at its start). No part of the program.
using System;
using System.Linq;

namespace Telbebex.Stubs.OutsideServers
{
    /// <summary>
    /// The command line of the stand-ins.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Starts the named stand-in and runs it until Enter is pressed.
        /// </summary>
        public static int Main(string[] args)
        {
            var type = args.Length == 0 ? null : typeof(LoopbackServer).Assembly.GetTypes()
                .Where(t => t.IsSubclassOf(typeof(LoopbackServer)) && !t.IsAbstract)
                .FirstOrDefault(t => string.Equals(t.Name, args[0], StringComparison.OrdinalIgnoreCase)
                    || string.Equals(t.Name, args[0] + "Server", StringComparison.OrdinalIgnoreCase));
            if (type == null)
            {
                Console.Error.WriteLine("usage: Telbebex.Stubs.OutsideServers.exe <server> [port] [file.json]");
                return 2;
            }

            using (var server = (LoopbackServer)Activator.CreateInstance(type))
            {
                if (args.Length > 2)
                {
                    server.Load(args[2]);
                }

                server.Start(args.Length > 1 ? int.Parse(args[1]) : 0);
                Console.WriteLine(type.Name + " on " + server.BaseUrl + " (Enter stops it)");
                Console.ReadLine();
            }

            return 0;
        }
    }
}
