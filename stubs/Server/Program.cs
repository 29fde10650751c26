// Part of the portal backend stand-in: starts the server on the --urls address and waits.
namespace PortalStandIn;

public static class Program
{
    public static async Task Main(string[] args)
    {
        var url = "http://127.0.0.1:5080";
        for (int i = 0; i < args.Length - 1; i++)
            if (args[i] == "--urls") url = args[i + 1];
        await using var server = await PortalServer.StartAsync(url);
        Console.WriteLine($"Portal stand-in listening on {server.Url}");
        var done = new TaskCompletionSource();
        Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.TrySetResult(); };
        AppDomain.CurrentDomain.ProcessExit += (s, e) => done.TrySetResult();
        await done.Task;
    }
}
