// Stands in for the game's server process: starts the stand-in built by ServerHost.
Server.ServerHost.Build(args).Run();
