/*
 * End-to-end tests drive the game's networking, download and launcher code through the EngineLoop
 * frame loop and small local servers. NetworkTests boot Lua scripts that use NetworkManager and
 * LuaSerialization against StandInServer login and gate endpoints, then compare the Lua LOG global
 * and the bytes each server recorded. DownloadTests point AssetDefine.RemoteDownloadUrl and a
 * second URL at a local HTTP server and check single downloads, the manager's priority order and
 * the multi-file queues. PortalTests swap the process command line, write a data folder with
 * settings and Lua scripts, add a launcher component and check GameSdkData and the hand-over to
 * Launcher and Lua. Much of this state is static (NetworkManager.Instance, GameSdkData,
 * AssetDownloadManager.Instance), so several tests reset or restore it first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using AssetManagement;
using GameServer;
using Network;
using XAssetsFiles;
using UnityEngine;
using Xunit;

// N1 and N2: the TCP client as Lua drives it, against the stand-in login and gate servers.
public class NetworkTests
{
    /// <summary>
    /// Reads the Lua global LOG; when the read gives null, an empty string is returned instead, so
    /// Contains and EndsWith checks can be polled before Lua has logged anything.
    /// </summary>
    private static string Log()
    {
        return Run.Global<string>("LOG") ?? "";
    }

    // Boots Lua with a main that defines log(s) (appending "s;" to LOG) and then runs the given body.
    private static void LuaMain(string body)
    {
        // The chunk sets LOG and defines log before main is returned, and binds nm and ls as
        // globals for the body. The body is pasted between main's opening and its 'end', so it
        // must be Lua statements; the tests splice server ports into it as text.
        Run.Lua("game/main.lua", "LOG = '' function log(s) LOG = LOG .. s .. ';' end\n"
            + "nm = CS.Network.NetworkManager.Instance ls = CS.Network.LuaSerialization\n"
            + "return { main = function()\n" + body + "\nend }");
    }

    /// <summary>
    /// Login answers ILogin.login with state 0 and a payload of a four-byte 9 followed by 'gate'
    /// with its size prefix, which Lua reads back with ReadInt and ReadString. The Lua connect
    /// handler branches on the interface type: on login it writes 7 and 'me', invokes login and,
    /// from the reply, connects to the gate; on the gate it sends 'hello' to IPlayer.echo, which
    /// comes back in a reply with state 0.
    /// </summary>
    [Fact]
    public void N1_LuaLogsInThenMovesToTheGateAndGetsRepliesAndPushesUntilTheServerDrops()
    {
        using (StandInServer login = new StandInServer())
        using (StandInServer gate = new StandInServer())
        {
            login.Answer("ILogin", "login", 0, StandInServer.Concat(BitConverter.GetBytes(9), StandInServer.Size(4), "gate"u8.ToArray()));
            LuaMain(@"
                nm.onConnectEvent = function(t, e)
                    if t == CS.Network.NetworkManager.InterfaceType.LOGIN then
                        log('login connected' .. (e.error or ''))
                        ls.WriteInt(7) ls.WriteString('me')
                        nm:NetworkInvoke('ILogin', 'login', function()
                            log('login ok ' .. ls.ReadInt() .. ' ' .. ls.ReadString())
                            nm:ConnectGate('127.0.0.1', " + gate.Port + @")
                        end)
                    else
                        log('gate connected')
                        ls.WriteString('hello')
                        ls.Send('IPlayer', 'echo')
                    end
                end
                nm.onMessageInvoke = function(state, id) log('reply ' .. state .. ' ' .. ls.ReadString()) end
                nm.onMessage = function() log('push ' .. ls.ReadString()) end
                nm.onDisconnectedEvent = function(t, e) log('gate dropped ' .. tostring(t == CS.Network.NetworkManager.InterfaceType.GATE)) end
                nm:ConnectLogin('127.0.0.1', " + login.Port + ")");

            // The chain only advances from callback to callback, so waiting for 'reply' covers
            // every step; the result of RunUntil is asserted, so a stalled chain shows up as false
            // here.
            Assert.True(EngineLoop.RunUntil(() => Log().Contains("reply")));
            Assert.Equal("login connected;login ok 9 gate;gate connected;reply 0 hello;", Log());
            // After the move to the gate the manager still reports a connection, and the login
            // interface field has been cleared.
            Assert.True(NetworkManager.Instance.IsConnecting());
            Assert.Null(NetworkManager.Instance.loginNetworkInterface);

            // Single also checks that exactly one request reached each server. The login args must
            // be exactly what Lua wrote before invoking: the int 7, then 'me' with its size
            // prefix.
            StandInRequest request = login.Requests.Single();
            Assert.Equal(new byte[] { 7, 0, 0, 0, 2, (byte)'m', (byte)'e' }, request.args);
            StandInRequest echo = gate.Requests.Single();
            // The gate request's sendId is one more than the login request's, so the id keeps
            // counting across the switch from the login connection to the gate.
            Assert.Equal(("IPlayer", "echo", request.sendId + 1), (echo.identity, echo.operation, echo.sendId));
            // Moving to the gate closed the login connection.
            Assert.True(EngineLoop.RunUntil(() => login.ClientCount == 0));

            // A push has no request behind it: its string 'evt', size prefix then bytes, reaches
            // Lua through onMessage, not onMessageInvoke.
            gate.Push(StandInServer.Concat(StandInServer.Size(3), "evt"u8.ToArray()));
            Assert.True(EngineLoop.RunUntil(() => Log().EndsWith("push evt;")));

            // Dropping the client on the server side raises onDisconnectedEvent with the gate
            // type, which Lua logs as 'true'; afterwards IsConnecting is false.
            gate.DropClients();
            Assert.True(EngineLoop.RunUntil(() => Log().EndsWith("gate dropped true;")));
            Assert.False(NetworkManager.Instance.IsConnecting());
        }
    }

    /// <summary>
    /// Lua clears onConnectEvent from inside the handler, so it runs once and C# no longer holds
    /// that function, then gives one request both a success and an error callback. Only 'ok;' is
    /// logged, and the env is expected gone afterwards; the test's name ties that shutdown to the
    /// answered request having let go of its unused error callback.
    /// </summary>
    [Fact]
    public void N1_AnAnsweredRequestLetsGoOfItsErrorCallbackSoLuaCanShutDown()
    {
        using (StandInServer login = new StandInServer())
        {
            // State 0 with an empty payload, so the success callback runs and has nothing to read.
            login.Answer("ILogin", "login", 0, new byte[0]);
            GameObject boot = Run.Lua("game/main.lua", "LOG = '' function log(s) LOG = LOG .. s .. ';' end\n"
                + "return { main = function()\nlocal nm = CS.Network.NetworkManager.Instance\n"
                + "nm.onConnectEvent = function(t, e) CS.Network.NetworkManager.Instance.onConnectEvent = nil\n"
                + "CS.Network.NetworkManager.Instance:NetworkInvoke('ILogin', 'login', function() log('ok') end, function() log('error') end) end\n"
                + "nm:ConnectLogin('127.0.0.1', " + login.Port + ")\nend }");

            Assert.True(EngineLoop.RunUntil(() => Log() == "ok;"));
            // The env is expected to be null after destroying the object Run.Lua returned and
            // stepping a single frame.
            UnityEngine.Object.Destroy(boot);
            EngineLoop.Step();
            Assert.Null(LuaEnvironment.Instance.LuaEnv);
        }
    }

    [Fact]
    public void N1_AFailedConnectReportsTheSocketErrorAndResetDropsAConnectionSilently()
    {
        // EngineLoop.Reset destroys the objects left by earlier tests. FreePort gives a port with
        // nothing listening, so the connect fails and its error text, which names SocketException,
        // arrives in onConnectEvent.
        EngineLoop.Reset();
        string connectError = null;
        NetworkManager.Instance.onConnectEvent = (type, e) => connectError = e.error;
        NetworkManager.Instance.ConnectLogin("127.0.0.1", Run.FreePort());
        Assert.True(EngineLoop.RunUntil(() => connectError != null));
        Assert.Contains("SocketException", connectError);
        // A failed connect leaves the manager not connecting.
        Assert.False(NetworkManager.Instance.IsConnecting());

        using (StandInServer server = new StandInServer())
        {
            int disconnects = 0;
            bool connected = false;
            // connected becomes true only when the connect event carries no error.
            NetworkManager.Instance.onConnectEvent = (type, e) => connected = e.error == null;
            NetworkManager.Instance.onDisconnectedEvent = (type, e) => disconnects++;
            NetworkManager.Instance.ConnectLogin("127.0.0.1", server.Port);
            Assert.True(EngineLoop.RunUntil(() => connected));
            // Reset closes the connection from the client side: the server sees its client go, yet
            // five more frames raise no onDisconnectedEvent, and activeNetworkInterface is null.
            NetworkManager.Instance.Reset();
            Assert.True(EngineLoop.RunUntil(() => server.ClientCount == 0));
            EngineLoop.RunFrames(5);
            Assert.Equal(0, disconnects);
            Assert.Null(NetworkManager.Instance.activeNetworkInterface);
        }
    }

    /// <summary>
    /// The timeout is set to 2 before connecting. Stepping 5.1 s of game time makes a heartbeat go
    /// out as IKeepActive.keepActive, which the server answers by default.
    /// </summary>
    [Fact]
    public void N1_TheHeartbeatIsAnsweredAndASilentServerTimesOut()
    {
        EngineLoop.Reset();
        using (StandInServer server = new StandInServer())
        {
            string disconnected = null;
            bool connected = false;
            NetworkManager.Instance.onConnectEvent = (type, e) => connected = true;
            NetworkManager.Instance.onDisconnectedEvent = (type, e) => disconnected = e.error;
            NetworkHeartbeat heartbeat = NetworkManager.Instance.GetComponent<NetworkHeartbeat>();
            heartbeat.m_Timeout = 2;
            NetworkManager.Instance.ConnectLogin("127.0.0.1", server.Port);
            Assert.True(EngineLoop.RunUntil(() => connected));

            EngineLoop.Step(5.1f);
            Assert.True(EngineLoop.RunUntil(() => server.Requests.Length == 1));
            Assert.Equal(("IKeepActive", "keepActive"), (server.Requests[0].identity, server.Requests[0].operation));
            // From here the server leaves heartbeats unanswered; the ten frames give the first
            // answer time to be read before the real-time sleep starts.
            server.answerHeartbeat = false;
            EngineLoop.RunFrames(10);
            Thread.Sleep(1500);
            // The answered heartbeat refreshed the clock, so 1.5 s later the next one still goes out.
            EngineLoop.Step(5f);
            Assert.True(EngineLoop.RunUntil(() => server.Requests.Length == 2));
            Assert.Null(disconnected);

            // Another 2.1 s of real waiting puts about 3.6 s since the last answer against the 2 s
            // timeout, so this step ends the connection with 'HeartbeatTimeOut' and sends no third
            // heartbeat. The earlier 5 s step did not time out, so the stepped game time alone
            // does not reach the timeout.
            Thread.Sleep(2100);
            EngineLoop.Step(5f);
            Assert.Equal("HeartbeatTimeOut", disconnected);
            Assert.Equal(2, server.Requests.Length);
        }
    }

    /// <summary>
    /// Handlers log into a C# string: onMessageInvoke reads an int from the reply and onMessage
    /// reads a string from the push.
    /// </summary>
    [Fact]
    public void N1_TheReaderJoinsSplitFramesSkipsEmptyOnesAndDropsTheConnectionOnAnUnknownType()
    {
        EngineLoop.Reset();
        using (StandInServer server = new StandInServer())
        {
            string log = "";
            string disconnected = null;
            NetworkManager.Instance.onConnectEvent = (type, e) => log += "connect;";
            NetworkManager.Instance.onMessageInvoke = (state, id) => log += "reply " + state + " " + LuaSerialization.ReadInt() + ";";
            NetworkManager.Instance.onMessage = () => log += "push " + LuaSerialization.ReadString() + ";";
            NetworkManager.Instance.onDisconnectedEvent = (type, e) => disconnected = e.error;
            NetworkManager.Instance.ConnectLogin("127.0.0.1", server.Port);
            Assert.True(EngineLoop.RunUntil(() => log == "connect;"));

            // An error reply with a stored error callback goes to it, and one without goes to onMessageInvoke.
            server.Answer("IBag", "use", 2, new byte[0]);
            // The test uses messageSendId, read before the invoke, as the id of the request sent
            // next, and later addresses a second reply to it.
            int failing = LuaSerialization.messageSendId;
            NetworkManager.Instance.NetworkInvoke("IBag", "use", () => log += "ok;", () => log += "error callback;");
            Assert.True(EngineLoop.RunUntil(() => log == "connect;error callback;"));
            log = "";
            // The body carries two sub-messages: a second error reply to that id, with no stored
            // callback left, whose int 5 goes to onMessageInvoke, and a push of type 4 carrying
            // 'hi' for onMessage.
            byte[] body = StandInServer.Concat(
                StandInServer.SubMessage(StandInServer.Reply(failing, 2, BitConverter.GetBytes(5))),
                StandInServer.SubMessage(StandInServer.Concat(new byte[] { 4 }, StandInServer.Size(2), "hi"u8.ToArray())));
            // An empty frame comes first, which the reader must skip. The stream goes out in
            // pieces of 3, 7, 2 and the remaining bytes, each followed by a 30 ms sleep and one
            // frame, so frame headers and bodies arrive cut across reads and must be joined.
            byte[] stream = StandInServer.Concat(StandInServer.Frame(new byte[0]), StandInServer.Frame(body));
            foreach (byte[] piece in new[] { stream.Take(3), stream.Skip(3).Take(7), stream.Skip(10).Take(2), stream.Skip(12) }.Select(p => p.ToArray()))
            {
                server.SendRaw(piece);
                Thread.Sleep(30);
                EngineLoop.Step();
            }
            Assert.True(EngineLoop.RunUntil(() => log.Contains("push")));
            // The empty frame added nothing to the log, and the two sub-messages were handled in
            // order.
            Assert.Equal("reply 2 5;push hi;", log);

            // A sub-message's first byte is its type, as with 4 above. Type 9 is unknown, so the
            // reader reports an error naming msgType=9 through onDisconnectedEvent and the
            // connection is closed.
            server.SendRaw(StandInServer.Frame(StandInServer.SubMessage(new byte[] { 9, 0, 0 })));
            Assert.True(EngineLoop.RunUntil(() => disconnected != null));
            Assert.Equal("MessageReader::OnMessages() 序列化处理消息类型不存在 msgType=9 ", disconnected);
            Assert.True(EngineLoop.RunUntil(() => server.ClientCount == 0));
        }
    }

    /// <summary>
    /// Lua writes one value of each LuaSerialization type and sends them; the reply brings back the
    /// same args, which onMessageInvoke reads in the same order. The profiler is switched on and
    /// cleared first so this call's entry can be checked.
    /// </summary>
    [Fact]
    public void N2_LuaWritesEveryTypeTheServerReadsTheMaskedFrameAndLuaReadsTheEchoBack()
    {
        using (StandInServer server = new StandInServer())
        {
            NetworkProfiler.Enabled = true;
            NetworkProfiler.allInvokeInfo.Clear();
            LuaMain(@"
                nm.onConnectEvent = function(t, e)
                    ls.WriteByte(200) ls.WriteSize(300) ls.WriteBool(true) ls.WriteShort(-2) ls.WriteUShort(65535)
                    ls.WriteInt(1001) ls.WriteLong(-3) ls.WriteDouble(0.25) ls.WriteFloat(1.5) ls.WriteString('abc')
                    ls.Send('IPlayer', 'login')
                end
                nm.onMessageInvoke = function(state, id)
                    log(ls.ReadByte() .. ' ' .. ls.ReadSize() .. ' ' .. tostring(ls.ReadBool()) .. ' ' .. ls.ReadShort() .. ' ' .. ls.ReadUShort())
                    log(ls.ReadInt() .. ' ' .. ls.ReadLong() .. ' ' .. ls.ReadDouble() .. ' ' .. ls.ReadFloat() .. ' ' .. ls.ReadString())
                end
                nm:ConnectLogin('127.0.0.1', " + server.Port + ")");

            Assert.True(EngineLoop.RunUntil(() => Log().Length > 0));
            Assert.Equal("200 300 true -2 65535;1001 -3 0.25 1.5 abc;", Log());

            StandInRequest request = server.Requests.Single();
            // args is the byte sequence the ten writes must produce, in call order with nothing
            // between them, as the server recorded it.
            byte[] args = { 200, 0xFF, 0x2C, 0x01, 0, 0, 1, 0xFE, 0xFF, 0xFF, 0xFF, 0xE9, 0x03, 0, 0,
                0xFD, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0, 0, 0, 0, 0, 0, 0xD0, 0x3F, 0, 0, 0xC0, 0x3F, 3, 0x61, 0x62, 0x63 };
            Assert.Equal(args, request.args);
            // The plain message is a size prefix and a body of a zero byte, the four-byte sendId,
            // the bytes 1 and 7, 'IPlayer', the byte 5, 'login', five zero bytes and the args; the
            // test fixes this layout byte for byte.
            byte[] body = StandInServer.Concat(new byte[] { 0 }, BitConverter.GetBytes(request.sendId), new byte[] { 1, 7 }, "IPlayer"u8.ToArray(),
                new byte[] { 5 }, "login"u8.ToArray(), new byte[5], args);
            Assert.Equal(StandInServer.Concat(StandInServer.Size(body.Length), body), request.plain);
            // The frame on the wire starts with the byte 18 and a four-byte length counting
            // everything after its five-byte header, and that payload is three bytes longer than
            // the plain message.
            Assert.Equal(18, request.frame[0]);
            Assert.Equal(request.frame.Length - 5, BitConverter.ToInt32(request.frame, 1));
            Assert.Equal(request.plain.Length + 3, request.frame.Length - 5);

            // Profiler entries are keyed by identity and operation joined with a dot. The entry
            // counts one call, a request size equal to the whole frame and a received size of 11
            // plus the args plus 6, and the net time lies between 0 and the total time. Enabled is
            // static, so it is switched back off.
            NetworkProfiler.InvokeInfo info = NetworkProfiler.allInvokeInfo["IPlayer.login"];
            NetworkProfiler.Enabled = false;
            Assert.Equal((1, request.frame.Length, 11 + args.Length + 6), (info.p_CallNum, info.p_ReqSize, info.p_ReceiverSize));
            Assert.InRange(info.p_NetTotalTime, 0f, info.p_TotalTime);
        }
    }
}

// A1: file downloads with the md5 check, and the multi-file queues, against a local HTTP server.
public class DownloadTests
{
    /// <summary>
    /// The md5 of 'hello', the content a.txt is served with.
    /// </summary>
    private static readonly string HelloMd5 = MD5Utility.StringMd5("hello");

    /// <summary>
    /// Creates a fresh data folder, points the asset server and the second URL at one free port and
    /// serves four known paths; every other path gets null from the handler, which the tests see as
    /// a '404' error. Each test disposes the returned object at the end of its using block.
    /// </summary>
    private static IDisposable Files(out string persistent)
    {
        Run.DataFolder("{}");
        persistent = AssetDefine.ExternalSDCardsPath;
        int port = Run.FreePort();
        AssetDefine.RemoteDownloadUrl = "http://127.0.0.1:" + port + "/res/";
        // The second download URL of a bundle.
        XConfig.defaultConfig.testDownloadUrls = new[] { "http://127.0.0.1:" + port + "/mirror/" };
        return Run.Serve(port, path => path == "/res/a.txt" ? "hello" : path == "/res/b.txt" ? "bye" : path == "/res/c/d.txt" ? "deep"
            : path == "/mirror/e.txt" ? "mirrored" : null);
    }

    [Fact]
    public void A1_AFileIsSavedWhenItsMd5MatchesAndOtherwiseReportsTheError()
    {
        using (Files(out string persistent))
        {
            // a.txt has the right md5 and no target path, so it is saved under the persistent path
            // by its name; b.txt has '00' as its md5 and its own target; nothing.txt is not
            // served.
            AssetFileDownloader good = AssetFileDownloader.Get("a.txt", null, HelloMd5, "3");
            AssetFileDownloader bad = AssetFileDownloader.Get("b.txt", persistent + "bad.txt", "00");
            AssetFileDownloader missing = AssetFileDownloader.Get("nothing.txt");
            Assert.True(EngineLoop.RunUntil(() => good.IsDone() && bad.IsDone() && missing.IsDone()));

            Assert.Equal(AssetDownloader.State.Done, good.state);
            // WebUrl is the remote URL plus the file name; the port is read back from it, as Files
            // does not hand it out.
            Assert.Equal("http://127.0.0.1:" + new Uri(good.WebUrl).Port + "/res/a.txt", good.WebUrl);
            Assert.Equal("hello", File.ReadAllText(persistent + "a.txt"));
            // The download goes through a '.temp' file, which is gone after success; after an md5
            // mismatch neither the target nor its temp file remains.
            Assert.False(File.Exists(persistent + "a.txt.temp"));
            Assert.Equal((AssetDownloader.State.ErrorMd5, "md5 error"), (bad.state, bad.Error));
            Assert.False(File.Exists(persistent + "bad.txt") || File.Exists(persistent + "bad.txt.temp"));
            Assert.Equal((AssetDownloader.State.Error, "404"), (missing.state, missing.Error));
            // The manager keeps errors by file name and the finished names in alreadyDownlaod, and
            // has nothing left downloading.
            Assert.Equal("md5 error", AssetDownloadManager.Instance.AllError["b.txt"]);
            Assert.Contains("a.txt", AssetDownloadManager.Instance.alreadyDownlaod);
            Assert.Empty(AssetDownloadManager.Instance.DownloadingKeys);
        }
    }

    [Fact]
    public void A1_WithOneLoadAtATimeTheManagerStartsTheHigherPriorityFirst()
    {
        using (Files(out string persistent))
        {
            // With one slot, the request made second but with priority 5 starts first; after one
            // step the priority 1 request has not started. The shared manager's count is put back
            // to 5 in finally so later tests are not limited to one.
            AssetDownloadManager.Instance.MaxDownLoaderCount = 1;
            try
            {
                AssetFileDownloader low = AssetFileDownloader.Get("a.txt", null, null, null, 0, 1);
                AssetFileDownloader high = AssetFileDownloader.Get("b.txt", null, null, null, 0, 5);
                EngineLoop.Step();

                Assert.Equal(AssetDownloader.State.Processing, high.state);
                Assert.Equal(AssetDownloader.State.None, low.state);
            }
            finally
            {
                AssetDownloadManager.Instance.MaxDownLoaderCount = 5;
            }
        }
    }

    [Fact]
    public void A1_TheMultiQueueStartsHigherPrioritiesFirstAndCountsFailedFilesAsHandled()
    {
        using (Files(out string persistent))
        {
            AssetFileDownloadMultiQueue queue = new GameObject("queue").AddComponent<AssetFileDownloadMultiQueue>();
            string log = "";
            queue.onBeginStep = d => log += "begin " + d.AssetBundleName + ";";
            queue.onEndStep = d => log += "end " + d.AssetBundleName + ";";
            queue.onComplete = () => log += "complete;";
            // Four files with priorities 1, 5, 3 and 2: currentFiles comes out in descending
            // priority, and bytesTotal sums the sizes, 5 + 4 + 3 + 8 = 20.
            queue.SetFiles(new List<FileStruct> {
                new FileStruct { path = "a.txt", md5 = HelloMd5, size = 5, priority = 1 },
                new FileStruct { path = "c/d.txt", md5 = MD5Utility.StringMd5("deep"), size = 4, priority = 5 },
                new FileStruct { path = "none.txt", size = 3, priority = 3 },
                new FileStruct { path = "e.txt", size = 8, priority = 2 } });
            Assert.Equal(new[] { "c/d.txt", "none.txt", "e.txt", "a.txt" }, queue.currentFiles.Select(f => f.path));
            Assert.Equal(20, queue.bytesTotal);

            queue.StartDownload();
            Assert.True(EngineLoop.RunUntil(() => queue.isDone));

            // The begin events follow that order. none.txt is not served and fails with '404', yet
            // the queue completes with progress 1, so a failed file counts as handled.
            Assert.StartsWith("begin c/d.txt;begin none.txt;begin e.txt;begin a.txt;", log);
            Assert.EndsWith("complete;", log);
            Assert.Equal(1f, queue.progress);
            Assert.Equal("404", queue.errors["none.txt"]);
            Assert.Equal("deep", File.ReadAllText(persistent + "c/d.txt"));
            Assert.Equal("hello", File.ReadAllText(persistent + "a.txt"));
            // Missing on the asset server, e.txt came from the second URL.
            Assert.Equal("mirrored", File.ReadAllText(persistent + "e.txt"));
        }
    }

    /// <summary>
    /// The second SetFiles replaces the first list, and a.txt, present in both, must end only once.
    /// Both files have the default priority, so the logged names are sorted before comparing.
    /// </summary>
    [Fact]
    public void A1_FilesSetAgainReplaceTheListAndEachEndIsReportedOnce()
    {
        using (Files(out string persistent))
        {
            AssetFileDownloadMultiQueue queue = new GameObject("queue").AddComponent<AssetFileDownloadMultiQueue>();
            string log = "";
            queue.onEndStep = d => log += d.AssetBundleName + ";";
            queue.SetFiles(new List<FileStruct> { new FileStruct { path = "a.txt", size = 5 } });
            // a.txt is in the earlier list too.
            queue.SetFiles(new List<FileStruct> { new FileStruct { path = "b.txt", size = 3 }, new FileStruct { path = "a.txt", size = 5 } });
            queue.StartDownload();
            Assert.True(EngineLoop.RunUntil(() => queue.isDone));

            Assert.Equal(new[] { "a.txt", "b.txt" }, log.Split(';', StringSplitOptions.RemoveEmptyEntries).Order());
            Assert.Equal(1f, queue.progress);
        }
    }

    /// <summary>
    /// Here the second URL is the same as the remote one. The handler for a.txt blocks until held
    /// is set, for at most 10 s, so that request is still in flight when the queue is paused.
    /// </summary>
    [Fact]
    public void A1_AOneAtATimeQueuePausedAndResumedDownloadsEachFileOnce()
    {
        Run.DataFolder("{}");
        string persistent = AssetDefine.ExternalSDCardsPath;
        int port = Run.FreePort();
        AssetDefine.RemoteDownloadUrl = "http://127.0.0.1:" + port + "/res/";
        XConfig.defaultConfig.testDownloadUrls = new[] { AssetDefine.RemoteDownloadUrl };
        // a.txt answers once the test lets it, so the pause finds it in flight.
        using (ManualResetEventSlim held = new ManualResetEventSlim())
        using (Run.Serve(port, path => path == "/res/a.txt" && held.Wait(10000) ? "hello" : path == "/res/b.txt" ? "bye" : null))
        {
            AssetFileDownloadQueue queue = new GameObject("queue").AddComponent<AssetFileDownloadQueue>();
            string log = "";
            queue.onBeginStep = d => log += d.AssetBundleName + ";";
            // Paused again between the files, as a.txt ends.
            queue.onEndStep = d => { if (!queue.isPause) queue.Pause(); };
            queue.SetFiles(new List<FileStruct> {
                new FileStruct { path = "a.txt", size = 5, priority = 2 },
                new FileStruct { path = "b.txt", size = 3, priority = 1 } });
            queue.StartDownload();
            // Pause comes only once a.txt's downloader is loading, and 20 frames pass while its
            // answer is held. Then the answer is released and the queue resumed; as a.txt ends,
            // onEndStep pauses it again, so isPause is seen before b.txt. With the handler
            // removed, a last StartDownload finishes b.txt.
            Assert.True(EngineLoop.RunUntil(() => queue.curDownloaderMap.TryGetValue("a.txt", out AssetBundleDownloader a) && a.IsLoading));
            queue.Pause();
            EngineLoop.RunFrames(20);
            held.Set();
            queue.StartDownload();
            Assert.True(EngineLoop.RunUntil(() => queue.isPause));
            queue.onEndStep = null;
            queue.StartDownload();
            Assert.True(EngineLoop.RunUntil(() => queue.isDone));

            // Each file began once, so pausing and resuming did not start a.txt again.
            Assert.Equal("a.txt;b.txt;", log);
            Assert.Equal(1f, queue.progress);
            Assert.Equal("hello", File.ReadAllText(persistent + "a.txt"));
            Assert.Equal("bye", File.ReadAllText(persistent + "b.txt"));
        }
    }

    /// <summary>
    /// BackgroundDownloadQueue.Instance is shared. b.txt, priority 5, runs first; when it ends,
    /// c/d.txt with priority 3 is added to the running queue and runs before a.txt with priority 1.
    /// </summary>
    [Fact]
    public void A1_FilesAddedToARunningBackgroundQueueJoinItWithoutRepeatingTheFinishedOnes()
    {
        using (Files(out string persistent))
        {
            BackgroundDownloadQueue queue = BackgroundDownloadQueue.Instance;
            string log = "";
            queue.onBeginStep = d => log += d.AssetBundleName + ";";
            queue.onEndStep = d =>
            {
                if (d.AssetBundleName == "b.txt")
                {
                    queue.AddFiles(new List<FileStruct> { new FileStruct { path = "c/d.txt", size = 4, priority = 3, tag = 1 } });
                }
            };
            queue.AddFiles(new List<FileStruct> {
                new FileStruct { path = "a.txt", size = 5, priority = 1, tag = 1 },
                new FileStruct { path = "b.txt", size = 3, priority = 5, tag = 2 } });
            queue.StartDownload();
            Assert.True(EngineLoop.RunUntil(() => queue.isDone));
            Assert.Equal("b.txt;c/d.txt;a.txt;", log);
            Assert.Equal(1f, queue.progress);
            // Once the queue is done, currentFS is null. Group 1 holds a.txt and c/d.txt: two
            // files of 5 + 4 = 9 bytes, all downloaded.
            Assert.Null(queue.currentFS);
            BackgroundDownloadQueue.DownloadGroup group = queue.GetGroup(1);
            Assert.Equal((2, 2, 9L, 9L), (group.donwloadedFileCount, group.totalFileCount, group.donwloadedBtyes, group.totalBytes));
            Assert.Equal("deep", File.ReadAllText(persistent + "c/d.txt"));
        }
    }
}

// S3 and S4: the portal launchers as the portal starts the game (its command line), their hand-over to Launcher and Lua,
// the SDK data and the SDK login.
public class PortalTests
{
    /// <summary>
    /// The private static field of Environment that the tests overwrite so the launcher sees the
    /// given arguments as the process command line; each writer saves the old value and puts it
    /// back.
    /// </summary>
    private static readonly FieldInfo s_CommandLine = typeof(Environment).GetField("s_commandLineArgs", BindingFlags.NonPublic | BindingFlags.Static);

    // A data folder with the settings and the Lua scripts (main sets MAIN_RAN), as a portal build has them.
    private static string Data(string config, string main = "return { main = function() MAIN_RAN = true end }")
    {
        // The Application paths are set to the new folder, the scripts are written under 'Lua',
        // the folder the callers name as luaPath, and the settings are read again. The static SDK
        // state is reset so a launcher run by an earlier test does not carry over; require.lua's
        // start sets progress to 1.
        string data = Run.DataFolder(config);
        Application.dataPath = data;
        Application.streamingAssetsPath = Path.Combine(data, "StreamingAssets");
        Run.WriteFiles(Path.Combine(data, "Lua"), "game/config/zh_cn.lua", "return {}", "game/main.lua", main, "game/require.lua",
            "local M = {progress = 0, progressText = ''} function M.start() M.progress = 1 end return M");
        XConfig.ReadConfigAtFile();
        GameSdkData.PfState = PfGameState.None;
        GameSdkData.versionData = null;
        return data;
    }

    // Starts the launcher on the boot GameObject with the process command line set to the arguments.
    private static GameObject Launch(Type launcher, params string[] args)
    {
        // The saved command line is put back in finally even if adding the launcher throws. The
        // single Step runs the launcher's first frame while the swapped arguments are in place.
        string[] saved = (string[])s_CommandLine.GetValue(null);
        s_CommandLine.SetValue(null, args);
        try
        {
            GameObject boot = new GameObject("Launcher");
            boot.AddComponent(launcher);
            EngineLoop.Step();
            return boot;
        }
        finally
        {
            s_CommandLine.SetValue(null, saved);
        }
    }

    private static bool LuaMainRan()
    {
        // LuaReady is checked first so MAIN_RAN is read only once a Lua env exists.
        return Run.LuaReady() && Run.Global<bool>("MAIN_RAN");
    }

    [Fact]
    public void S3_TheHostsLauncherOptionStartsThatLauncherWithTheRestOfTheCommandLineAndLauncherReadsTheSettings()
    {
        string data = Run.DataFolder("{\"luaPath\":\"Scripts\"}");
        Run.WriteFiles(Path.Combine(data, "Scripts"), "game/config/zh_cn.lua", "return {}", "game/main.lua", "return { main = function() MAIN_RAN = true end }",
            "game/require.lua", "local M = {progress = 1, progressText = ''} function M.start() end return M");
        string[] saved = (string[])s_CommandLine.GetValue(null);
        try
        {
            // The launcher is chosen by name and given the arguments without a program path;
            // luaPath is 'Scripts' here, and this require.lua starts with progress already at 1.
            GameObject boot = Program.Boot(data, Application.persistentDataPath, "ACFlashLauncher", new[] { "uid:42", "extraInfo:abc", "auth_key:tok" });

            Assert.True(LuaMainRan());
            Assert.NotNull(boot.GetComponent<ACFlashLauncher>());
            // The program's path, without ':', is passed over.
            Assert.Equal(new Dictionary<string, string> { { "uid", "42" }, { "extraInfo", "abc" }, { "auth_key", "tok" }, { "sdk_sign", "abc" },
                { "is_adult", "0" }, { "channel", "141" } }, GameSdkData.acFlashArgs);
        }
        finally
        {
            s_CommandLine.SetValue(null, saved);
        }
    }

    [Fact]
    public void S3_ACFlashStoresItsNameValueArgumentsAndHandsOverToLauncherAndLua()
    {
        Data("{\"luaPath\":\"Lua\"}");
        // Each argument is split at its first ':', so 'C:\\g.exe' becomes key 'C' with value
        // '\\g.exe' and 'extraInfo:abc,def' keeps its comma. sdk_sign takes 'abc', the part of
        // extraInfo before the comma, and is_adult and channel are added. restartParams keeps the
        // program path and joins the rest with spaces.
        GameObject boot = Launch(typeof(ACFlashLauncher), "C:\\g.exe", "uid:42", "extraInfo:abc,def", "auth_key:tok", "sid:7");

        Assert.Equal(PfGameState.ACFlash, GameSdkData.PfState);
        Assert.Equal(new Dictionary<string, string> { { "C", "\\g.exe" }, { "uid", "42" }, { "extraInfo", "abc,def" }, { "auth_key", "tok" },
            { "sid", "7" }, { "sdk_sign", "abc" }, { "is_adult", "0" }, { "channel", "141" } }, GameSdkData.acFlashArgs);
        Assert.Equal(new[] { "C:\\g.exe", "uid:42 extraInfo:abc,def auth_key:tok sid:7" }, GameSdkData.restartParams);
        // parameterState is 1 once the arguments are accepted; Launcher is added to the same
        // object and Lua's main runs.
        Assert.Equal(1, SYGAME.SYGAMEHelper.Instance.parameterState);
        Assert.NotNull(boot.GetComponent<Launcher>());
        Assert.True(LuaMainRan());
    }

    [Fact]
    public void S3_ACPCTakesTheChannelFromTheSettingsAndIncompleteSignInArgumentsStopTheStart()
    {
        // The channel comes from channelId in the settings; an empty extraInfo gives an empty
        // sdk_sign and the start still goes on.
        Data("{\"luaPath\":\"Lua\",\"channelId\":\"c7\"}");
        GameObject boot = Launch(typeof(ACPCLauncher), "D:\\pc.exe", "uid:42", "extraInfo:", "auth_key:tok");

        Assert.True(GameSdkData.IsIntPfState(8));
        Assert.Equal("c7", GameSdkData.GetACPCGameValue("channel"));
        Assert.Equal("", GameSdkData.GetACPCGameValue("sdk_sign"));
        Assert.Equal("0", GameSdkData.GetACPCGameValue("is_adult"));
        Assert.True(LuaMainRan());

        Data("{\"luaPath\":\"Lua\",\"channelId\":\"c7\"}");
        // This time uid is empty: parameterState stays 0, PfState stays None and no Launcher is
        // added.
        boot = Launch(typeof(ACPCLauncher), "D:\\pc.exe", "uid:", "extraInfo:x", "auth_key:tok");
        Assert.Equal(0, SYGAME.SYGAMEHelper.Instance.parameterState);
        Assert.Equal(PfGameState.None, GameSdkData.PfState);
        Assert.Null(boot.GetComponent<Launcher>());
    }

    [Fact]
    public void S3_ACYYExpandsTheLoginUrlQueryIntoTheArguments()
    {
        Data("{\"luaPath\":\"Lua\",\"channelId\":\"c9\"}");
        // The login URL's query is expanded into the arguments: 'a=1%202' is unescaped to '1 2'
        // and 'flag' without '=' gets an empty value, while the program path is arg0 and the whole
        // URL is loginext.
        Launch(typeof(ACYYLauncher), "yy.exe", "http://h/l?server=3&a=1%202&flag");

        Assert.Equal(PfGameState.ACYY, GameSdkData.PfState);
        Assert.Equal(new Dictionary<string, string> { { "arg0", "yy.exe" }, { "loginext", "http://h/l?server=3&a=1%202&flag" },
            { "server", "3" }, { "a", "1 2" }, { "flag", "" }, { "channel", "c9" } }, GameSdkData.acYYArgs);
        Assert.Equal(new[] { "yy.exe", "http://h/l?server=3&a=1%202&flag" }, GameSdkData.restartParams);
        Assert.True(LuaMainRan());
    }

    [Fact]
    public void S3_SteamWithoutSteamAsksToQuitAndUWAAttachesItsPanel()
    {
        // This launcher asks the loop to quit, yet still adds Launcher. The second object is
        // inactive while its launcher is added, so ControlByPoco is set before Unity runs the
        // component's Awake and OnEnable on activation, which then attaches GUIWrapper with the
        // flag carried over.
        Data("{\"luaPath\":\"Lua\"}");
        GameObject boot = Launch(typeof(SteamLauncher));
        Assert.Equal(PfGameState.Steam, GameSdkData.PfState);
        Assert.True(EngineLoop.quitRequested);
        Assert.NotNull(boot.GetComponent<Launcher>());

        GameObject uwa = new GameObject("UWA");
        uwa.SetActive(false);
        uwa.AddComponent<UWA_Launcher>().ControlByPoco = true;
        uwa.SetActive(true);
        Assert.NotNull(uwa.GetComponent<UWA.Windows.GUIWrapper>());
        Assert.True(UWA.Windows.GUIWrapper.ControlByPoco);
    }

    [Fact]
    public void S4_VersionDataSetsTheLoginPlatformAndTheVerifyAndChargeStates()
    {
        // channelName alone sets the platform before any version data. With platform p and no
        // ht_platform the login platform is also p, a missing login_api gives '', verify_app '1'
        // makes VerifyApp true and close_trade '0' leaves charging on.
        Data("{\"channelName\":\"pc\"}");
        Assert.Equal("pc", GameSdkData.GetPlatform());

        GameSdkData.SetVersionData(SelneRo.MiniJsonExtensions.hashtableFromJson("{\"platform\":\"p\",\"verify_app\":\"1\",\"close_trade\":\"0\",\"ip\":\"10.0.0.2\"}"));
        Assert.Equal(("p", "p", "", true, true, "10.0.0.2"),
            (GameSdkData.GetPlatform(), GameSdkData.GetLoginPlatform(), GameSdkData.GetLoginApi(), GameSdkData.VerifyApp, GameSdkData.CanCharge, GameSdkData.GetIp()));

        // ht_platform h overrides the login platform, verify_app '0' and close_trade '1' turn both
        // flags off, and with no ip GetIp gives 127.1.1.0.
        GameSdkData.SetVersionData(SelneRo.MiniJsonExtensions.hashtableFromJson("{\"platform\":\"p\",\"ht_platform\":\"h\",\"verify_app\":\"0\",\"close_trade\":\"1\",\"login_api\":\"api\"}"));
        Assert.Equal(("h", "api", false, false, "127.1.1.0"),
            (GameSdkData.GetLoginPlatform(), GameSdkData.GetLoginApi(), GameSdkData.VerifyApp, GameSdkData.CanCharge, GameSdkData.GetIp()));
    }

    [Fact]
    public void S4_LuaAsksTheSdkToLogInAndThePhpLoginAnswersWithTheUser()
    {
        int port = Run.FreePort();
        string requested = null;
        // The handler records the request and answers with zlib-compressed JSON carrying code 1000
        // and user 9.
        using (Run.Serve(port, pathAndQuery =>
        {
            requested = pathAndQuery;
            return Zlib("{\"code\":1000,\"data\":{\"user_id\":\"9\",\"user_name\":\"n\"}}");
        }))
        {
            Data("{\"luaPath\":\"Lua\",\"centerUrl\":\"http://127.0.0.1:" + port + "\",\"channelId\":\"c7\",\"xxgameId\":\"5\"}",
                @"return { main = function()
                    LOG = ''
                    local sdk = CS.GameSdkProxy.instance
                    sdk.onLoginFullEvent = function(b) LOG = LOG .. 'full ' .. tostring(b) .. ';' end
                    sdk.onLoginEvent = function(uid, token) LOG = LOG .. 'login ' .. uid .. ' ' .. token .. ';' end
                    sdk:ReqLogin()
                end }");
            // Version data is set before the launcher runs, so the login uses platform pf and the
            // api acpc, which becomes the path /login/acpc.
            GameSdkData.SetVersionData(SelneRo.MiniJsonExtensions.hashtableFromJson("{\"platform\":\"pf\",\"login_api\":\"acpc\"}"));
            Launch(typeof(ACPCLauncher), "D:\\pc.exe", "uid:42", "extraInfo:s,t", "auth_key:tok", "sid:3");
            // Waits for the second onLoginFullEvent; the log shows full true, then the login with
            // uid 9 and an empty token, then full false.
            Assert.True(EngineLoop.RunUntil(() => LuaEnvironment.Instance != null && (Run.Global<string>("LOG") ?? "").Contains("full false")));

            Assert.Equal("full true;login 9 ;full false;", Run.Global<string>("LOG"));
            // The query lists its parameters in alphabetical order: server_id from 'sid:3',
            // sdk_sign 's' from 'extraInfo:s,t', channel and xx_game_id from the settings, and the
            // device model URL-escaped. sign is the md5 of the query with the key text appended.
            string query = "auth_key=tok&channel=c7&is_adult=0&phone_type=" + UnityEngine.Networking.UnityWebRequest.EscapeURL(SystemInfo.deviceModel)
                + "&platform=pf&sdk_sign=s&server_id=3&uid=42&xx_game_id=5";
            Assert.Equal("/login/acpc?" + query + "&sign=" + MD5Utility.StringMd5(query + "YOUR_SIGN_KEY"), requested);
        }
    }

    [Fact]
    public void S3_S4_QQGameOpensTheHallWebsocketAndFollowsItsCommands()
    {
        Type launcher = typeof(QQGameLauncher);
        int port = Run.FreePort();
        HttpListener hall = new HttpListener();
        hall.Prefixes.Add("http://127.0.0.1:" + port + "/websocket/");
        hall.Start();
        try
        {
            // The accept task asserts that the launcher connects to a path ending in the id
            // argument; a failing assert there faults the task, so reading accepted.Result later
            // throws it.
            System.Threading.Tasks.Task<System.Net.WebSockets.HttpListenerWebSocketContext> accepted = hall.GetContextAsync()
                .ContinueWith(c => { Assert.Equal("/websocket/ABC", c.Result.Request.Url.AbsolutePath); return c.Result.AcceptWebSocketAsync(null); }).Unwrap();
            Data("{\"luaPath\":\"Lua\"}");
            List<string> log = Run.CaptureLog();
            // These arguments use '=': id becomes openid, key becomes openkey, and pf and appid
            // are added.
            GameObject boot = Launch(launcher, "C:\\qq.exe", "port=" + port, "id=ABC", "key=K", "pfkey=P");

            Assert.Equal(new Dictionary<string, string> { { "port", port.ToString() }, { "openid", "ABC" }, { "openkey", "K" }, { "pfkey", "P" },
                { "pf", "qqgame" }, { "appid", "YOUR_QQGAME_APP_ID" } }, GameSdkData.qqgameArgs);
            Assert.Equal(PfGameState.QQ, GameSdkData.PfState);
            Assert.NotNull(boot.GetComponent<Launcher>());
            Assert.True(EngineLoop.RunUntil(() => accepted.IsCompleted));
            System.Net.WebSockets.WebSocket socket = accepted.Result.WebSocket;

            GameSdkProxy sdk = GameSdkProxy.instance;
            socket.SendAsync(Encoding.UTF8.GetBytes("{\"cmd\":\"news\"}"), System.Net.WebSockets.WebSocketMessageType.Text, true, default).Wait();
            // Each text message from the hall adds one to receiveCount; the boss_key command is
            // also written to sdk.log.
            Assert.True(EngineLoop.RunUntil(() => sdk.receiveCount == 1));
            // Hiding the window goes to user32, which a Linux host does not have.
            socket.SendAsync(Encoding.UTF8.GetBytes("{\"cmd\":\"boss_key\",\"show\":0}"), System.Net.WebSockets.WebSocketMessageType.Text, true, default).Wait();
            Assert.True(EngineLoop.RunUntil(() => log.Exists(line => line.Contains("user32"))));
            Assert.Contains("Receive: {\"cmd\":\"boss_key\",\"show\":0}", sdk.log);

            // ReqQQGame sends its text over the same socket; ReceiveAsync blocks on Result until
            // it arrives, and 256 bytes hold this short message.
            sdk.ReqQQGame("{\"cmd\":\"ready\"}");
            byte[] buffer = new byte[256];
            System.Net.WebSockets.WebSocketReceiveResult result = socket.ReceiveAsync(new ArraySegment<byte>(buffer), default).Result;
            Assert.Equal("{\"cmd\":\"ready\"}", Encoding.UTF8.GetString(buffer, 0, result.Count));

            // "port" in a folder name of the program's path is not read as the port.
            Data("{\"luaPath\":\"Lua\"}");
            boot = Launch(launcher, "C:\\Passport\\qq.exe", "port=" + port, "id=ABC", "key=K", "pfkey=P");
            Assert.Equal(port.ToString(), GameSdkData.qqgameArgs["port"]);
            Assert.NotNull(boot.GetComponent<Launcher>());
        }
        finally
        {
            hall.Close();
        }
    }

    [Fact]
    public void S3_ACXunleiStoresItsArgumentsBeforeTheSdkCalls()
    {
        // Arguments split at '=', so 'dlldir=C:\\x' keeps its ':'. The program path is left out of
        // acXunleiArgs but stays first in restartParams.
        Type launcher = typeof(ACXunleiLauncher);
        Data("{\"luaPath\":\"Lua\"}");
        Launch(launcher, "E:\\xl.exe", "authKey=a1", "userId=42", "ext=e", "xlData=d", "dlldir=C:\\x");

        Assert.Equal(PfGameState.ACXunleiGame, GameSdkData.PfState);
        Assert.Equal(new Dictionary<string, string> { { "authKey", "a1" }, { "userId", "42" }, { "ext", "e" }, { "xlData", "d" }, { "dlldir", "C:\\x" } },
            GameSdkData.acXunleiArgs);
        Assert.Equal(new[] { "E:\\xl.exe", "authKey=a1 userId=42 ext=e xlData=d dlldir=C:\\x" }, GameSdkData.restartParams);
    }

    [Fact]
    public void S3_IosLauncherFetchesTheVersionDataThenHandsOverToLauncher()
    {
        Type launcher = typeof(IosLauncher);
        int port = Run.FreePort();
        string requested = null;
        using (Run.Serve(port, pathAndQuery =>
        {
            requested = pathAndQuery;
            return Zlib("{\"code\":1000,\"data\":{\"platform\":\"p1\",\"login_api\":\"api\"}}");
        }))
        {
            // Before the hand-over the launcher requests /client/get_version from centerUrl, with
            // codeVer and resourceCode in the query, and reads the platform and login api from the
            // zlib reply. Afterwards the launcher component is gone and no 'iOSLauncher(Clone)'
            // child is left.
            Data("{\"luaPath\":\"Lua\",\"centerUrl\":\"http://127.0.0.1:" + port + "\",\"codeVer\":\"3\",\"resourceCode\":\"77\"}");
            GameObject boot = Launch(launcher);
            Assert.True(LuaMainRan());

            Assert.StartsWith("/client/get_version?app_ver=", requested);
            Assert.Contains("&channel_id=77&code_ver=3&img_sub=1&os_code=3&sign=", requested);
            Assert.Equal(("p1", "api"), (GameSdkData.GetPlatform(), GameSdkData.GetLoginApi()));
            Assert.NotNull(boot.GetComponent<Launcher>());
            Assert.Null(boot.GetComponent(launcher));
            Assert.Null(boot.transform.Find("iOSLauncher(Clone)"));
        }
    }

    /// <summary>
    /// ZLibStream wraps the deflate data in a zlib header and checksum; it is disposed before
    /// ToArray so the last block is flushed. Disposing it closes the MemoryStream, whose ToArray
    /// still works once closed.
    /// </summary>
    private static byte[] Zlib(string text)
    {
        MemoryStream zipped = new MemoryStream();
        using (System.IO.Compression.ZLibStream zlib = new System.IO.Compression.ZLibStream(zipped, System.IO.Compression.CompressionLevel.Optimal))
        {
            zlib.Write(Encoding.UTF8.GetBytes(text));
        }
        return zipped.ToArray();
    }
}
