namespace Marketing.Html5Canvas
{
    using Shared;
    using DevExpress.Utils;
    using DevExpress.XtraBars;
    using DevExpress.XtraEditors;
    using Microsoft.Win32;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;

    public class UcBrowsersBar : DevExpress.XtraEditors.XtraUserControl
    {
        private DevExpress.XtraBars.BarDockControl barDockControl1;
        private DevExpress.XtraBars.BarDockControl barDockControl2;
        private DevExpress.XtraBars.BarDockControl barDockControl3;
        private DevExpress.XtraBars.BarDockControl barDockControl4;
        private DevExpress.XtraBars.BarLargeButtonItem bIe;
        private DevExpress.XtraBars.BarLargeButtonItem bFirefox;
        private DevExpress.XtraBars.BarLargeButtonItem bChrome;
        private DevExpress.XtraBars.BarLargeButtonItem bSafari;
        private DevExpress.XtraBars.BarLargeButtonItem bOpera;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.Bar bar1;
        private ImageCollection imageCollection1;
        private string _url;
        private IContainer components = null;

        public UcBrowsersBar()
        {
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(UcBrowsersBar));
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.bIe = new DevExpress.XtraBars.BarLargeButtonItem();
            this.bFirefox = new DevExpress.XtraBars.BarLargeButtonItem();
            this.bChrome = new DevExpress.XtraBars.BarLargeButtonItem();
            this.bSafari = new DevExpress.XtraBars.BarLargeButtonItem();
            this.bOpera = new DevExpress.XtraBars.BarLargeButtonItem();
            this.barDockControl1 = new DevExpress.XtraBars.BarDockControl();
            this.barDockControl2 = new DevExpress.XtraBars.BarDockControl();
            this.barDockControl3 = new DevExpress.XtraBars.BarDockControl();
            this.barDockControl4 = new DevExpress.XtraBars.BarDockControl();
            this.imageCollection1 = new ImageCollection(this.components);
            ((ISupportInitialize) this.barManager1).BeginInit();
            ((ISupportInitialize) this.imageCollection1).BeginInit();
            base.SuspendLayout();
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {this.bar1});
            this.barManager1.DockControls.Add(this.barDockControl1);
            this.barManager1.DockControls.Add(this.barDockControl2);
            this.barManager1.DockControls.Add(this.barDockControl3);
            this.barManager1.DockControls.Add(this.barDockControl4);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {this.bIe, this.bFirefox, this.bChrome, this.bSafari, this.bOpera});
            this.barManager1.LargeImages = this.imageCollection1;
            this.barManager1.MaxItemId = 6;
            this.bar1.BarName = StringResources.ReadString(27740);
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
                new DevExpress.XtraBars.LinkPersistInfo(this.bIe), new DevExpress.XtraBars.LinkPersistInfo(this.bFirefox), new DevExpress.XtraBars.LinkPersistInfo(this.bChrome), new DevExpress.XtraBars.LinkPersistInfo(this.bSafari), new DevExpress.XtraBars.LinkPersistInfo(this.bOpera)
            });
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.OptionsBar.UseWholeRow = true;
            this.bar1.Text = StringResources.ReadString(27740);
            this.bIe.Caption = StringResources.ReadString(27751);
            this.bIe.Hint = StringResources.ReadString(27768);
            this.bIe.Id = 0;
            this.bIe.LargeImageIndex = 1;
            this.bIe.Name = StringResources.ReadString(27829);
            this.bIe.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bIe_ItemClick);
            this.bFirefox.Caption = StringResources.ReadString(27868);
            this.bFirefox.Hint = StringResources.ReadString(27883);
            this.bFirefox.Id = 1;
            this.bFirefox.LargeImageIndex = 4;
            this.bFirefox.Name = StringResources.ReadString(27924);
            this.bFirefox.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bFirefox_ItemClick);
            this.bChrome.Caption = StringResources.ReadString(27963);
            this.bChrome.Hint = StringResources.ReadString(27976);
            this.bChrome.Id = 2;
            this.bChrome.LargeImageIndex = 0;
            this.bChrome.Name = StringResources.ReadString(28015);
            this.bChrome.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bChrome_ItemClick);
            this.bSafari.Caption = StringResources.ReadString(28054);
            this.bSafari.Hint = StringResources.ReadString(28067);
            this.bSafari.Id = 3;
            this.bSafari.LargeImageIndex = 3;
            this.bSafari.Name = StringResources.ReadString(28106);
            this.bSafari.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bSafari_ItemClick);
            this.bOpera.Caption = StringResources.ReadString(28145);
            this.bOpera.Hint = StringResources.ReadString(28156);
            this.bOpera.Id = 4;
            this.bOpera.LargeImageIndex = 2;
            this.bOpera.Name = StringResources.ReadString(28193);
            this.bOpera.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bOpera_ItemClick);
            this.barDockControl1.CausesValidation = false;
            this.barDockControl1.Dock = DockStyle.Top;
            this.barDockControl1.Location = new Point(0, 0);
            this.barDockControl1.Size = new Size(314, 0);
            this.barDockControl2.CausesValidation = false;
            this.barDockControl2.Dock = DockStyle.Bottom;
            this.barDockControl2.Location = new Point(0, 7);
            this.barDockControl2.Size = new Size(314, 60);
            this.barDockControl3.CausesValidation = false;
            this.barDockControl3.Dock = DockStyle.Left;
            this.barDockControl3.Location = new Point(0, 0);
            this.barDockControl3.Size = new Size(0, 7);
            this.barDockControl4.CausesValidation = false;
            this.barDockControl4.Dock = DockStyle.Right;
            this.barDockControl4.Location = new Point(314, 0);
            this.barDockControl4.Size = new Size(0, 7);
            this.imageCollection1.ImageSize = new Size(32, 0x20);
            this.imageCollection1.ImageStream = (ImageCollectionStreamer) resources.GetObject(StringResources.ReadString(25877));
            this.imageCollection1.Images.SetKeyName(0, StringResources.ReadString(28232));
            this.imageCollection1.Images.SetKeyName(1, StringResources.ReadString(28253));
            this.imageCollection1.Images.SetKeyName(2, StringResources.ReadString(28296));
            this.imageCollection1.Images.SetKeyName(3, StringResources.ReadString(28325));
            this.imageCollection1.Images.SetKeyName(4, StringResources.ReadString(28346));
            this.imageCollection1.Images.SetKeyName(5, StringResources.ReadString(26141));
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.barDockControl3);
            base.Controls.Add(this.barDockControl4);
            base.Controls.Add(this.barDockControl2);
            base.Controls.Add(this.barDockControl1);
            base.Name = StringResources.ReadString(28369);
            base.Size = new Size(314, 0x43);
            ((ISupportInitialize) this.barManager1).EndInit();
            ((ISupportInitialize) this.imageCollection1).EndInit();
            base.ResumeLayout(false);
        }

        public void EnterControl(string url)
        {
            _url = url;
        }

        private void OpenBrowser(BrowserId id)
        {
            string keyName = StringResources.ReadString(28396);
            string str2 = string.Empty;
            string str3 = string.Empty;
            if (IntPtr.Size == 8)
            {
                keyName = StringResources.ReadString(28499);
            }
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyName))
            {
                string[] subKeyNames = key.GetSubKeyNames();
                foreach (string text in subKeyNames)
                {
                    switch (id)
                    {
                        case BrowserId.IE:
                            if (string.Compare(text, StringResources.ReadString(28626), true) != 0)
                            {
                                break;
                            }
                            using (RegistryKey key2 = key.OpenSubKey(text))
                            {
                                str2 = Convert.ToString(key2.GetValue(StringResources.ReadString(28651)));
                            }
                            break;

                        case BrowserId.Firefox:
                            if (string.Compare(text, StringResources.ReadString(28660), true) != 0)
                            {
                                break;
                            }
                            using (RegistryKey key3 = key.OpenSubKey(text))
                            {
                                str3 = Path.Combine(Convert.ToString(key3.GetValue(StringResources.ReadString(28651))), text);
                            }
                            break;

                        case BrowserId.Chrome:
                            if (string.Compare(text, StringResources.ReadString(28683), true) != 0)
                            {
                                break;
                            }
                            using (RegistryKey key4 = key.OpenSubKey(text))
                            {
                                str3 = Path.Combine(Convert.ToString(key4.GetValue(StringResources.ReadString(28651))), text);
                            }
                            break;

                        case BrowserId.Opera:
                            if (string.Compare(text, StringResources.ReadString(28704), true) != 0)
                            {
                                break;
                            }
                            using (RegistryKey key5 = key.OpenSubKey(text))
                            {
                                str3 = Path.Combine(Convert.ToString(key5.GetValue(StringResources.ReadString(28651))), text);
                            }
                            break;

                        case BrowserId.Default:
                            if (string.Compare(text, StringResources.ReadString(28723), true) != 0)
                            {
                                break;
                            }
                            using (RegistryKey key6 = key.OpenSubKey(text))
                            {
                                str3 = Path.Combine(Convert.ToString(key6.GetValue(StringResources.ReadString(28651))), text);
                            }
                            break;
                    }
                    if (!string.IsNullOrEmpty(str2))
                    {
                        if (str2.IndexOf(StringResources.ReadString(28744)) >= 0)
                        {
                            str2 = str2.Replace(StringResources.ReadString(28744), string.Empty);
                        }
                        if (File.Exists(Path.Combine(str2, text)))
                        {
                            str3 = Path.Combine(str2, text);
                            break;
                        }
                    }
                }
            }
            if (string.IsNullOrEmpty(str3))
            {
                DialogResult result = XtraMessageBox.Show(StringResources.ReadString(28747));
            }
            else
            {
                string arguments = string.IsNullOrEmpty(_url) ? _url : "\"" + _url.Replace("\"", "%22") + "\"";
                Process.Start(str3, arguments);
            }
        }

        private void bIe_ItemClick(object sender, ItemClickEventArgs e)
        {
            OpenBrowser(BrowserId.IE);
        }

        private void bFirefox_ItemClick(object sender, ItemClickEventArgs e)
        {
            OpenBrowser(BrowserId.Firefox);
        }

        private void bChrome_ItemClick(object sender, ItemClickEventArgs e)
        {
            OpenBrowser(BrowserId.Chrome);
        }

        private void bSafari_ItemClick(object sender, ItemClickEventArgs e)
        {
            OpenBrowser(BrowserId.Safari);
        }

        private void bOpera_ItemClick(object sender, ItemClickEventArgs e)
        {
            OpenBrowser(BrowserId.Opera);
        }
    }
}
