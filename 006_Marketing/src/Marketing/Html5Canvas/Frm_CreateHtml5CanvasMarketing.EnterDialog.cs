/*
 * Prepares and shows the wizard that builds HTML5 canvas marketing output, and rewrites template
 * shapes for a given frame count. EnterDialog resets the wizard, binds a server-side campaign list
 * filtered either globally or by one group campaign, fills the template combo by opening each
 * template file into one shared TracksSource, makes sure the output and template folders exist,
 * lists the template subfolders and then shows the form modally. UpdateCadShapes walks the layers
 * of a memory CAD, recursing into animator shapes, and swaps placeholder text and image field
 * names for frame-count-based values, reporting whether anything changed.
 */
using System;
using DevExpress.XtraEditors;
using System.Windows.Forms;
using MarketingBO;
using System.IO;
using DevExpress.XtraWizard;
using VideoTimeline.Imaging;
using VideoTimeline.MediaDraw.Shapes;
using VideoTimeline;
using VideoTimeline.TracksCore;
using VideoTimeline.MediaDraw.Core;
using VideoTimeline.MediaDraw;
using VideoTimeline.Engine;
using VideoTimeline.MemCad;
using Lorbefen.BrimeNia.Core;
using SolleVik.WinForms;
using System.Drawing;
using System.Drawing.Drawing2D;
using DevExpress.Utils;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Globals = Lorbefen.BrimeNia.Core.Globals;

namespace Marketing.Html5Canvas
{
    public partial class Frm_CreateHtml5CanvasMarketing : DevExpress.XtraEditors.XtraForm
    {
        public void EnterDialog(GroupCampaign groupcamp)
        {
            // The wizard goes back to its welcome page each time the dialog is entered.
            Wizard.SelectedPage = welcomePage;

            // Media shape types are registered before any template is opened below.
            MediaGlobals.RegisterMediaShapes();

            CriteriaOperator filter;

            // A null group campaign selects the unparameterized filter; otherwise the group's Oid
            // is passed as the filter parameter.
            if (groupcamp == null)
                filter = CriteriaOperator.Parse(Shared.StringResources.ReadString(44221));
            else filter = CriteriaOperator.Parse(Shared.StringResources.ReadString(44260), groupcamp.Oid);

            // The campaign grid is bound to a server-mode source over the form's unitOfWork.
            campaignSource = new XPServerCollectionSource(unitOfWork, typeof(Campaign), filter);
            campaignBinding.DataSource = campaignSource;

            // Unlike the output and template folders below, this path is not created here, and
            // Directory.GetFiles throws if it does not exist.
            string[] templateFilenames = Directory.GetFiles(
                Lorbefen.BrimeNia.Core.Globals.RemoveSlash(TimelineGlobals.Preferences.TemplatesPath),
                Shared.StringResources.ReadString(78245));

            TracksSource ts;
            MemSourceStorage mss;
            // One TracksSource with a fresh in-memory storage is reused for every template file.
            ts = new TracksSource();
            mss = new MemSourceStorage(ts);
            mss.New();
            ts.Storage = mss;

            foreach (string templateFilename in templateFilenames)
            {
                ts.Open(templateFilename, null);
                // Description is read right after each Open, so each combo item pairs a file name
                // with that file's description.
                TemplateCombo.Properties.Items.Add(new Video.FormCreateVideo.TemplateItem(templateFilename, ts.Description));
            }
            // With no template files the combo is left without a selection.
            if (TemplateCombo.Properties.Items.Count > 0)
                TemplateCombo.SelectedIndex = 0;


            OutputRoot = Shared.LauncherProgram.ImagesFolder;

            if (!System.IO.Directory.Exists(OutputRoot))
                System.IO.Directory.CreateDirectory(OutputRoot);

            TemplatesRoot = Path.Combine(Shared.LauncherProgram.ReportsFolder, Shared.StringResources.ReadString(78256));

            if (!System.IO.Directory.Exists(TemplatesRoot))
                System.IO.Directory.CreateDirectory(TemplatesRoot);

            // Only immediate subfolders are listed, and each one becomes a choice in the template
            // folder combo.
            string[] dirs = Directory.GetDirectories(TemplatesRoot);
            foreach (string dir in dirs)
            {
                // The last path segment is the folder name; for example, C:\Reports\X\Spring
                // yields Spring.
                string[] words = dir.Split(Path.DirectorySeparatorChar);
                if (words.Length > 0)
                    TemplateFolderCombo.Properties.Items.Add(words[words.Length - 1]);
            }
            // The cursor is reset before ShowDialog, which blocks until the form closes.
            Cursor.Current = Cursors.Default;
            ShowDialog();
        }


