/*
 * Adds custom field insertion to a rich edit form and disposes its designer components. MergeField
 * adds ordinary properties with the standard merge-field command, and Image-typed properties as an
 * IncludePicture field with a second field added over a computed range. InsertCanvasTemplate asks
 * for a canvas template and size, then types an "Html5Canvas" text marker at the caret.
 */
using System;

using System.Data;

using System.IO;
using System.Drawing;

using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using System.Drawing.Printing;

using DevExpress.Xpo;
using DevExpress.XtraGrid.Columns;
using DevExpress.Xpo.DB;
using DevExpress.Data;
using DevExpress.XtraGrid.Views.BandedGrid;

using DevExpress.Xpo.Metadata;

using DevExpress.XtraGrid.Views.Base;

using DevExpress.XtraTab;
using DevExpress.XtraGrid;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.Utils;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;
using DevExpress.XtraRichEdit.Menu;
using Marketing.Forms;

namespace Marketing.Forms
{
    public partial class RibbonFormEditTempl : RibbonForm
    {

        public void MergeField(MergeFieldInfo mfi)
        {
            // Type.Equals matches only the exact Image type, so a property declared as a subclass
            // such as Bitmap takes the standard merge-field branch.
            if (!mfi.PropertyInfo.PropertyType.Equals(typeof(Image)))
            {
                // стандартный оператор вставки полей
                InsertMergeFieldCommand micommand = new InsertMergeFieldCommand(richEditControl, mfi.Name);
                micommand.CommandSourceType = CommandSourceType.Menu;
                micommand.Execute();
            }
            else // обработка объекта типа image
            {
                string fieldField = "IncludePicture \"" + mfi.Name + "\" * MERGEFORMAT";

                DocumentPosition pos = richEditControl.Document.CaretPosition;
                // The caret offset is saved before inserting, because the second field's range is
                // computed from this starting point.
                int startPos = pos.ToInt();
                Field field = richEditControl.Document.Fields.Add(pos, fieldField);

                // With name "Photo", the first quote is at index 15, so the range starts at
                // startPos + 16 and is 19 long, the length of IncludeText "Photo".
                Field incFelf = richEditControl.Document.Fields.Add(richEditControl.Document.CreateRange(startPos + fieldField.IndexOf("\"") + 1, String.Format("IncludeText \"{0}\"", mfi.Name).Length));
            }
        }


        void InsertCanvasTemplate( object sender, ItemClickEventArgs e ) {
            // The using block disposes the dialog, so CanvasWidth and CanvasHeight must be read
            // before it ends.
            using( Frm_SelectHtml5CanvasTemplate frm = new Frm_SelectHtml5CanvasTemplate() ) {
                Video.FormCreateVideo.TemplateItem templSelected = frm.EnterDialog();
                if( templSelected == null ) {
                    return;
                }

                DataTable dt = richEditControl.Options.MailMerge.DataSource as DataTable;
                // Nothing is inserted unless the mail-merge source is a DataTable.
                if( dt == null ) return;

                string fldStr = string.Format( "Html5Canvas {0} {1} {2}",
                    Path.GetFileName( templSelected.FileName ),
                    frm.CanvasWidth,
                    frm.CanvasHeight );
                // The marker is plain text rather than a field, holding only the file name, width
                // and height.
                DocumentRange dr = richEditControl.Document.InsertText( richEditControl.Document.CaretPosition, fldStr );
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
