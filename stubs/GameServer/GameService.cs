// Stand-in for the game's web service: a plain in-memory HTTP service on 127.0.0.1 that answers the
// paths the scripts call, in the formats they parse (leaderboards, rank, logs, survey answers and the
// geo look-up). Run it alone with `dotnet run --project stubs/GameServer [port] [country]`.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace GameServer
{
    public class RankEntry
    {
        public string name, uniqueID, country, additionalData;
        public int points;
    }

    public class GameService
    {
        readonly HttpListener listener = new HttpListener();
        /// <summary>Boards by gameName, each with one entry per player unique ID.</summary>
        public readonly Dictionary<string, Dictionary<string, RankEntry>> boards = new Dictionary<string, Dictionary<string, RankEntry>>();
        /// <summary>The fields of every SetLogger call.</summary>
        public readonly List<Dictionary<string, string>> logs = new List<Dictionary<string, string>>();
        /// <summary>The fields of every SetSurveyResponse call.</summary>
        public readonly List<Dictionary<string, string>> surveyResponses = new List<Dictionary<string, string>>();
        /// <summary>What the geo look-up answers.</summary>
        public string country = "SE";
        public int Port { get; }

        public GameService(int port)
        {
            Port = port;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public static void Main(string[] args)
        {
            GameService service = new GameService(args.Length > 0 ? int.Parse(args[0]) : 5080);
            if (args.Length > 1) service.country = args[1];
            service.Start();
            Console.WriteLine("Game service stand-in on http://127.0.0.1:" + service.Port + "/");
            Thread.Sleep(Timeout.Infinite);
        }

        public GameService Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            return this;
        }

        public void Stop() => listener.Close();

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                string reply;
                int status = 200;
                lock (boards)
                {
                    reply = Answer(context.Request.Url.AbsolutePath, ReadForm(context.Request));
                }
                if (reply == null)
                {
                    status = 404;
                    reply = "not found";
                }
                byte[] body = Encoding.UTF8.GetBytes(reply);
                context.Response.StatusCode = status;
                context.Response.ContentType = "text/plain; charset=utf-8";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        static Dictionary<string, string> ReadForm(HttpListenerRequest request)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            if (!request.HasEntityBody)
            {
                return form;
            }
            string text = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = pair.Split('=', 2);
                form[Unescape(parts[0])] = parts.Length > 1 ? Unescape(parts[1]) : string.Empty;
            }
            return form;
        }

        static string Unescape(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));

        /// <summary>The separators of the list format are taken out of stored text.</summary>
        static string Clean(string s) => new string((s ?? string.Empty).Where(c => c != '|' && c != ';' && c != '=').ToArray());

        static string Field(Dictionary<string, string> form, string name) => form.TryGetValue(name, out string v) ? v : string.Empty;

        List<RankEntry> Board(string gameName) =>
            boards.TryGetValue(gameName, out var board) ? board.Values.OrderByDescending(e => e.points).ToList() : new List<RankEntry>();

        string Answer(string path, Dictionary<string, string> form)
        {
            switch (path)
            {
                case "/json":
                    return "{\"status\":\"success\",\"countryCode\":\"" + country + "\"}";
                case "/API_General.asmx/SetRankDataFIXEDAdditionalData":
                {
                    string gameName = Field(form, "gameName");
                    if (!boards.ContainsKey(gameName))
                    {
                        boards[gameName] = new Dictionary<string, RankEntry>();
                    }
                    int.TryParse(Field(form, "points"), out int points);
                    // Every list ranks higher points first, so a player's best entry is kept.
                    if (boards[gameName].TryGetValue(Field(form, "playerUniqueID"), out RankEntry best) && best.points > points)
                    {
                        return "ok|";
                    }
                    boards[gameName][Field(form, "playerUniqueID")] = new RankEntry
                    {
                        name = Clean(Field(form, "playerName")),
                        uniqueID = Clean(Field(form, "playerUniqueID")),
                        country = Clean(Field(form, "countryNameISO")),
                        additionalData = Clean(Field(form, "additionalData")),
                        points = points,
                    };
                    return "ok|";
                }
                case "/API_General.asmx/GetListFromRankAdditionalData":
                {
                    int.TryParse(Field(form, "numberOfRecordsRequested"), out int count);
                    List<RankEntry> entries = Board(Field(form, "gameName")).Take(count).ToList();
                    StringBuilder sb = new StringBuilder("ok|");
                    foreach (RankEntry e in entries)
                    {
                        sb.Append("name=" + e.name + ";points=" + e.points + ";unique=" + e.uniqueID + ";country=" + e.country + ";additionalData=" + e.additionalData + "|");
                    }
                    return sb.ToString();
                }
                case "/API_General.asmx/GetRank":
                {
                    List<RankEntry> entries = Board(Field(form, "gameName"));
                    RankEntry own = entries.FirstOrDefault(e => e.uniqueID == Field(form, "playerUniqueID"));
                    int rank = own == null ? 10000 : entries.Count(e => e.points > own.points) + 1;
                    return "ok|rank=" + rank + "|count=" + entries.Count + "|";
                }
                case "/API_General.asmx/SetLogger":
                    logs.Add(form);
                    return "ok";
                case "/API_General.asmx/SetSurveyResponse":
                    surveyResponses.Add(form);
                    return "ok";
                default:
                    return null;
            }
        }
    }
}
