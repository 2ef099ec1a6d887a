/*
 * Builds a small template and canvas-size dialog entirely in code. EnterDialog fills the template
 * list by opening each file in the templates folder with one TracksSource, shows the form modally
 * and returns the chosen item. CanvasWidth and CanvasHeight can then be read from the two spin
 * editors.
 */
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Marketing.Video;
using VideoTimeline;
using VideoTimeline.Engine;

namespace Marketing.Forms
{
    /// <summary>
    /// Picks a timeline template (listed from the templates folder with its description, as
    /// FormCreateVideo lists them) and the size of the HTML5 canvas to place in a mail template.
    /// </summary>
    public class Frm_SelectHtml5CanvasTemplate : XtraForm
    {
        readonly ComboBoxEdit templates = new ComboBoxEdit { Dock = DockStyle.Top };
        readonly SpinEdit width = new SpinEdit { Dock = DockStyle.Top };
        readonly SpinEdit height = new SpinEdit { Dock = DockStyle.Top };

        public Frm_SelectHtml5CanvasTemplate()
        {
            Text = "HTML5 canvas template";
            ClientSize = new System.Drawing.Size(320, 170);
            var ok = new SimpleButton { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            var cancel = new SimpleButton { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            // Both sizes are capped at 4096, and their starting size is 640 by 480.
            width.Properties.MaxValue = height.Properties.MaxValue = 4096;
            width.Value = 640;
            height.Value = 480;
            // Top-docked controls added later are docked first, so they end up higher. Here the
            // "Template" label ends up topmost, followed by the combo, "Width", width, "Height"
            // and height.
            Controls.AddRange(new Control[] { height, new Label { Text = "Height", Dock = DockStyle.Top }, width,
                new Label { Text = "Width", Dock = DockStyle.Top }, templates, new Label { Text = "Template", Dock = DockStyle.Top }, cancel, ok });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public int CanvasWidth { get { return (int)width.Value; } }

        public int CanvasHeight { get { return (int)height.Value; } }

        /// <summary>The chosen template, or null when cancelled or none was chosen.</summary>
        public FormCreateVideo.TemplateItem EnterDialog()
        {
            // One memory-backed source is created, given a new empty storage and then reused for
            // every file.
            var source = new TracksSource();
            var storage = new MemSourceStorage(source);
            storage.New();
            source.Storage = storage;
            string folder = TimelineGlobals.Preferences.TemplatesPath;
            if (Directory.Exists(folder))
                foreach (string file in Directory.GetFiles(folder))
                {
                    // Each Open replaces the previous template, so Description must be read right
                    // after it.
                    source.Open(file, null);
                    templates.Properties.Items.Add(new FormCreateVideo.TemplateItem(file, source.Description));
                }
            // The first template is preselected, so pressing OK returns an item whenever any
            // exist.
            if (templates.Properties.Items.Count > 0) templates.SelectedIndex = 0;
            // Cancel returns null; the canvas sizes stay readable either way.
            if (ShowDialog() != DialogResult.OK) return null;
            // The as cast yields null when nothing is selected.
            return templates.SelectedItem as FormCreateVideo.TemplateItem;
        }
    }
}
