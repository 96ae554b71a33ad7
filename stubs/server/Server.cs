// Stand-in for the game's server: answers the game's version check, a POST to /durkno2/init.php/, on
// 127.0.0.1 with {"version": ..., "taptap": store link}. Arguments: the version (default 1), the port
// (default 8931).
using System;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public static class Server
{
    public static void Main(string[] args)
    {
        int port = args.Length > 1 ? int.Parse(args[1]) : 8931;
        Start(port, args.Length > 0 ? args[0] : "1");
        Console.WriteLine($"game server stand-in on http://127.0.0.1:{port}/durkno2/init.php/");
        Thread.Sleep(Timeout.Infinite);
    }

    public static HttpListener Start(int port, string version)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/durkno2/init.php/");
        listener.Start();
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                var reply = context.Response;
                if (context.Request.HttpMethod == "POST")
                {
                    reply.ContentType = "application/json";
                    reply.OutputStream.Write(Encoding.UTF8.GetBytes($"{{\"version\":\"{version}\",\"taptap\":\"https://store.example/durkno2\"}}"));
                }
                else reply.StatusCode = 405;
                reply.Close();
            }
        });
        return listener;
    }
}
