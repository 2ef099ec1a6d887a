/*
 * Owner-draws the entries of a list box of media uploaders and starts a resource-named target when
 * a link label is clicked. Each row gets a background, a square icon on the left and the
 * uploader's name beside it, then the event is marked handled so the control skips its default
 * drawing.
 */
namespace Marketing.Workspaces
{
    public partial class FormFieldsGeneral : DevExpress.XtraEditors.XtraForm
    {
        private void DrawPhotoUploaderItem(object sender, DevExpress.XtraEditors.ListBoxDrawItemEventArgs e) {
            MediaUploader.IMediaUploader item;
            // A negative index means there is no item to paint.
            if (e.Index < 0) {
                return;
            }
            item = listBoxControl1.Items[e.Index] as MediaUploader.IMediaUploader;
            // Selected rows use the system highlight color and other rows the light control color.
            if ((e.State & System.Windows.Forms.DrawItemState.Selected) == System.Windows.Forms.DrawItemState.Selected) {
                System.Drawing.Brush highlightText;
                highlightText = new System.Drawing.SolidBrush(System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Highlight));
                try {
                    e.Graphics.FillRectangle(highlightText, e.Bounds);
                } finally {
                    if (highlightText != null) highlightText.Dispose();
                }
            } else {
                System.Drawing.Brush light;
                light = new System.Drawing.SolidBrush(System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlLight));
                try {
                    e.Graphics.FillRectangle(light, e.Bounds);
                } finally {
                    if (light != null) light.Dispose();
                }
            }
            System.Drawing.Image img;
            img = item.GetUploaderIcon;
            try {
                System.Drawing.Rectangle imgRect;
                // The icon square's side equals the row height, shrunk by 2 pixels per side: a
                // 20-pixel row at left 0 gives (2,2) sized 16x16.
                imgRect = new System.Drawing.Rectangle(e.Bounds.Left, e.Bounds.Top, e.Bounds.Height, e.Bounds.Height);
                imgRect.Inflate(-2, -2);
                e.Graphics.DrawImage(img, imgRect);
                System.Drawing.Brush strBrush;
                strBrush = null;
                if ((e.State & System.Windows.Forms.DrawItemState.Selected) == System.Windows.Forms.DrawItemState.Selected) {
                    strBrush = new System.Drawing.SolidBrush(System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.HighlightText));
                } else {
                    strBrush = new System.Drawing.SolidBrush(System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlText));
                }
                System.Drawing.Rectangle drawBounds;
                drawBounds = e.Bounds;
                // The text starts past the icon plus a 2-pixel gap, at x = 22 for that row.
                drawBounds.Offset(e.Bounds.Height + 2, 0);
                e.Graphics.DrawString(item.UploaderName, fontSourceList.Font, strBrush, drawBounds);
                strBrush.Dispose();
            } finally {
                // The icon image is disposed after every draw, even if drawing throws.
                if (img != null) img.Dispose();
            }
            e.Handled = true;
        }

        private void HandleLinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
            // The string stored under resource 5141 is handed to the shell to start.
            System.Diagnostics.Process.Start(Shared.StringResources.ReadString(5141));
        }
    }
}
