using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using Xunit;

namespace Marketing.Tests.App
{
    public class MapTests
    {
        const BindingFlags Statics = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;

        // MainForm's "Customer map" item opens MapMainForm on a Gis kept by MapStorage in the
        // application database, with the customers and sectors layers.
        [Fact]
        public void CustomerMapOpensFromMainFormWithItsLayers()
        {
            string home = Path.Combine(Path.GetTempPath(), "marketing-map-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
            Type launcher = Assembly.Load("Marketing").GetType("Shared.LauncherProgram", true);
            Func<string, object> get = name => launcher.GetProperty(name, Statics).GetValue(null);
            string[] layers = null; object storage = null;
            bool clicked = false; Exception error = null;
            EventHandler idle = null;
            idle = (s, e) =>
            {
                var map = get("MapWindow") as Marketing.Map.MapMainForm;
                if (map != null && map.Visible)
                {
                    Application.Idle -= idle;
                    try
                    {
                        storage = map.Gis.Storage;
                        layers = map.Gis.Layers.Cast<global::SolleVik.Core.Layer>().Select(l => l.Name).ToArray();
                    }
                    catch (Exception ex) { error = ex; }
                    map.Close();
                    return;
                }
                var main = get("MainWindow") as Form;
                if (clicked || main == null || !main.Visible) return;
                clicked = true;
                var ribbon = (DevExpress.XtraBars.Ribbon.RibbonControl)main.GetType().GetProperty("Ribbon").GetValue(main);
                BarItem item = ribbon.Items.First(i => i.Caption == "Customer map");
                // The map dialog runs inside the click; MainForm closes once it returns.
                try { item.GetType().GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(item, new object[] { null }); }
                catch (Exception ex) { error = ex; Application.Idle -= idle; }
                main.Close();
            };
            Application.Idle += idle;
            launcher.GetMethod("Main", Statics).Invoke(null, null);

            Assert.Null(error);
            Assert.IsType<global::MarketingBO.MapXpo.MapStorage>(storage);
            Assert.Equal(new[] { "Sectores", "Ventas" }, layers.OrderBy(n => n).ToArray());
        }
    }
}
