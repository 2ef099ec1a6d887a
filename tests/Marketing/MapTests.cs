using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraBars;
using Marketing.Map;
using Xunit;

namespace Marketing.Tests.App
{
    public class MapTests
    {
        const BindingFlags Statics = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        // Starts the program, clicks MainForm's "Customer map" item and runs job on the map window
        // once it shows; the map and MainForm are closed afterwards.
        static void OnMap(Action<MapMainForm> job)
        {
            string home = Path.Combine(Path.GetTempPath(), "marketing-map-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
            Type launcher = Assembly.Load("Marketing").GetType("Shared.LauncherProgram", true);
            Func<string, object> get = name => launcher.GetProperty(name, Statics).GetValue(null);
            bool clicked = false; Exception error = null;
            EventHandler idle = null;
            idle = (s, e) =>
            {
                var map = get("MapWindow") as MapMainForm;
                if (map != null && map.Visible)
                {
                    Application.Idle -= idle;
                    try { job(map); } catch (Exception ex) { error = ex; }
                    map.Close();
                    return;
                }
                var main = get("MainWindow") as Form;
                if (clicked || main == null || !main.Visible) return;
                clicked = true;
                var ribbon = (DevExpress.XtraBars.Ribbon.RibbonControl)main.GetType().GetProperty("Ribbon").GetValue(main);
                BarItem item = ribbon.Items.First(i => i.Caption == "Customer map");
                // The map dialog runs inside the click; MainForm closes once it returns.
                try { item.GetType().GetMethod("OnClick", All).Invoke(item, new object[] { null }); }
                catch (Exception ex) { error = ex; Application.Idle -= idle; }
                main.Close();
            };
            Application.Idle += idle;
            launcher.GetMethod("Main", Statics).Invoke(null, null);
            Assert.True(clicked);
            if (error != null) throw error;
        }

        // The map opens on a Gis kept by MapStorage in the application database, with the
        // customers and sectors layers.
        [Fact]
        public void CustomerMapOpensFromMainFormWithItsLayers()
        {
            object storage = null; string[] layers = null;
            OnMap(map =>
            {
                storage = map.Gis.Storage;
                layers = map.Gis.Layers.Cast<global::SolleVik.Core.Layer>().Select(l => l.Name).OrderBy(n => n).ToArray();
            });
            Assert.IsType<global::MarketingBO.MapXpo.MapStorage>(storage);
            Assert.Equal(new[] { "Sectores", "Ventas" }, layers);
        }

        // The map's locate-address command geocodes the typed address through the web proxy the
        // code uses (a loopback listener answering in the geocoder's JSON form).
        [Fact]
        public void FindAddressGeocodesThroughTheProxy()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string request = null;
            var server = new Thread(() =>
            {
                using (var client = listener.AcceptTcpClient())
                using (var stream = client.GetStream())
                {
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    request = reader.ReadLine();
                    while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                    byte[] body = Encoding.UTF8.GetBytes("{\"status\":\"OK\",\"results\":[{\"formatted_address\":\"Main St 1\",\"geometry\":{\"location\":{\"lat\":59.5,\"lng\":10.25}},\"address_components\":[]}]}");
                    byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                    stream.Write(body, 0, body.Length);
                }
            }) { IsBackground = true };
            server.Start();
            IWebProxy saved = WebRequest.DefaultWebProxy;
            double lat = 0, lng = 0;
            try
            {
                WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
                OnMap(map =>
                {
                    map.GetType().GetMethod("cmdMapLocateAddress_ItemClick", All).Invoke(map, new object[] { null, null });
                    var form = (FormFindAddress)map.GetType().GetField("formFindAddress", All).GetValue(map);
                    ((Control)form.GetType().GetField("memoEdit_inputAddres", All).GetValue(form)).Text = "Main St 1";
                    form.GetType().GetMethod("cmd_FindAdress_Click", All).Invoke(form, new object[] { null, EventArgs.Empty });
                    lat = (double)form.GetType().GetField("fLat", All).GetValue(form);
                    lng = (double)form.GetType().GetField("fLng", All).GetValue(form);
                    form.Close();
                });
            }
            finally { WebRequest.DefaultWebProxy = saved; listener.Stop(); }
            Assert.Contains("/maps/api/geocode/json?address=Main", request);
            Assert.Equal(59.5, lat);
            Assert.Equal(10.25, lng);
        }

