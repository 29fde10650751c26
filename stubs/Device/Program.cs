// The phone stand-in as a console program: launches the app, prints the screen, then reads one command
// a line from standard input (see Phone.Run) until quit, the end of the input, or the app's end; "start" right
// after the app was closed (back, its close button) opens it again on the same phone.
using System;
using System.Collections.Concurrent;
using System.Threading;
using PhoneStandIn;

var stdout = Console.Out;
var appPath = args.Length > 0 ? args[0] : null;
var phone = Phone.Start(appPath);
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
    // the app was closed (not quit): "start" opens it again on the same phone (any other line switches the phone off)
    if (phone.Ended && line.Trim() != "quit" && lines.TryTake(out line, Timeout.Infinite) && line.Trim() == "start")
    {
        if (Console.IsInputRedirected) stdout.WriteLine("> " + line);
        phone.Dispose();
        phone = Phone.Start(appPath);
        stdout.Write(phone.StartOutput);
    }
}
phone.Dispose();
