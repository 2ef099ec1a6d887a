/*
 * Loads the FTP, Flickr and YouTube uploader plug-ins from their dlls and fills each one's
 * configuration dialog as a user would. It then uploads generated files to in-process loopback
 * servers that record every command, request and body. LoopbackFtp answers a small FTP dialogue
 * and keeps stored files by path, and LoopbackHttp answers each request with bytes chosen from its
 * head. Before each test the plug-ins' settings files are moved out of their folder, and
 * afterwards they are restored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using MediaUploader;
using Xunit;

namespace Marketing.Tests.Uploaders
{
    // One class, so the tests that share the plug-in settings folder run one after another.
    public class UploaderTests : IDisposable
    {
        /// <summary>
        /// The folder where the plug-ins keep their settings; the FTP test reads FTPInfo.xml from
        /// it to check what the dialog saved.
        /// </summary>
        static readonly string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BrareDex/MarketingData/Plugins");
        static readonly string[] Files = { "YouTubeInfo.xml", "FlickrInfo.xml", "FTPInfo.xml", "ficheroUpload.csv" };
        readonly Dictionary<string, byte[]> saved = new Dictionary<string, byte[]>();
        readonly string media = Path.Combine(Path.GetTempPath(), "upl test " + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// ISO-8859-1 maps every byte from 0 to 255 to one character, so binary request bodies can
        /// be searched as strings byte for byte.
        /// </summary>
        static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        public UploaderTests()
        {
            // Each test starts with no settings, as on the program's first run; Dispose puts back what was there.
            foreach (string f in Files)
                if (File.Exists(Path.Combine(Folder, f)))
                {
                    // The bytes are kept in memory and the file is removed, so that Dispose can
                    // write back exactly what was there.
                    saved[f] = File.ReadAllBytes(Path.Combine(Folder, f));
                    File.Delete(Path.Combine(Folder, f));
                }
            Directory.CreateDirectory(media);
        }

        public void Dispose()
        {
            // Files that existed are written back from their saved bytes, and files a test created
            // where none existed are deleted.
            foreach (string f in Files)
                if (saved.ContainsKey(f)) File.WriteAllBytes(Path.Combine(Folder, f), saved[f]);
                else File.Delete(Path.Combine(Folder, f));
            Directory.Delete(media, true);
        }

        // As the program loads a plug-in: from its dll, the class that implements IMediaUploader.
        static IMediaUploader Load(string dll)
        {
            Assembly asm = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dll));
            // Creates the first type assignable to IMediaUploader through its parameterless
            // constructor; First throws if the dll has no such type.
            return (IMediaUploader)Activator.CreateInstance(asm.GetTypes().First(t => typeof(IMediaUploader).IsAssignableFrom(t)));
        }

        // ConfigureDialog, with the values typed into FormConfigure's boxes and OK pressed.
        static void Configure(IMediaUploader up, params string[] nameValue)
        {
            // A WinForms timer ticks through this thread's message loop, which the dialog shown by
            // ConfigureDialog keeps pumping. This is how the test acts while that call has not yet
            // returned.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "FormConfigure" && x.Visible);
                if (f == null) return;
                // Until the form is visible, each tick returns and polls again 50 ms later; the
                // timer is stopped first so the boxes are filled only once.
                timer.Stop();
                // nameValue is read in pairs of name then value. For example, "ServerImages" fills
                // the control named txtServerImages. Find searches nested controls, and indexing
                // the first match throws if there is none.
                for (int i = 0; i < nameValue.Length; i += 2)
                    f.Controls.Find("txt" + nameValue[i], true)[0].Text = nameValue[i + 1];
                ((Button)f.Controls.Find("btnOK", true)[0]).PerformClick();
            };
            timer.Start();
            up.ConfigureDialog();
            timer.Dispose();
        }

        string MediaFile(string name, int size)
        {
            byte[] data = new byte[size];
            // Seeded with the size, so a given size always yields the same bytes, which are later
            // compared with what the servers received.
            new Random(size).NextBytes(data);
            File.WriteAllBytes(Path.Combine(media, name), data);
            return Path.Combine(media, name);
        }

        [Fact]
        public void FtpUploadsPhotoAndVideoWithConfiguredSettings()
        {
            using (var ftp = new LoopbackFtp(false))
            {
                IMediaUploader up = Load("FTPUploader.dll");
                Configure(up, "ServerImages", ftp.Url + "img/", "ServerVideos", ftp.Url + "vid/", "User", "ann", "Password", "pw",
                    "URLImages", "http://pics.example/", "URLVideos", "http://vids.example/");
                // The dialog is expected to have saved the typed server in FTPInfo.xml.
                Assert.Contains("<ServerImages>" + ftp.Url + "img/</ServerImages>", File.ReadAllText(Path.Combine(Folder, "FTPInfo.xml")));

                string photo = MediaFile("a.png", 5000), video = MediaFile("b.avi", 70000);
                string id = null, url = null;
                Assert.True(up.UploadPhoto(photo, "t", "tags", "d", true, ref id, ref url));
                // The returned link is expected to be the configured image URL followed by the
                // file name.
                Assert.Equal("http://pics.example/a.png", url);
                // The returned id is expected to be a number from 100 to 99998.
                Assert.InRange(int.Parse(id), 100, 99998);
                Assert.True(up.UploadVideo(video, "t", "tags", "d", true, ref id, ref url));
                Assert.Equal("http://vids.example/b.avi", url);
                // Stored keys are absolute paths: the img/ or vid/ folder from the configured
                // server URL, plus the file name.
                Assert.Equal(File.ReadAllBytes(photo), ftp.Stored["/img/a.png"]);
                Assert.Equal(File.ReadAllBytes(video), ftp.Stored["/vid/b.avi"]);
                // Login holds the USER argument first and then the PASS argument.
                Assert.Equal(new[] { "ann", "pw" }, ftp.Login.Take(2));
            }
        }

        [Fact]
        public void FtpLoginRefusedThrowsNotLoggedIn()
        {
            using (var ftp = new LoopbackFtp(true))
            {
                IMediaUploader up = Load("FTPUploader.dll");
                // With refuse set, the server answers PASS with 530.
                Configure(up, "ServerImages", ftp.Url, "User", "ann", "Password", "bad");
                string id = "old", url = "old";
                var ex = Assert.Throws<WebException>(() => up.UploadPhoto(MediaFile("c.png", 10), "t", "", "", true, ref id, ref url));
                // The failure is expected to surface as a WebException carrying the FTP status,
                // and the ref id is expected to keep its old value.
                Assert.Equal(FtpStatusCode.NotLoggedIn, ((FtpWebResponse)ex.Response).StatusCode);
                Assert.Equal("old", id);
            }
        }

        [Fact]
        public void FlickrUploadsPhotoAndReadsItsLink()
        {
            // The upload POST gets a reply carrying the new photo id, and any other request gets
            // that photo's secret, server and farm.
            using (var http = new LoopbackHttp(req => req.StartsWith("POST /services/upload/")
                ? "<rsp stat=\"ok\"><photoid>4711</photoid></rsp>"
                : "<rsp stat=\"ok\"><photo id=\"4711\" secret=\"ab12\" server=\"7\" farm=\"3\" /></rsp>"))
            {
                IMediaUploader up = Load("FlickrUploader.dll");
                Configure(up, "ApiKey", "KEY1", "SharedSecret", "S", "AuthToken", "TOK", "ServiceUrl", http.Url);
                string photo = MediaFile("p.jpg", 3000), id = null, url = null;
                Assert.True(up.UploadPhoto(photo, "Title", "tag1", "Desc", true, ref id, ref url));
                Assert.Equal("4711", id);
                // The link is expected to be built from the farm, server, id and secret in the
                // second reply.
                Assert.Equal("https://farm3.staticflickr.com/7/4711_ab12_b.jpg", url);
                string body = Latin1.GetString(http.Bodies[0]);
                // Bodies[0] is the upload request, which must contain the whole file and an
                // api_key form part carrying the configured key.
                Assert.Contains(Latin1.GetString(File.ReadAllBytes(photo)), body);
                Assert.Contains("name=\"api_key\"\r\n\r\nKEY1\r\n", body);
                // The second request asks about the uploaded photo using the id from the first
                // reply.
                Assert.Contains("photo_id=4711", http.Requests[1]);
            }
        }

        [Fact]
        public void YouTubeUploadsVideoThroughItsForm()
        {
            // Every request gets the same Atom entry, whose alternate link and videoid the plug-in
            // is expected to return.
            using (var http = new LoopbackHttp(req => "<entry xmlns='http://www.w3.org/2005/Atom' xmlns:yt='http://gdata.youtube.com/schemas/2007'>" +
                "<link rel='alternate' href='http://www.youtube.com/watch?v=Xy12'/><yt:videoid>Xy12</yt:videoid></entry>"))
            {
                IMediaUploader up = Load("YouTubeUploader.dll");
                Configure(up, "UserName", "ann", "Password", "pw", "DeveloperKey", "DK", "Account", "acct", "ApplicationName", "app", "ServiceUrl", http.Url);
                string video = MediaFile("v.mp4", 40000), id = null, url = null;
                Assert.True(up.UploadVideo(video, "My, title", "x", "about", false, ref id, ref url));
                Assert.Equal("Xy12", id);
                Assert.Equal("http://www.youtube.com/watch?v=Xy12", url);
                string body = Latin1.GetString(http.Bodies[0]);
                Assert.Contains(Latin1.GetString(File.ReadAllBytes(video)), body);
                // The comma in the title is expected to come out as a space in the upload body.
                Assert.Contains("My  title", body);
                // With the flag argument false, the upload body is expected to include yt:private.
                Assert.Contains("yt:private", body);
                // The account name goes into the upload path and the developer key into the
                // X-GData-Key header.
                Assert.StartsWith("POST /feeds/api/users/acct/uploads", http.Requests[0]);
                Assert.Contains("X-GData-Key: key=DK", http.Requests[0]);
            }
        }
    }

    // Answers FTP control connections one at a time: login (or 530), PASV, STOR into Stored. A
    // connection waits for Gate once Accepted counts it (a test holds the server there).
    sealed class LoopbackFtp : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free port, and Port and Url read it back from the bound
        /// endpoint.
        /// </summary>
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        public readonly Dictionary<string, byte[]> Stored = new Dictionary<string, byte[]>();
        public readonly List<string> Login = new List<string>();
        /// <summary>
        /// Starts set, so connections are served at once unless a test resets it.
        /// </summary>
        public readonly ManualResetEventSlim Gate = new ManualResetEventSlim(true);
        /// <summary>
        /// Incremented on the accept thread and read from the test thread; volatile so that reader
        /// sees the current count.
        /// </summary>
        public volatile int Accepted;
        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }
        public string Url { get { return "ftp://127.0.0.1:" + Port + "/"; } }

        public LoopbackFtp(bool refuse)
        {
            listener.Start();
            // A single background thread accepts and serves connections in turn, so a second
            // connection is served only after the first one ends.
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient c = listener.AcceptTcpClient();
                        Accepted++;
                        Gate.Wait();
                        Serve(c, refuse);
                    }
                }
                catch (Exception) { /* the listener was stopped */ }
            }) { IsBackground = true }.Start();
        }

        void Serve(TcpClient c, bool refuse)
        {
            using (c)
            {
                var r = new StreamReader(c.GetStream());
                // FTP replies end in CRLF, and AutoFlush sends each reply at once, since the
                // client waits for it before sending its next command.
                var w = new StreamWriter(c.GetStream()) { AutoFlush = true, NewLine = "\r\n" };
                w.WriteLine("220 ready");
                TcpListener data = null;
                string dir = "/", line;
                while ((line = r.ReadLine()) != null)
                {
                    // The command is the first word, upper-cased, and the argument is the rest
                    // after one space. For example, "STOR a.png" gives STOR and a.png, while a
                    // bare "PASV" gives an empty argument.
                    string cmd = line.Split(' ')[0].ToUpperInvariant(), arg = line.Length > cmd.Length ? line.Substring(cmd.Length + 1) : "";
                    if (cmd == "USER" || cmd == "PASS") Login.Add(arg);
                    if (cmd == "USER") w.WriteLine("331 password please");
                    else if (cmd == "PASS") w.WriteLine(refuse ? "530 Login incorrect." : "230 logged in");
                    else if (cmd == "PWD") w.WriteLine("257 \"" + dir + "\"");
                    else if (cmd == "CWD") { dir = arg.StartsWith("/") ? arg : dir.TrimEnd('/') + "/" + arg; w.WriteLine("250 ok"); }
                    else if (cmd == "PASV")
                    {
                        // Each PASV opens a fresh data listener on a free port for the next
                        // transfer; EPSV is answered with 550.
                        data = new TcpListener(IPAddress.Loopback, 0);
                        data.Start();
                        int p = ((IPEndPoint)data.LocalEndpoint).Port;
                        // The port is sent as its high and low bytes, as the passive reply format
                        // requires: port 50000 is sent as 195,80 because 195 × 256 + 80 = 50000.
                        w.WriteLine("227 Entering Passive Mode (127,0,0,1," + p / 256 + "," + p % 256 + ")");
                    }
                    else if (cmd == "STOR")
                    {
                        // The preliminary reply goes first; then the data connection is read to
                        // its end, which the client marks by closing it.
                        w.WriteLine("150 send");
                        var ms = new MemoryStream();
                        using (TcpClient d = data.AcceptTcpClient()) d.GetStream().CopyTo(ms);
                        data.Stop();
                        // A relative name is joined to the current directory: after CWD /img, STOR
                        // a.png is kept as /img/a.png.
                        Stored[arg.StartsWith("/") ? arg : dir.TrimEnd('/') + "/" + arg] = ms.ToArray();
                        w.WriteLine("226 stored");
                    }
                    else if (cmd == "QUIT") { w.WriteLine("221 bye"); return; }
                    else if (cmd == "SIZE" || cmd == "EPSV") w.WriteLine("550 no");
                    else w.WriteLine(cmd == "MKD" ? "257 made" : "200 ok");
                }
            }
        }

        /// <summary>
        /// Stopping the listener makes the blocked accept throw, which ends the accept thread
        /// through its catch.
        /// </summary>
        public void Dispose() { listener.Stop(); }
    }

    // Answers each HTTP request with the XML (or bytes) that answer(request line and headers) gives; keeps what came.
    sealed class LoopbackHttp : IDisposable
    {
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        public readonly List<string> Requests = new List<string>();
        public readonly List<byte[]> Bodies = new List<byte[]>();
        public string Url { get { return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port; } }

        /// <summary>
        /// String answers are sent as their UTF-8 bytes.
        /// </summary>
        public LoopbackHttp(Func<string, string> answer) : this(h => Encoding.UTF8.GetBytes(answer(h))) { }

        public LoopbackHttp(Func<string, byte[]> answer)
        {
            listener.Start();
            // One background thread answers connections in turn; each connection carries one
            // request and is closed after the reply.
            new Thread(() =>
            {
                try
                {
                    while (true)
                        using (TcpClient c = listener.AcceptTcpClient())
                        {
                            NetworkStream s = c.GetStream();
                            // The head is read one byte at a time up to the blank line, so no byte
                            // of the body is consumed early.
                            var head = new StringBuilder();
                            while (!head.ToString().EndsWith("\r\n\r\n")) head.Append((char)s.ReadByte());
                            string h = head.ToString();
                            var m = System.Text.RegularExpressions.Regex.Match(h, @"Content-Length: (\d+)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                            // The body length comes from Content-Length, matched in any letter
                            // case; without that header the body is taken as empty.
                            byte[] body = new byte[m.Success ? int.Parse(m.Groups[1].Value) : 0];
                            // Read can return fewer bytes than asked for, so it loops until the
                            // whole body has arrived.
                            for (int n = 0; n < body.Length; ) n += s.Read(body, n, body.Length - n);
                            // Requests and Bodies share an index: entry i of each belongs to the
                            // i-th request received.
                            Requests.Add(h);
                            Bodies.Add(body);
                            byte[] reply = answer(h);
                            // Connection: close and an exact Content-Length tell the client where
                            // the reply ends; disposing the client then closes the socket.
                            byte[] top = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/xml\r\nConnection: close\r\nContent-Length: " + reply.Length + "\r\n\r\n");
                            s.Write(top, 0, top.Length);
                            s.Write(reply, 0, reply.Length);
                        }
                }
                catch (Exception) { } // the listener was stopped
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Stopping the listener makes the blocked accept throw, which ends the answering thread.
        /// </summary>
        public void Dispose() { listener.Stop(); }
    }
}