        private bool UpdateCadShapes(MemoryCad cadBase, Grapher grapher, int frameCount)
        {
            bool changed = false;

            // Shape type indices are looked up once per call and compared against each enumerated
            // shape's index.
            int textShapIndex = Globals.GetShapeIndex(typeof(MediaTextExShape));
            int imageShapeIndex = Globals.GetShapeIndex(typeof(MediaImageShape));
            int imageWarpShapeIndex = Globals.GetShapeIndex(typeof(MediaImageWarpShape));
            int animatorShapeIndex = Globals.GetShapeIndex(typeof(MediaAnimatorShape));


            foreach (Layer layer in cadBase.Layers)
            {
                IShapeEnumerator esh = layer.GetEnumerator();
                esh.Reset();
                while (esh.MoveNext())
                {
                    // Deleted entries stay in the enumeration and are skipped here.
                    if (esh.IsDeleted) continue;


                    if (esh.ShapeIndex == animatorShapeIndex)
                    {
                        MediaAnimatorShape shape = esh.LoadShape() as MediaAnimatorShape;
                        // Animators with empty bounds are left alone, and their inner CAD is not
                        // visited.
                        if (!shape.Bounds.IsEmpty())
                        {
                            System.Drawing.Rectangle rc = grapher.RealToRect(shape.Bounds);
                            // The child grapher maps the animator's on-screen rectangle to a
                            // window of 0..MovieWidth by 0..MovieHeight at the same DPI, so nested
                            // shapes are measured in the animator's own coordinates.
                            Grapher gp = new Grapher(grapher.DpiX, grapher.DpiY);
                            gp.SetViewPort(rc);
                            gp.PreserveAspectRatio = shape.PreserveAspectRatio;
                            gp.SetWindow(0,
                                shape.MovieWidth,
                                0,
                                shape.MovieHeight);

                            // The animator is written back only when something inside its CAD
                            // changed.
                            if (UpdateCadShapes(shape.Cad, gp, frameCount))
                            {
                                esh.UpdateShape(shape);
                                changed = true;
                            }
                        }
                    }
                    else if (esh.ShapeIndex == textShapIndex)
                    {
                        MediaTextExShape shape = esh.LoadShape() as MediaTextExShape;
                        string text = shape.Text;

                        bool shapeReplaced = false;

                        #region TextHera

                        // Both placeholders are checked independently, so one text can hold either
                        // or both, and each is replaced with a resource format filled with
                        // frameCount.
                        if (text.IndexOf(localizedText5, StringComparison.CurrentCultureIgnoreCase) >= 0)
                        {
                            text = text.Replace(localizedText5,
                                String.Format(Shared.StringResources.ReadString(44739), frameCount));
                            shapeReplaced = true;
                        }
                        if (text.IndexOf(localizedText6, StringComparison.CurrentCultureIgnoreCase) >= 0)
                        {
                            text = text.Replace(localizedText6,
                                String.Format(Shared.StringResources.ReadString(44786), frameCount));
                            shapeReplaced = true;
                        }

                        #endregion

                        if (shapeReplaced)
                        {
                            // The size is adjusted for the new text before the text is assigned,
                            // using the current grapher's coordinates.
                            shape.AdjustSize(grapher, text);
                            shape.Text = text;
                            esh.UpdateShape(shape);
                            changed = true;
                        }
                    }
                    else if (esh.ShapeIndex == imageShapeIndex)
                    {
                        MediaImageShape shape = esh.LoadShape() as MediaImageShape;
                        // Shapes with a null or empty field name are skipped; a name containing
                        // imageFieldFilter is rebuilt from frameCount.
                        if (!String.IsNullOrEmpty(shape.FieldName) &&
                            shape.FieldName.IndexOf(imageFieldFilter, StringComparison.CurrentCultureIgnoreCase) >= 0)
                        {
                            shape.FieldName = string.Format(Shared.StringResources.ReadString(44847), frameCount);
                            esh.UpdateShape(shape);
                            changed = true;
                        }
                    }
                    else
                        if (esh.ShapeIndex == imageWarpShapeIndex)
                        {
                            // Warp image shapes follow the same field-name rule as plain image
                            // shapes.
                            MediaImageWarpShape shape = esh.LoadShape() as MediaImageWarpShape;
                            if (!String.IsNullOrEmpty(shape.FieldName) &&
                                shape.FieldName.IndexOf(imageFieldFilter, StringComparison.CurrentCultureIgnoreCase) >= 0)
                            {
                                shape.FieldName = string.Format(Shared.StringResources.ReadString(44847), frameCount);
                                esh.UpdateShape(shape);
                                changed = true;
                            }
                        }
                }
            }
            // The result is true if any shape at this level or in a nested animator was updated.
            return changed;
        }
    }
}
