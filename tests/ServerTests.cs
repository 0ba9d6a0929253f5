/*
 * Network tests for WebConnect, WebConnectEx, AESCrypt, WebConnectParams and the time-check scene,
 * each run against its own HttpListener on a free loopback port. The listener records the method
 * and the decoded fields of the last request and answers with a fixed status and a reply that can
 * be changed between requests, or with no answer at all. Sync requests block until they finish;
 * async ones run as coroutines on a scene object and are moved along by until(). Encrypted fields
 * are decrypted with the private key read by reflection.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using UnityEngine;
using Xunit;

public class ServerTests : GameTest
{
    /// A stand-in of the game's server on 127.0.0.1: keeps the last request, answers with status and reply (null: never).
    sealed class Server : IDisposable
    {
        readonly HttpListener m_Listener = new HttpListener();
        /// <summary>
        /// Binding port 0 lets the OS pick an unused port, which is then released for the listener.
        /// </summary>
        public readonly string url = "http://127.0.0.1:" + freePort() + "/";
        /// <summary>
        /// These are written by the background loop and read by the test once a request has
        /// completed; reply may be changed between requests.
        /// </summary>
        public string method, reply;
        public NameValueCollection fields;

        public Server(int status, string iReply)
        {
            reply = iReply;
            m_Listener.Prefixes.Add(url);
            m_Listener.Start();
            // The loop runs on the thread pool; Dispose closes the listener, GetContext then
            // throws, and the empty catch ends the loop.
            Task.Run(() =>
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext c = m_Listener.GetContext();
                        string body = new StreamReader(c.Request.InputStream).ReadToEnd();
                        // GET fields come from the URL query and other methods from the body;
                        // ParseQueryString tolerates the leading '?'.
                        fields = HttpUtility.ParseQueryString(c.Request.HttpMethod == "GET" ? c.Request.Url.Query : body);
                        method = c.Request.HttpMethod;
                        // With a null reply the request is left open with no response, which the
                        // timeout test relies on.
                        if (reply == null) continue;
                        c.Response.StatusCode = status;
                        c.Response.OutputStream.Write(Encoding.UTF8.GetBytes(reply));
                        c.Response.Close();
                    }
                }
                catch (Exception) { }
            });
        }

        public void Dispose() { m_Listener.Close(); }
    }

    static int freePort()
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    static WebConnectParams prm()
    {
        WebConnectParams p = new WebConnectParams();
        p.forceAdd("id", 7);
        p.forceAdd("name", "たろう");
        return p;
    }

    static IDictionary<string, object> decrypted(NameValueCollection f)
    {
        // Reads the private static CRYPT_PASS of WebConnect so the test decrypts with the same
        // key.
        string key = (string)typeof(WebConnect).GetField("CRYPT_PASS", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        // Encrypted requests send the IV as "iv" and the ciphertext of a JSON object as "p".
        return (IDictionary<string, object>)MiniJSON.Json.Deserialize(AESCrypt.DecryptRJ256(key, f["iv"], f["p"]));
    }

    // Runs frames until done, for at most 5 s of real time.
    static void until(Func<bool> done)
    {
        captured(() =>
        {
            Stopwatch w = Stopwatch.StartNew();
            // The short sleep lets real time and the server thread move on; the 5 s limit stops
            // the wait even if done never turns true.
            while (!done() && w.Elapsed.TotalSeconds < 5) { Host.step(); Thread.Sleep(5); }
        });
    }

    [Fact]
    public void SyncSendsEncryptedOrPlainByPostAndGetAndKeepsReply()
    {
        using Server s = new Server(200, "ok");
        WebConnect w = new WebConnect();
        foreach (SendParamType type in new[] { SendParamType.POST, SendParamType.GET })
        {
            captured(() => w.syncRequest(s.url + "api", prm(), type));
            Assert.Equal(type.ToString(), s.method);
            // In encrypted mode no plain field is sent, only iv and p.
            Assert.Null(s.fields["name"]);
            // MiniJSON parses whole numbers as long, hence 7L.
            Assert.Equal(7L, decrypted(s.fields)["id"]);
            Assert.Equal("たろう", decrypted(s.fields)["name"]);
            Assert.Equal("ok", w.getResultText());
            s.reply = "ok2";
            // With false the fields go unencrypted, so id arrives as the string "7".
            captured(() => w.syncRequest(s.url + "api", prm(), type, false));
            Assert.Equal("7", s.fields["id"]);
            Assert.Equal("たろう", s.fields["name"]);
            Assert.Equal("ok2", w.getResultText());
            // Restores the first reply so the next method starts from the same state.
            s.reply = "ok";
        }
    }

    [Fact]
    public void SyncRefusedAndHttpErrorSetErrorCode()
    {
        WebConnect w = new WebConnect();
        // Nothing listens on a fresh port, so the connection is refused and error code 991 is
        // saved.
        string log = captured(() => w.syncRequest("http://127.0.0.1:" + freePort() + "/", prm()));
        Assert.Contains("status = ConnectFailure", log);
        Assert.Equal(991, PlayerPrefs.GetInt("Error"));
        Assert.True(w.isDone());
        Assert.NotNull(w.getError());
        // Cleared so the next check sees a new write of the error code.
        PlayerPrefs.SetInt("Error", 0);
        using Server s = new Server(500, "ng");
        log = captured(() => w.syncRequest(s.url, prm()));
        Assert.Contains("status = ProtocolError", log);
        Assert.Equal(993, PlayerPrefs.GetInt("Error"));
        // An HTTP 500 gives error code 993, an error text with the status and no result text.
        Assert.Contains("500", w.getError());
        Assert.Null(w.getResultText());
    }

    [Fact]
    public void AsyncPostsEncryptedAndPlainFromCoroutine()
    {
        // The scene supplies a MonoBehaviour to host the request coroutine.
        start();
        MonoBehaviour m = find<UIController>();
        using Server s = new Server(200, "ok");
        WebConnect w = new WebConnect();
        w.asyncRequest(m, s.url, prm(), 5f);
        until(w.isDone);
        Assert.Equal("ok", w.getResultText());
        Assert.Equal("たろう", decrypted(s.fields)["name"]);
        s.reply = "ok2";
        // The sixth argument false sends the POST fields unencrypted.
        w.asyncRequest(m, s.url, prm(), 5f, SendParamType.POST, false);
        until(w.isDone);
        Assert.Equal("POST", s.method);
        Assert.Equal("たろう", s.fields["name"]);
        Assert.Equal("ok2", w.getResultText());
    }

    [Fact]
    public void AsyncTimesOutAndReportsHttpError()
    {
        start();
        MonoBehaviour m = find<UIController>();
        WebConnect w = new WebConnect();
        using (Server s = new Server(200, null))
        {
            Stopwatch t = Stopwatch.StartNew();
            // The server never answers, so the 0.5 s timeout must end the request within 3 s.
            w.asyncRequest(m, s.url, prm(), 0.5f);
            until(w.isDone);
            Assert.True(w.isTimeOut());
            Assert.InRange(t.Elapsed.TotalSeconds, 0.5, 3);
        }
        using (Server s = new Server(500, "ng"))
        {
            w.asyncRequest(m, s.url, prm(), 5f);
            until(w.isDone);
            Assert.False(w.isTimeOut());
            // An HTTP error is not reported as a timeout; the error text starts with the status.
            Assert.StartsWith("500", w.getError());
            Assert.Null(w.getResultText());
        }
    }

    [Fact]
    public void ExParsesReplyDecryptsResultAndResets()
    {
        string iv = AESCrypt.generateIV(16);
        // WebConnectEx expects the result as iv plus data encrypted with Const.PASSPHRASE.
        string data = AESCrypt.EncryptRJ256(Const.PASSPHRASE, iv, "{\"coin\":120,\"name\":\"たろう\"}");
        using Server s = new Server(200, "{\"returnCode\":1,\"result\":{\"iv\":\"" + iv + "\",\"data\":\"" + data + "\"}}");
        WebConnectEx w = new WebConnectEx();
        captured(() => w.syncRequest(s.url, prm()));
        Assert.Equal(1, w.getReturnCode());
        Assert.Equal(120L, w.getResult()["coin"]);
        Assert.Equal("たろう", w.getResult()["name"]);
        // reset clears both the done flag and the parsed result.
        w.reset();
        Assert.False(w.isDone());
        Assert.Null(w.getResult());
        // A result given as a plain object, without iv and data, is returned as it is.
        s.reply = "{\"returnCode\":2,\"result\":{\"a\":\"b\"}}";
        captured(() => w.syncRequest(s.url, prm(), SendParamType.GET, false));
        Assert.True(w.isDone());
        Assert.Equal(2, w.getReturnCode());
        Assert.Equal("b", w.getResult()["a"]);
    }

    [Fact]
    public void CipherRoundTripsInWhole256BitBlocks()
    {
        string iv = AESCrypt.generateIV(16);
        // 16 random bytes written as 32 lowercase hex digits.
        Assert.Matches("^[0-9a-f]{32}$", iv);
        // Ciphertext lengths are whole 32-byte blocks: empty gives 0, exactly 32 bytes stays 32
        // with no extra block, and three 3-byte UTF-8 characters plus 40 bytes make 49, padded up
        // to 64.
        foreach ((string text, int size) in new[] { ("", 0), (new string('a', 32), 32), ("ゲーム" + new string('x', 40), 64) })
        {
            string c = AESCrypt.EncryptRJ256("k", iv, text);
            Assert.Equal(size, Convert.FromBase64String(c).Length);
            Assert.Equal(text, AESCrypt.DecryptRJ256("k", iv, c));
        }
        // The same text and key under a different IV must give different ciphertext.
        Assert.NotEqual(AESCrypt.EncryptRJ256("k", iv, "abc"), AESCrypt.EncryptRJ256("k", AESCrypt.generateIV(16), "abc"));
    }

    [Fact]
    public void ParamsReplaceKeepFirstAndJoin()
    {
        WebConnectParams p = new WebConnectParams();
        p.forceAdd("a", 1);
        p.forceAdd("a", 2);
        p.tryAdd("a", 3);
        p.tryAdd("b", "x");
        // forceAdd replaces an existing key and tryAdd keeps the first value; each key:value pair
        // is followed by the separator, a comma by default.
        Assert.Equal("a:2,b:x,", p.joinString());
        Assert.Equal("a:2&b:x&", p.joinString("&"));
    }

    [Fact]
    public void TimeCheckShowsDeviceAndServerTime()
    {
        using Server s = new Server(200, "{\n \"id\": \"ntp\",\n \"st\": 1765600000.5,\n \"leap\": 36\n}\n");
        // The time scene fetches from this URL; the finally block clears it so other tests don't
        // use it.
        Scenes.timeServerUrl = s.url + "cgi-bin/jsont";
        try
        {
            captured(() => Host.start("timetest"));
            TimeTest t = find<TimeTest>();
            // Frames run until the server time text is filled.
            until(() => t._ServerTime.text != "");
            string screen = run("show");
            // Concatenation formats the expected DateTime with the current culture, as the screen
            // text is expected to be.
            Assert.Contains("Canvas/_ServerTime \"" + new DateTime(2025, 12, 13, 13, 26, 40) + "\"", screen);
            // The device time text must parse and fall within the last 5 seconds.
            Assert.InRange(DateTime.Parse(t._text.text), DateTime.Now.AddSeconds(-5), DateTime.Now);
            Assert.Contains("Canvas/_text \"" + t._text.text + "\"", screen);
            Assert.Equal("GET", s.method);
        }
        finally { Scenes.timeServerUrl = null; }
    }
}
