// STAND-IN: starts the partner member API stand-in (see PartnerApiServer.cs) and keeps it running.
using System;
using System.IO;
using System.Threading;

namespace PartnerApi
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: PartnerApi.exe <loopback prefix, e.g. http://127.0.0.1:8765/members/> <authToken> [members.json]");
                return 2;
            }
            string membersFile = args.Length > 2 ? args[2] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "members.json");
            PartnerApiServer server = new PartnerApiServer(args[0], args[1], membersFile);
            server.Start();
            Console.WriteLine("Partner API stand-in listening on " + args[0]);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
