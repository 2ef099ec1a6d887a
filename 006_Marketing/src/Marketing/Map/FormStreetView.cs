/*
 * Shows a Street View page for a point the user clicks on the main map. EnterDialog runs the
 * pointer action against the main map window's commander and then shows this form. Each click
 * there stores the clicked point, and GenerateViaMap turns the HTML template resource into
 * index.htm under the data folder and loads it in the embedded browser; resizing rebuilds it at
 * the new size. Closing stops the action, and the action ending closes the form, with canClose
 * keeping the two paths from closing it twice.
 */
namespace Marketing.Map
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Windows.Forms;
    using Shared;
    using DevExpress.XtraEditors;
    using DevExpress.XtraLayout;
    using DevExpress.XtraLayout.Utils;
    using DevExpress.XtraLayout.ViewInfo;
    using SolleVik.Core;
    using SolleVik.WinForms;

    public class FormStreetView : XtraForm
    {
        private LayoutControl layoutControl1;
        private LayoutControlGroup _Root;
        private WebBrowser MapTypes;
        private LayoutControlItem _MapTypes;
        private MapAction StreetViewPointer;
        private ColorMixerDialogHelper commander;
        /// <summary>
        /// Set when the form starts closing, so the Finalized handler knows not to call Close on a
        /// form that is already closing.
        /// </summary>
        private bool canClose;
        private double dblLatitude;
        /// <summary>
        /// Zero until the first click; GenerateViaMap reads a longitude of 0 as no point picked
        /// yet.
        /// </summary>
        private double dblLongitude;
        private IContainer components = null;

        public FormStreetView()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

	    private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this._Root = new DevExpress.XtraLayout.LayoutControlGroup();
            this.StreetViewPointer = new SolleVik.WinForms.MapAction(this.components);
            this.MapTypes = new System.Windows.Forms.WebBrowser();
            this._MapTypes = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._Root)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._MapTypes)).BeginInit();
            base.SuspendLayout();
            // 
            // layoutControl1
            // 
            this.layoutControl1.Controls.Add(this.MapTypes);
            this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl1.Location = new System.Drawing.Point(0, 0);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.Root = this._Root;
            this.layoutControl1.Size = new System.Drawing.Size(545, 396);
            this.layoutControl1.TabIndex = 0;
            this.layoutControl1.Text = "layoutControl1";
            // 
            // _Root
            // 
            this._Root.CustomizationFormText = "_Root";
            this._Root.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.False;
            this._Root.GroupBordersVisible = false;
            this._Root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this._MapTypes});
            this._Root.Location = new System.Drawing.Point(0, 0);
            this._Root.Name = "_Root";
            this._Root.Size = new System.Drawing.Size(545, 396);
            this._Root.Text = "_Root";
            this._Root.TextVisible = false;
            // 
            // StreetViewPointer
            // 
            this.StreetViewPointer.ActionID = "";
            this.StreetViewPointer.CanBeSuspended = true;
            this.StreetViewPointer.Caption = "";
            this.StreetViewPointer.ChainedTo = null;
            this.StreetViewPointer.Commander = null;
            this.StreetViewPointer.Cursor = System.Windows.Forms.Cursors.Default;
            this.StreetViewPointer.DefaultKeyboardInput = "";
            this.StreetViewPointer.InfoForPrevious = null;
            this.StreetViewPointer.MouseDown += new SolleVik.WinForms.MouseEventHandler2D(this.SolleVikAction_MouseDown);
            this.StreetViewPointer.Finalized += new System.EventHandler(this.StreetViewPointer_Finalized);
            // 
            // MapTypes
            // 
            this.MapTypes.Location = new System.Drawing.Point(12, 28);
            this.MapTypes.MinimumSize = new System.Drawing.Size(20, 20);
            this.MapTypes.Name = "MapTypes";
            this.MapTypes.Size = new System.Drawing.Size(521, 356);
            this.MapTypes.TabIndex = 5;
            // 
            // _MapTypes
            // 
            this._MapTypes.Control = this.MapTypes;
            this._MapTypes.CustomizationFormText = "Select Map Type";
            this._MapTypes.Location = new System.Drawing.Point(0, 0);
            this._MapTypes.Name = "_MapTypes";
            this._MapTypes.Size = new System.Drawing.Size(525, 376);
            this._MapTypes.Text = "Select Map Type";
            this._MapTypes.TextLocation = DevExpress.Utils.Locations.Top;
            this._MapTypes.TextSize = new System.Drawing.Size(271, 13);
            // 
            // FormStreetView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(545, 396);
            this.Controls.Add(this.layoutControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.KeyPreview = true;
            this.Name = "FormStreetView";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Street View";
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FormBingMap_KeyPress);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormBingMap_FormClosing);
            this.ResizeEnd += new System.EventHandler(this.FormStreetView_ResizeEnd);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._Root)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._MapTypes)).EndInit();
            this.ResumeLayout(false);

        }

        #region Métodos Públicos
            /// <summary>
            /// Hooks this form to the main map: the pointer action runs on the map's commander, so
            /// clicks there reach SolleVikAction_MouseDown.
            /// </summary>
            public void EnterDialog()
            {
                commander = new ColorMixerDialogHelper(this, true);
                commander.EventsSource = this;
                commander.SetUpMouseAndKeyboardEvents(this, true);

                StreetViewPointer.Commander = LauncherProgram.MapWindow.commander;
                StreetViewPointer.Cursor = Cursors.Hand;
                StreetViewPointer.MouseDrawElements = MouseDrawElements.CursorPreview;
                // Making the main map window the owner keeps this tool window above it.
                Owner = LauncherProgram.MapWindow;
                StreetViewPointer.Run();
                Show();
            }
        #endregion

        #region Eventos
            private void FormBingMap_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
            {
                // Set before Stop so that, if stopping raises Finalized, its handler does not call
                // Close again.
                canClose = true;
                StreetViewPointer.Stop();
            }

            private void FormBingMap_KeyPress(object sender, KeyPressEventArgs e)
            {
                // Escape only stops the action; if Finalized follows, its handler closes the form
                // because canClose is still false.
                if (e.KeyChar == Convert.ToChar(Keys.Escape))
                {
                    StreetViewPointer.Stop();
                }
            }

            private void StreetViewPointer_Finalized(object sender, EventArgs e)
            {
                // Reached when the action ended outside the closing path (for example after
                // Escape), so the form closes itself.
                if (!canClose)
                {
                    Close();
                }
            }
        #endregion                                               

        #region Funções Auxiliares
            private void GenerateViaMap()
            {
                // Before any click this does nothing, so a ResizeEnd on a fresh form leaves the
                // browser empty.
                if (dblLongitude != 0)
                {
                    String strHtml = Properties.Resources.StreetView;
                    // Invariant culture keeps '.' as the decimal separator, so 41.5 stays "41.5"
                    // and not "41,5" under a comma culture. The frame size comes from the
                    // browser's client area, so the page fits the size it has now.
                    strHtml = strHtml.Replace(@"[Latitud]", dblLatitude.ToString(System.Globalization.CultureInfo.InvariantCulture)).Replace(@"[Longitud]", dblLongitude.ToString(System.Globalization.CultureInfo.InvariantCulture)).Replace(@"[FrameWidth]", this.MapTypes.ClientSize.Width.ToString()).Replace(@"[FrameHeight]", this.MapTypes.ClientSize.Height.ToString());
                    var streetViewTempPath = Path.Combine(LauncherProgram.GetDataFolderPath(), "StreetViewTemp");
                    if (!Directory.Exists(streetViewTempPath))
                    {
                        DirectoryInfo di = Directory.CreateDirectory(streetViewTempPath);
                    }

                    var streetViewIndexPath = Path.Combine(streetViewTempPath, "index.htm");
                    // The file is overwritten on each call, and the using block closes it before
                    // Navigate loads it.
                    using (TextWriter tw = new StreamWriter(streetViewIndexPath))
                    {
                        tw.WriteLine(strHtml);
                    }

                    MapTypes.Navigate(new Uri(streetViewIndexPath));
                }
            }
        #endregion

        #region Manejadores de Eventos del SolleVikCore
            private void SolleVikAction_MouseDown(object sender, MouseEventArgs2D e)
            {
                // The map's real Y coordinate is used as latitude and X as longitude.
                dblLatitude = e.PointReal.Y;
                dblLongitude = e.PointReal.X;
                GenerateViaMap();
            }

            private void FormStreetView_ResizeEnd(object sender, EventArgs e)
            {
                GenerateViaMap();
            }
        #endregion
    }
}
