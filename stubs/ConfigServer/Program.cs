// Starts the config server stand-in: ConfigServer <port> <folder of <gameId>.json files>.
using System;
using System.Threading;

if (args.Length < 2)
{
    Console.Error.WriteLine("usage: ConfigServer <port> <folder>");
    return 2;
}
using (new ConfigServer(int.Parse(args[0]), args[1]))
{
    Console.WriteLine("Config server at http://127.0.0.1:" + args[0] + "/advertisA.json, files from " + args[1]);
    Thread.Sleep(Timeout.Infinite);
}
return 0;
