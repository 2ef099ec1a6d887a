using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using DevExpress.XtraRichEdit.Services;

namespace Marketing.Mails
{
    /// <summary>
    /// Gives the rich text's pictures from the merged data row: an image merge field holds the name
    /// of the column ("LogoValue") that holds the image, and that name is the picture's uri.
    /// </summary>
    public class DBUriStreamProvider : IUriStreamProvider
    {
        readonly DataTable table;

        public DBUriStreamProvider(DataTable table)
        {
            this.table = table;
        }

        public Stream GetStream(string uri)
        {
            if (table.Rows.Count == 0 || !table.Columns.Contains(uri)) return null;
            var image = table.Rows[0][uri] as Image;
            if (image == null) return null;
            var stream = new MemoryStream();
            image.Save(stream, ImageFormat.Png);
            stream.Position = 0;
            return stream;
        }
    }
}
