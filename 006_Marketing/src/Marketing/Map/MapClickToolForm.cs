using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Shared;
using SolleVik.Core;
using SolleVik.WinForms;

namespace Marketing.Map
{
    /// <summary>
    /// A tool window beside the map window whose clicks on the map go to OnMapClick (the map tools
    /// FormAddSector, FormPlaceCustomersOnMap, FormReverseGeocoder). Escape or closing ends it.
    /// </summary>
    public abstract class MapClickToolForm : XtraForm
    {
        readonly IContainer components = new Container();
        readonly MapAction pointer;
        bool closing;

        protected MapClickToolForm(string title)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            pointer = new MapAction(components) { CanBeSuspended = true, Caption = Text };
            pointer.MouseDown += new MouseEventHandler2D((s, e) => OnMapClick(e));
            pointer.Finalized += (s, e) => { if (!closing) Close(); };
            FormClosing += (s, e) => { closing = true; pointer.Stop(); };
            KeyPreview = true;
            KeyPress += (s, e) => { if (e.KeyChar == Convert.ToChar(Keys.Escape)) pointer.Stop(); };
        }

        protected abstract void OnMapClick(MouseEventArgs2D e);

        /// <summary>Runs the click action on the map window's commander and shows this window beside the map.</summary>
        protected void RunBesideMap(Cursor cursor)
        {
            pointer.Commander = LauncherProgram.MapWindow.commander;
            pointer.Cursor = cursor;
            pointer.Run();
            Owner = LauncherProgram.MapWindow;
            Show();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) components.Dispose();
            base.Dispose(disposing);
        }
    }
}
