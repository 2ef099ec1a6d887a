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
    public class FormAddSector : MapClickToolForm
    {
        readonly LabelControl corners = new LabelControl { Dock = DockStyle.Top };
        readonly Vector points = new Vector();

        public FormAddSector() : base("Add sectors")
        {
            ClientSize = new System.Drawing.Size(260, 90);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            var add = new SimpleButton { Text = "Add sector", Dock = DockStyle.Bottom };
            add.Click += AddSector;
            Controls.AddRange(new Control[] { corners, add });
            ShowCorners();
        }

        public void EnterDialog()
        {
            RunBesideMap(Cursors.Cross);
        }

        protected override void OnMapClick(MouseEventArgs2D e)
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
    }
}
