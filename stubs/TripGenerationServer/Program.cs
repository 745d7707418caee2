// Runs the trip-generation stand-in by hand: TripGenerationServer user password [port] [minutes]; then set
// SYNCHRO_TRIPGEN_URL to the address it prints and sign in with that user and password.
using System;
using System.Globalization;
using System.Threading;

namespace TripGenerationServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: TripGenerationServer user password [port] [minutes]");
                return 2;
            }
            int port = args.Length > 2 ? int.Parse(args[2], CultureInfo.InvariantCulture) : 0;
            int minutes = args.Length > 3 ? int.Parse(args[3], CultureInfo.InvariantCulture) : 60;
            using (var server = new LocalTripGenerationServer(port, args[0], args[1], TimeSpan.FromMinutes(minutes)))
            {
                Console.WriteLine("SYNCHRO_TRIPGEN_URL=" + server.ApiUrl);
                Thread.Sleep(TimeSpan.FromMinutes(minutes));
            }
            return 0;
        }
    }
}
