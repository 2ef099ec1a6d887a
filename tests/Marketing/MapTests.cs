using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.XtraBars;
using global::MarketingBO;
using global::SolleVik.Core;
using Marketing.Map;
using Xunit;

namespace Marketing.Tests.App
{
    public class MapTests
    {
        const BindingFlags Statics = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        // Starts the program, clicks MainForm's "Customer map" item and runs job on the map window
        // once it shows; the map and MainForm are closed afterwards. prepare gets the data folder first;
        // again, when given, runs on the map opened a second time from MainForm.
        static void OnMap(Action<MapMainForm> job, Action<string> prepare = null, Action<MapMainForm> again = null)
        {
            string home = Path.Combine(Path.GetTempPath(), "marketing-map-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            if (prepare != null) prepare(home);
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
                try
                {
                    item.GetType().GetMethod("OnClick", All).Invoke(item, new object[] { null });
                    if (again != null && error == null) { job = again; Application.Idle += idle; item.GetType().GetMethod("OnClick", All).Invoke(item, new object[] { null }); }
                }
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

        // The map's locate-address command geocodes the typed address, and the reverse geocoder the
        // clicked point, through the web proxy the code uses (a loopback listener answering in the
        // geocoder's JSON form).
        [Fact]
        public void FindAddressGeocodesThroughTheProxy()
        {
            var geocoder = new Marketing.Tests.Uploaders.LoopbackHttp(h => "{\"status\":\"OK\",\"results\":[{\"formatted_address\":\"Main St 1\",\"geometry\":{\"location\":{\"lat\":59.5,\"lng\":10.25}},\"address_components\":[]}]}");
            IWebProxy saved = WebRequest.DefaultWebProxy;
            double lat = 0, lng = 0; string found = null;
            try
            {
                WebRequest.DefaultWebProxy = new WebProxy(geocoder.Url);
                OnMap(map =>
                {
                    map.GetType().GetMethod("cmdMapLocateAddress_ItemClick", All).Invoke(map, new object[] { null, null });
                    var form = (FormFindAddress)map.GetType().GetField("formFindAddress", All).GetValue(map);
                    ((Control)form.GetType().GetField("memoEdit_inputAddres", All).GetValue(form)).Text = "Main St 1";
                    form.GetType().GetMethod("cmd_FindAdress_Click", All).Invoke(form, new object[] { null, EventArgs.Empty });
                    lat = (double)form.GetType().GetField("fLat", All).GetValue(form);
                    lng = (double)form.GetType().GetField("fLng", All).GetValue(form);
                    form.Close();
                    map.GetType().GetMethod("cmdReverseGeocoder_ItemClick", All).Invoke(map, new object[] { null, null });
                    var reverse = (Form)map.GetType().GetField("formReverseGeocoder", All).GetValue(map);
                    map.MapControl.Refresh();
                    Mouse(map.MapControl, "MouseDown", new Point(map.MapControl.Width / 2, map.MapControl.Height / 2));
                    found = ((Control)reverse.GetType().GetField("addresses", All).GetValue(reverse)).Text;
                    reverse.Close();
                });
            }
            finally { WebRequest.DefaultWebProxy = saved; geocoder.Dispose(); }
            string[] asked = geocoder.Requests.ToArray();
            Assert.Contains("/maps/api/geocode/json?address=Main", asked[0]);
            Assert.Contains("/maps/api/geocode/json?latlng=", asked[1]);
            Assert.Equal("Main St 1", found.Trim());
            Assert.Equal(59.5, lat);
            Assert.Equal(10.25, lng);
        }

        static void Mouse(Control map, string what, Point at)
        {
            map.GetType().GetMethod("On" + what, All).Invoke(map, new object[] { new MouseEventArgs(MouseButtons.Left, 1, at.X, at.Y, 0) });
        }

        static void AddCustomer(string name)
        {
            var uow = ((global::Marketing.MainForm)Assembly.Load("Marketing").GetType("Shared.LauncherProgram").GetProperty("MainWindow", Statics).GetValue(null)).Uow;
            new Customer(uow) { Name = name }.Save();
            uow.CommitChanges();
        }

        // Adds a customer, centres the map on lat/lng (59.5 N 10.25 E) at zoom 15 and places the marker dx
        // pixels right of the centre with the place-markers tool; gives the marker's pixel.
        static Point PlaceCustomer(MapMainForm map, string name = "Ana", int dx = 0, double lat = 59.5, double lng = 10.25)
        {
            AddCustomer(name);
            var mc = map.MapControl;
            mc.Refresh();
            mc.TileMap.Zoom = 15;
            mc.TileMap.CurrentPositionGPixel = mc.Grapher.Projection.FromLatLngToPixel(lat, lng, 15);
            mc.Refresh();
            Point a = new Point(mc.Width / 2 + dx, mc.Height / 2);
            map.GetType().GetMethod("cmdPlaceMarkers_ItemClick", All).Invoke(map, new object[] { null, null });
            Mouse(mc, "MouseDown", a);
            Mouse(mc, "MouseUp", a);
            ((Form)map.GetType().GetField("formPlaceCustomersOnMap", All).GetValue(map)).Close();
            return a;
        }

        // Marker images in the data folder give the markers their size (MarkerShape bounds): a
        // magenta square, so the markers show on the map.
        static void MarkerImages(string home)
        {
            Directory.CreateDirectory(Path.Combine(home, "MarkerImages"));
            using (var pin = new Bitmap(32, 32))
            {
                using (var g = Graphics.FromImage(pin)) g.Clear(Color.Magenta);
                pin.Save(Path.Combine(home, "MarkerImages", "pin.png"));
            }
        }

        // A placed customer marker is drawn at its point in its pixel size; dragged with no tool
        // running it moves, and the customer's latitude and longitude in the database follow.
        // Reopened, the map draws her marker 32 pixels high at zoom 2 too; a customer in Tokyo is
        // drawn, and the ribbon's "Pan right" and the panner's left arrow move the tiles and the
        // markers with them.
        [Fact]
        public void DraggingACustomerMarkerSavesItsPosition()
        {
            string home = null; PointReal to = new PointReal();
            Func<MapMainForm, Bitmap> shoot = map =>
            {
                var shot = new Bitmap(map.MapControl.Width, map.MapControl.Height);
                using (var g = Graphics.FromImage(shot)) map.MapControl.PaintTo(g);
                return shot;
            };
            OnMap(map =>
            {
                Point a = PlaceCustomer(map), b = new Point(a.X + 40, a.Y - 30);
                using (var shot = shoot(map))
                {
                    Assert.Equal(Color.Magenta.ToArgb(), shot.GetPixel(a.X, a.Y).ToArgb());
                    Assert.NotEqual(Color.Magenta.ToArgb(), shot.GetPixel(b.X, b.Y).ToArgb());
                }
                Mouse(map.MapControl, "MouseDown", a);
                Mouse(map.MapControl, "MouseMove", b);
                Mouse(map.MapControl, "MouseUp", b);
                to = map.MapControl.Grapher.PointToReal(b);
            }, h => MarkerImages(home = h), map =>
            {
                var mc = map.MapControl;
                shoot(map).Dispose();
                mc.TileMap.Zoom = 2;
                mc.TileMap.CurrentPositionGPixel = mc.Grapher.Projection.FromLatLngToPixel(to.Y, to.X, 2);
                using (var shot = shoot(map))
                    Assert.Equal(32, Enumerable.Range(0, mc.Height).Count(y => shot.GetPixel(mc.Width / 2, y).ToArgb() == Color.Magenta.ToArgb()));
                Point a = PlaceCustomer(map, "Taro", 0, 35.68, 139.69);
                using (var shot = shoot(map)) Assert.Equal(Color.Magenta.ToArgb(), shot.GetPixel(a.X, a.Y).ToArgb());
                PointReal start = mc.TileMap.CurrentPositionGPixel;
                map.GetType().GetMethod("actionPanRight_ItemClick", All).Invoke(map, new object[] { null, null });
                for (int i = 0; i < 100 && mc.EventPlayer.IsAlive; i++) { Application.DoEvents(); Thread.Sleep(20); }
                Assert.Equal(start.X + 128, mc.TileMap.CurrentPositionGPixel.X, 6);
                using (var shot = shoot(map)) Assert.Equal(Color.Magenta.ToArgb(), shot.GetPixel(a.X - 128, a.Y).ToArgb());
                Mouse(mc, "MouseDown", new Point(20, 40));
                Assert.Equal(start.X + 128 - mc.Width / 2.0, mc.TileMap.CurrentPositionGPixel.X, 6);
                using (var shot = shoot(map)) Assert.Equal(Color.Magenta.ToArgb(), shot.GetPixel(a.X - 128 + mc.Width / 2, a.Y).ToArgb());
            });
            using (var uow = new UnitOfWork(XpoDefault.GetDataLayer(SQLiteConnectionProvider.GetConnectionString(Path.Combine(home, "Marketing", "Data", "marketing", "marketing.sqlite")), AutoCreateOption.None)))
            {
                var customer = new XPCollection<Customer>(uow).Single(c => c.Name == "Ana");
                Assert.Equal(to.Y, customer.Latitude, 9);
                Assert.Equal(to.X, customer.Longitude, 9);
            }
        }

        // With "Track shapes" on, pointing at a placed customer's marker paints her name as a
        // tooltip beside the marker; the map paints without an error.
        [Fact]
        public void TrackShapesPaintsTheHoveredCustomersTooltip()
        {
            string key = null; Exception painted = null;
            ThreadExceptionEventHandler thrown = (s, e) => painted = e.Exception;
            Application.ThreadException += thrown;
            try
            {
                OnMap(map =>
                {
                    Point a = PlaceCustomer(map);
                    ((BarCheckItem)map.GetType().GetField("cmdTrackShape", All).GetValue(map)).Checked = true;
                    Mouse(map.MapControl, "MouseMove", a);
                    key = (string)map.GetType().GetField("hoveredShapeKey", All).GetValue(map);
                    map.MapControl.Refresh();
                }, MarkerImages);
            }
            finally { Application.ThreadException -= thrown; }
            Assert.StartsWith("Ana", key);
            Assert.Null(painted);
        }

        // Locating a placed customer: the find-customer window centres the map on her, and the
        // customer form in map mode goes to her when her marker is clicked.
        [Fact]
        public void LocateCustomerCentresTheMapAndPicksHerMarker()
        {
            PointReal centre = new PointReal(); object picked = null;
            OnMap(map =>
            {
                Point a = PlaceCustomer(map);
                AddCustomer("Bob");
                var mc = map.MapControl;
                mc.TileMap.CurrentPositionGPixel = new PointReal(0, 0);
                map.GetType().GetMethod("cmdFindCustomer_ItemClick", All).Invoke(map, new object[] { null, null });
                var find = (Form)map.GetType().GetField("formFindCustomer", All).GetValue(map);
                find.GetType().GetMethod("buttonShow_Click", All).Invoke(find, new object[] { null, EventArgs.Empty });
                find.Close();
                mc.Refresh();
                centre = mc.Grapher.PointToReal(a);
                map.GetType().GetMethod("cmdLocateCustomer_ItemClick", All).Invoke(map, new object[] { null, null });
                var form = (Form)map.GetType().GetField("formCustomer", All).GetValue(map);
                var customers = (BindingSource)form.GetType().GetField("customerBindingSource", All).GetValue(form);
                customers.Position = 1;
                Mouse(mc, "MouseDown", a);
                picked = customers.Current;
                // A click on empty map space leaves no customer current, and Ana's marker picks her again.
                Mouse(mc, "MouseDown", new Point(a.X - 100, a.Y));
                Assert.Null(customers.Current);
                Mouse(mc, "MouseDown", a);
                Assert.Same(picked, customers.Current);
                form.Dispose(); // Close is refused while the form shows errors (FormCliente_FormClosing).
            }, MarkerImages);
            Assert.Equal(59.5, centre.Lat, 4);
            Assert.Equal(10.25, centre.Lng, 4);
            Assert.Equal("Ana", ((Customer)picked).Name);
        }

        // Filters of the customers layer: an expression over the customers' fields keeps the
        // markers of the customers it selects; the query tool keeps the markers inside a sector.
        [Fact]
        public void FiltersKeepTheMatchingCustomerMarkers()
        {
            int[] byExpression = null, bySector = null;
            OnMap(map =>
            {
                Point a = PlaceCustomer(map);
                PlaceCustomer(map, "Bob", 60);
                EventHandler answer = null;
                answer = (s, e) =>
                {
                    var f = Application.OpenForms.OfType<FormFilterByExpression>().FirstOrDefault();
                    if (f == null) return;
                    Application.Idle -= answer;
                    ((Control)f.GetType().GetField("expression", All).GetValue(f)).Text = "Name = 'Bob'";
                    f.DialogResult = DialogResult.OK;
                };
                Application.Idle += answer;
                map.GetType().GetMethod("cmdMapExecuteQuery_ItemClick", All).Invoke(map, new object[] { null, null });
                byExpression = map.Gis.Layers["Ventas"].FilteredOids.ToArray();
                map.GetType().GetMethod("cmdClearQuery_ItemClick", All).Invoke(map, new object[] { null, null });
                map.GetType().GetMethod("cmdEditSectors_ItemClick", All).Invoke(map, new object[] { null, null });
                foreach (var corner in new[] { new Point(-10, -10), new Point(10, -10), new Point(0, 10) })
                    Mouse(map.MapControl, "MouseDown", new Point(a.X + corner.X, a.Y + corner.Y));
                var sector = (Form)map.GetType().GetField("formAddSector", All).GetValue(map);
                sector.GetType().GetMethod("AddSector", All).Invoke(sector, new object[] { null, EventArgs.Empty });
                sector.Close();
                map.GetType().GetMethod("cmdQueryTool_ItemClick", All).Invoke(map, new object[] { null, null });
                bySector = map.Gis.Layers["Ventas"].FilteredOids.ToArray();
            }, MarkerImages);
            Assert.Equal(new[] { 2 }, byExpression);
            Assert.Equal(new[] { 1 }, bySector);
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
            var tiles = new Marketing.Tests.Uploaders.LoopbackHttp(h => png);
            int loaded = 0, complete = 0; long rows = 0;
            var maps = global::SolleVik.Core.GMap.Singleton<global::SolleVik.Core.GMap.GMaps>.Instance;
            int before = -1;
            try
            {
                maps.TileServer = tiles.Url + "/{0}/{1}/{2}.png";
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
                    before = tiles.Requests.Count; loaded = 0;
                    map.GetType().GetMethod("actionRefreshTiles_ItemClick", All).Invoke(map, new object[] { null, null });
                    wait(() => complete > 1);
                });
            }
            finally { maps.TileServer = null; tiles.Dispose(); }
            Assert.Matches(@"^GET /\d+/\d+/\d+\.png ", tiles.Requests[0]);
            Assert.True(rows > 0);
            Assert.True(loaded > 1); // ReloadMap's own TileLoaded, then the tiles from the cache
            Assert.Equal(before, tiles.Requests.Count);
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

        // The colour mixer (no form of the program hosts it): a lightness typed in its HSL
        // edits and a hex colour typed in its hex box both give the picked colour, alpha kept.
        [Fact]
        public void ColorMixerPicksFromLightnessAndHex()
        {
            using (var form = new Form())
            {
                var mixer = new ucColorMixer();
                form.Controls.Add(mixer);
                form.Show();
                mixer.EnterControl(Color.FromArgb(200, 255, 0, 0));
                ((DevExpress.XtraEditors.SpinEdit)mixer.GetType().GetField("spnLum", All).GetValue(mixer)).Value = 25;
                Assert.Equal(Color.FromArgb(200, 128, 0, 0), mixer.SelectedColor);
                ((Control)mixer.GetType().GetField("txtHex", All).GetValue(mixer)).Text = "00ff80";
                Assert.Equal(Color.FromArgb(200, 0, 255, 128), mixer.SelectedColor);
            }
        }
    }
}
