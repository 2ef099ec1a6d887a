/*
 * Builds a fixed dialog whose rows come from a six-entry field list and edits an XML settings file
 * in a plugin folder under the user's local application data. EnterDialog loads the file, fills
 * the boxes from the last Data element, shows the dialog modally, and on OK alone writes each box
 * back to its element and saves the file.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace FTPUploader
{
    /// <summary>
    /// Edits FTPInfo.xml, the settings file UploadVideos.ReadConfig reads, and saves it on OK.
    /// </summary>
    public class FormConfigure : Form
    {
        /// <summary>
        /// Each name serves as the row label and the XML element read and written for the box at
        /// the same index.
        /// </summary>
        static readonly string[] Fields = { "ServerImages", "ServerVideos", "User", "Password", "URLImages", "URLVideos" };
        readonly TextBox[] boxes = new TextBox[Fields.Length];

        public FormConfigure()
        {
            Text = "FTP Uploader";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            // Six rows at 28 pixels each give a client height of 218, with the buttons at top 183.
            ClientSize = new System.Drawing.Size(390, Fields.Length * 28 + 50);
            for (int i = 0; i < Fields.Length; i++)
            {
                Controls.Add(new Label { Text = Fields[i], Left = 10, Top = 13 + i * 28, Width = 95 });
                // Only the Password box masks its text.
                boxes[i] = new TextBox { Name = "txt" + Fields[i], Left = 110, Top = 10 + i * 28, Width = 270, UseSystemPasswordChar = Fields[i] == "Password" };
                Controls.Add(boxes[i]);
            }
            Button ok = new Button { Name = "btnOK", Text = "OK", DialogResult = DialogResult.OK, Left = 224, Top = Fields.Length * 28 + 15 };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 305, Top = ok.Top };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public DialogResult EnterDialog()
        {
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string configFile = Path.Combine(Path.Combine(Path.Combine(Path.Combine(folder, "BrareDex"), "MarketingData"), "Plugins"), "FTPInfo.xml");
            // Throws when the file is absent or malformed, so the dialog never opens in that case.
            XDocument doc = XDocument.Load(configFile);
            // Last throws when the root holds no Data element; earlier Data elements stay
            // untouched.
            XElement data = doc.Root.Elements("Data").Last();
            for (int i = 0; i < Fields.Length; i++)
                boxes[i].Text = (string)data.Element(Fields[i]) ?? "";

            DialogResult result = ShowDialog();
            if (result == DialogResult.OK)
            {
                // Missing elements are created, and an empty box saves an empty element.
                for (int i = 0; i < Fields.Length; i++)
                    data.SetElementValue(Fields[i], boxes[i].Text);
                doc.Save(configFile);
            }
            return result;
        }
    }
}
