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
    /// Draws a sector on the map: each click adds a corner, "Add sector" stores the polygon in the
    /// sectors layer (three corners at least) and starts the next one. Escape or closing ends it.
    /// </summary>
    public class FormAddSector : XtraForm
    {
        readonly IContainer components = new Container();
        readonly LabelControl corners = new LabelControl { Dock = DockStyle.Top };
        readonly Vector points = new Vector();
        readonly MapAction pointer;
        bool closing;

        public FormAddSector()
        {
            Text = "Add sectors";
            ClientSize = new System.Drawing.Size(260, 90);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            var add = new SimpleButton { Text = "Add sector", Dock = DockStyle.Bottom };
            add.Click += AddSector;
            Controls.AddRange(new Control[] { corners, add });
            pointer = new MapAction(components) { CanBeSuspended = true, Caption = Text };
            pointer.MouseDown += new MouseEventHandler2D(Pointer_MouseDown);
            pointer.Finalized += (s, e) => { if (!closing) Close(); };
            FormClosing += (s, e) => { closing = true; pointer.Stop(); };
            KeyPreview = true;
            KeyPress += (s, e) => { if (e.KeyChar == Convert.ToChar(Keys.Escape)) pointer.Stop(); };
            ShowCorners();
        }

        public void EnterDialog()
        {
            pointer.Commander = LauncherProgram.MapWindow.commander;
            pointer.Cursor = Cursors.Cross;
            pointer.Run();
            Owner = LauncherProgram.MapWindow;
            Show();
        }

        private void Pointer_MouseDown(object sender, MouseEventArgs2D e)
        {
            points.Add(e.PointReal.X, e.PointReal.Y);
            ShowCorners();
        }

        private void AddSector(object sender, EventArgs e)
        {
            Layer layer = LauncherProgram.MapWindow.Gis.Layers[LayerNames.SECT];
            if (layer == null || points.Count < 3) return;
            layer.AddShape(new PolygonShape(points));
            if (LauncherProgram.MainWindow.Uow.InTransaction) LauncherProgram.MainWindow.Uow.CommitChanges();
            points.Clear();
            ShowCorners();
            LauncherProgram.MapWindow.MapControl.RepaintAsync();
        }

        private void ShowCorners()
        {
            corners.Text = points.Count + " corners";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) components.Dispose();
            base.Dispose(disposing);
        }
    }
}
