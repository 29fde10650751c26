// The phone stand-in as a console program: launches the app, prints the screen, then reads one command
// a line from standard input (see Phone.Run) until quit or the end of the input.
using System;
using System.Collections.Concurrent;
using System.Threading;
using PhoneStandIn;

var stdout = Console.Out;
var phone = Phone.Start(args.Length > 0 ? args[0] : null);
stdout.Write(phone.StartOutput);
var lines = new BlockingCollection<string>();
new Thread(() =>
{
    string line;
    while ((line = Console.In.ReadLine()) != null) lines.Add(line);
    lines.CompleteAdding();
}) { IsBackground = true }.Start();
while (!phone.Ended)
{
    string line = null;
    while (!phone.Ended && !lines.TryTake(out line) && !lines.IsCompleted) phone.Pump(TimeSpan.FromMilliseconds(50));
    if (line == null)
    {
        if (phone.Ended) stdout.Write(phone.Screen());
        break;
    }
    if (Console.IsInputRedirected) stdout.WriteLine("> " + line);
    stdout.Write(phone.Run(line));
}
phone.Dispose();
