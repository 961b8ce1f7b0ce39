// Starts the server stand-in from the command line: dotnet run --project stubs/Server -- <port>
using System;
using Cyvito.Server;

using var server = ServerApp.Start(args.Length > 0 ? int.Parse(args[0]) : 0);
Console.WriteLine($"Cyvito server stand-in listening on {server.Url}");
server.WaitForShutdown();
