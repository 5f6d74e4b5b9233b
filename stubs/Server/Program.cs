// Starts the server stand-in: Server PORT VERSION, on 127.0.0.1, the update server answering VERSION.
using System;
using System.Threading;
using StandIn;

if (args.Length != 2 || !int.TryParse(args[0], out var port))
{
    Console.Error.WriteLine("usage: Server PORT VERSION");
    return 2;
}
Console.WriteLine("Server stand-in at " + new StandInServer(args[1]).Start(port));
Thread.Sleep(Timeout.Infinite);
return 0;
