// Small working replacement of an IPTV panel server, written for this project's tests and demo: console entry point.
namespace Stubs;

public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length != 2) { Console.Error.WriteLine("usage: PanelServer <catalog.json> <port>"); Environment.Exit(2); }
        var server = new PanelServer(args[0], int.Parse(args[1]));
        Console.WriteLine($"Panel serving {args[0]} on 127.0.0.1:{server.Port}");
        Thread.Sleep(Timeout.Infinite);
    }
}
