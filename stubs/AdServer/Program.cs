// Stand-in of the ad service: `dotnet run --project stubs/AdServer -- PORT [DATAFILE]`.
using System.Threading;
using AdServer;

AdService.Start(args.Length > 0 ? int.Parse(args[0]) : 8080, args.Length > 1 ? args[1] : null);
Thread.Sleep(Timeout.Infinite);
