// Stands in for the game's credit server (cash-out missions, guest user, remote config), which is not here.
// Plain HTTP on a free loopback port, one user, state kept in memory:
//   GET  /config?key=K&channel=C  {"success":true,"data":{"v":"<value>"}} from remote_config.json beside it; unknown key {"success":false}
//   GET  /user/guest              {"success":true,"data":{"id","nickname","headImgurl"}}
//   POST /mission/submit          {"missionId","amount","a","b"}         → data {"amount","recordId"}
//   POST /mission/multiple        {"missionId","recordId","multiple"}    → data {"amount" (the extra),"recordId"}
// Amounts are in hundredths.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace CreditServer
{
    public sealed class CreditServerHost
    {
        private readonly HttpListener m_Listener = new HttpListener();
        private readonly Dictionary<string, string> m_Config = new Dictionary<string, string>();
        private readonly Dictionary<string, long> m_Records = new Dictionary<string, long>();
        private readonly object m_Lock = new object();

        public string Url { get; private set; }

        /// <summary>Starts on a free loopback port; configFile defaults to remote_config.json beside the stand-in.</summary>
        public static CreditServerHost Start(string configFile = null)
        {
            var host = new CreditServerHost();
            configFile = configFile ?? Path.Combine(AppContext.BaseDirectory, "CreditServer", "remote_config.json");
            using (var doc = JsonDocument.Parse(File.ReadAllText(configFile)))
                foreach (var p in doc.RootElement.EnumerateObject())
                    host.m_Config[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();

            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            host.Url = "http://127.0.0.1:" + port + "/";
            host.m_Listener.Prefixes.Add(host.Url);
            host.m_Listener.Start();
            Task.Run(host.Loop);
            return host;
        }

        private async Task Loop()
        {
            while (m_Listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await m_Listener.GetContextAsync(); }
                catch (Exception) { return; }
                object answer;
                try { lock (m_Lock) answer = Answer(ctx.Request); }
                catch (Exception e) { answer = new { success = false, error = e.Message }; }
                var bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer, new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
                ctx.Response.ContentType = "application/json; charset=utf-8";
                try { ctx.Response.OutputStream.Write(bytes, 0, bytes.Length); ctx.Response.Close(); }
                catch (Exception) { }
            }
        }

        private object Answer(HttpListenerRequest req)
        {
            JsonElement body = default;
            if (req.HasEntityBody)
                using (var r = new StreamReader(req.InputStream, Encoding.UTF8))
                    body = JsonDocument.Parse(r.ReadToEnd()).RootElement;

            switch (req.Url.AbsolutePath)
            {
                case "/config":
                    string v;
                    if (!m_Config.TryGetValue(req.QueryString["key"] ?? "", out v)) return new { success = false };
                    return new { success = true, data = new { v } };
                case "/user/guest":
                    return new { success = true, data = new { id = "guest_1", nickname = "游客1001", headImgurl = "" } };
                case "/mission/submit":
                    long amount = body.GetProperty("amount").GetInt64();
                    string id = "r" + (m_Records.Count + 1);
                    m_Records[id] = amount;
                    return Credit(amount, id);
                case "/mission/multiple":
                    string rid = body.GetProperty("recordId").GetString() ?? "";
                    if (!m_Records.ContainsKey(rid)) return new { success = false, error = "no record " + rid };
                    return Credit(m_Records[rid] * Math.Max(0, body.GetProperty("multiple").GetInt32() - 1), rid);
            }
            return new { success = false, error = "no endpoint " + req.Url.AbsolutePath };
        }

        private object Credit(long amount, string recordId)
        {
            return new { success = true, data = new { amount, recordId } };
        }
    }
}
