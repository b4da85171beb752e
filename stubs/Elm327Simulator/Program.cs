// Stand-in for an ELM327 adapter in a car: starts the simulator on the port given on the command line (default 35000).
using Elm327Simulator;

int port = args.Length > 0 && int.TryParse(args[0], out var p) ? p : 35000;
using var server = new Elm327Server();
server.Start(port);
Console.WriteLine($"ELM327 simulator listening on 127.0.0.1:{server.Port}. VIN {server.Car.Vin}. Press Ctrl+C to stop.");
var stop = new ManualResetEventSlim();
Console.CancelKeyPress += (_, e) => { e.Cancel = true; stop.Set(); };
stop.Wait();