        // Tiles come from the tile server the map settings name (a loopback listener here), are
        // kept in xpotiles.sqlite and, after the ribbon's "Reload map", come back from there
        // without another request.
        [Fact]
        public void MapTilesAreFetchedFromTheTileServerAndKeptInTheTileCache()
        {
            byte[] png;
            using (var bmp = new System.Drawing.Bitmap(256, 256))
            using (var ms = new MemoryStream()) { bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png); png = ms.ToArray(); }
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int requests = 0, loaded = 0, complete = 0; long rows = 0; string first = null;
            new Thread(() =>
            {
                try
                {
                    while (true)
                        using (var client = listener.AcceptTcpClient())
                        using (var stream = client.GetStream())
                        {
                            var reader = new StreamReader(stream, Encoding.ASCII);
                            string line = reader.ReadLine();
                            if (first == null) first = line;
                            while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                            Interlocked.Increment(ref requests);
                            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: image/png\r\nContent-Length: " + png.Length + "\r\nConnection: close\r\n\r\n");
                            stream.Write(head, 0, head.Length);
                            stream.Write(png, 0, png.Length);
                        }
                }
                catch (SocketException) { }
            }) { IsBackground = true }.Start();
            var maps = global::SolleVik.Core.GMap.Singleton<global::SolleVik.Core.GMap.GMaps>.Instance;
            int before = -1;
            try
            {
                maps.TileServer = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/{0}/{1}/{2}.png";
                OnMap(map =>
                {
                    Action<Func<bool>> wait = done => { for (int i = 0; i < 300 && !done(); i++) { Application.DoEvents(); Thread.Sleep(20); } };
                    map.MapControl.TileMap.TileLoaded += delegate { Interlocked.Increment(ref loaded); };
                    map.MapControl.TileMap.TileLoadComplete += delegate { Interlocked.Increment(ref complete); };
                    map.MapControl.Refresh();
                    wait(() => complete > 0);
                    string file = Path.Combine((string)Assembly.Load("Marketing").GetType("Shared.LauncherProgram").GetMethod("GetDataFolderPath").Invoke(null, null), "Tiles", "xpotiles.sqlite");
                    using (var db = new System.Data.SQLite.SQLiteConnection("Data Source=" + file))
                    {
                        db.Open();
                        rows = (long)new System.Data.SQLite.SQLiteCommand("SELECT COUNT(*) FROM XpoTiles WHERE length(Tile) = " + png.Length, db).ExecuteScalar();
                    }
                    before = requests; loaded = 0;
                    map.GetType().GetMethod("actionRefreshTiles_ItemClick", All).Invoke(map, new object[] { null, null });
                    wait(() => complete > 1);
                });
            }
            finally { maps.TileServer = null; listener.Stop(); }
            Assert.Matches(@"^GET /\d+/\d+/\d+\.png ", first);
            Assert.True(rows > 0);
            Assert.True(loaded > 1); // ReloadMap's own TileLoaded, then the tiles from the cache
            Assert.Equal(before, requests);
        }

        // Street View: the pointer it starts on the map's commander takes a map click and writes
        // the page for that point, the template's [Latitud], [Longitud], [FrameWidth] and
        // [FrameHeight] filled.
        [Fact]
        public void StreetViewWritesThePageForTheClickedPoint()
        {
            string page = null; global::SolleVik.Core.PointReal point = default(global::SolleVik.Core.PointReal);
            OnMap(map =>
            {
                map.GetType().GetMethod("cmdStreetView_ItemClick", All).Invoke(map, new object[] { null, null });
                var mc = map.MapControl;
                mc.Refresh();
                var click = mc.ToMap(new MouseEventArgs(MouseButtons.Left, 1, mc.Width / 2, mc.Height / 3, 0));
                point = click.PointReal;
                var pointer = ((global::SolleVik.WinForms.Commander)map.GetType().GetField("commander", All).GetValue(map)).CurrentAction;
                pointer.GetType().GetMethod("OnMouseDown", All).Invoke(pointer, new object[] { click });
                string folder = (string)Assembly.Load("Marketing").GetType("Shared.LauncherProgram").GetMethod("GetDataFolderPath").Invoke(null, null);
                page = File.ReadAllText(Path.Combine(folder, "StreetViewTemp", "index.htm"));
            });
            Assert.Contains("cbll=" + point.Y + "," + point.X + "&", page);
            Assert.DoesNotContain("[Frame", page);
        }
    }
}
