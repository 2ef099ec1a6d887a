using System.Drawing;
using System.IO;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Marketing.Map;
using MarketingBO;
using MarketingBO.MapXpo;
using SolleVik.Core;

namespace Shared
{
    // The map window's helpers kept in MergeFieldRegistry: the hover tooltip of a customer marker,
    // the tile cache and the data refresh.
    internal static partial class MergeFieldRegistry
    {
        internal static readonly StringFormat StringFormatFarLeftCenter = new StringFormat { Alignment = StringAlignment.Far, LineAlignment = StringAlignment.Center };

        static Font tooltipFont;
        static Brush tooltipBack, tooltipText;
        static Pen tooltipBorder;

        /// <summary>The tooltip of a customer marker: the customer's name and address, on two lines
        /// or one; empty when the shape has no customer.</summary>
        internal static string GetAddressAt(Layer layer, int oid, bool multiline)
        {
            CustomersLayer row = LauncherProgram.MainWindow.Uow.FindObject<CustomersLayer>(CriteriaOperator.Parse("Oid == ?", oid));
            Customer customer = row == null ? null : row.Customer;
            if (customer == null) return string.Empty;
            return customer.FullName + (multiline ? "\n" : ", ") + customer.Address + ", " + customer.City;
        }

        /// <summary>Draws the text in a bordered box whose corner is the marker point (x, y) moved by offset.</summary>
        internal static void DrawMarkerTooltip(string text, Graphics g, Point offset, int x, int y)
        {
            if (string.IsNullOrEmpty(text)) return;
            if (tooltipFont == null)
            {
                tooltipFont = new Font(FontFamily.GenericSansSerif, 9f);
                tooltipBack = new SolidBrush(Color.FromArgb(230, Color.LightYellow));
                tooltipText = new SolidBrush(Color.Black);
                tooltipBorder = new Pen(Color.DimGray);
            }
            SizeF size = g.MeasureString(text, tooltipFont);
            var box = new RectangleF(x + offset.X, y + offset.Y, size.Width + 8, size.Height + 6);
            g.FillRectangle(tooltipBack, box);
            g.DrawRectangle(tooltipBorder, box.X, box.Y, box.Width, box.Height);
            g.DrawString(text, tooltipFont, tooltipText, new RectangleF(box.X + 4, box.Y + 3, size.Width + 1, size.Height), StringFormatFarLeftCenter);
        }

        /// <summary>Frees the tooltip's font, brushes and pen; the next tooltip makes new ones.</summary>
        internal static void DisposeBrushes(bool disposing)
        {
            if (tooltipFont == null) return;
            tooltipFont.Dispose(); tooltipBack.Dispose(); tooltipText.Dispose(); tooltipBorder.Dispose();
            tooltipFont = null;
        }

        /// <summary>Empties the tile cache (the XpoTiles rows of xpotiles.sqlite).</summary>
        internal static void DeleteMapTiles()
        {
            string file = Path.Combine(Path.Combine(LauncherProgram.GetDataFolderPath(), "Tiles"), "xpotiles.sqlite");
            if (!File.Exists(file)) return;
            using (var layer = new SimpleDataLayer(XpoDefault.GetConnectionProvider(SQLiteConnectionProvider.GetConnectionString(file), AutoCreateOption.DatabaseAndSchema)))
            using (var uow = new UnitOfWork(layer))
            {
                uow.Delete(new XPCollection<XpoTiles>(uow));
                uow.CommitChanges();
            }
        }

        /// <summary>Reads the map's data again from the database (the map window's LoadGisData)
        /// and, when asked, repaints the map.</summary>
        internal static void RefreshMapData(bool repaint)
        {
            MapMainForm map = LauncherProgram.MapWindow;
            map.LoadGisData();
            map.MapControl.Gis = map.Gis;
            if (repaint) map.MapControl.RepaintAsync();
        }

        /// <summary>The map window's tile cache switch (it sets it off; no tile code reads it).</summary>
        internal static bool UseXpoTiles { get; private set; }
        internal static void SetUseXpoTiles(bool use) { UseXpoTiles = use; }

        /// <summary>Whether the map window's mouse moves update its coordinates bar (off once the window loads).</summary>
        internal static bool MoveEventsEnabled { get; private set; } = true;
        internal static void SetMoveEventsEnabled(bool enabled) { MoveEventsEnabled = enabled; }
    }
}
