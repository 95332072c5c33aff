// A plain stand-in for the game's leaderboard server, which can't be had here: it listens on a free
// 127.0.0.1 port, keeps in memory the scores sent to it and answers with what it kept.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Leaderboard
{
    public class LeaderboardServer
    {
        public readonly List<string> scores = new List<string>();
        public string url { get; }
        readonly HttpListener listener = new HttpListener();

        public LeaderboardServer()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add(url + "/");
            listener.Start();
            new Thread(serve) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Takes GET /api/{level}/{nickname}/{minutes}/{seconds}/{tenths}/{version}; any other request gets 404.
        /// </summary>
        void serve()
        {
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string[] parts = context.Request.Url.AbsolutePath.Trim('/').Split('/');
                string answer = "not found";
                if (context.Request.HttpMethod == "GET" && parts.Length == 7 && parts[0] == "api")
                {
                    string score = $"level {parts[1]}, {Uri.UnescapeDataString(parts[2])}, {parts[3]}:{parts[4]}:{parts[5]}, {parts[6]}";
                    lock (scores)
                    {
                        scores.Add(score);
                        answer = $"kept {score}; {scores.Count} scores held";
                    }
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
                context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(answer));
                context.Response.Close();
            }
        }
    }
}
