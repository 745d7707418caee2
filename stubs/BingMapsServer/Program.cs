// Runs the Bing Maps stand-in by hand: BingMapsServer [port] [minutes]; then set
// SYNCHRO_BING_REST_URL to the address it prints.
using System;
using System.Globalization;
using System.Threading;

namespace BingMapsServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : 0;
            int minutes = args.Length > 1 ? int.Parse(args[1], CultureInfo.InvariantCulture) : 60;
            using (LocalBingMapsServer server = new LocalBingMapsServer(port, TimeSpan.FromMinutes(minutes)))
            {
                Console.WriteLine("SYNCHRO_BING_REST_URL=" + server.BaseUrl);
                Thread.Sleep(TimeSpan.FromMinutes(minutes));
            }
            return 0;
        }
    }
}
