/*
 * Builds the main window in a fixed order. Folders come first, because OpenDatabase reads
 * BackupFolder and DatabaseName; then the database; then the plug-ins, because BuildRibbon adds
 * one item per loaded uploader. BuildRibbon calls the partial Add…Jobs methods, each with its body
 * in its own MainForm file; a partial method with no body is dropped by the compiler, and its item
 * never appears. The group menus stay empty until RefreshGroupMenus runs, which the Campaigns job
 * does after its form closes. Uow lives from the constructor until the window closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using MarketingBO;
using MediaUploader;
using Shared;

namespace Marketing
{
    /// <summary>
    /// The program's main window, as its callers use it.
    /// It sets the folders on LauncherProgram, opens the application database, loads the uploader
    /// plug-ins, and its ribbon opens the program's forms.
    /// </summary>
    public partial class MainForm : RibbonForm
    {
        readonly IContainer components = new Container();
        internal DefaultLookAndFeel lookAndFeel;
        internal BarSubItem exportSubItem;
        /// <summary>
        /// AddJob links into jobsGroup, so it must exist before the Add…Jobs calls in BuildRibbon.
        /// </summary>
        RibbonPageGroup jobsGroup, uploadersGroup;
        /// <summary>
        /// RefreshGroupMenus clears and refills these menus with one item per group campaign.
        /// </summary>
        BarSubItem html5SubItem, videoSubItem;
        /// <summary>
        /// ShowFilteredCustomers fills this list. With IntegralHeight off, the list fills its
        /// docked height exactly.
        /// </summary>
        readonly ListBox customerList = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };

        /// <summary>The UnitOfWork the map and the forms share.</summary>
        public UnitOfWork Uow { get; private set; }

        /// <summary>The uploader plug-ins found in the Plugins folder beside the program.</summary>
        public List<IMediaUploader> Uploaders { get; } = new List<IMediaUploader>();

        /// <summary>The customers the map's filter chose ("use filtered customers").</summary>
        public List<int> MapFilteredCustomerOids { get; } = new List<int>();

        public MainForm()
        {
            Size = new System.Drawing.Size(1000, 700);
            StartPosition = FormStartPosition.CenterScreen;
            lookAndFeel = new DefaultLookAndFeel(components);
            Ribbon = new RibbonControl();
            Controls.Add(customerList);
            Controls.Add(Ribbon);
            // SetFolders must run first: OpenDatabase builds the database path from the folders it
            // sets. LoadUploaders must run before BuildRibbon, which walks Uploaders.
            SetFolders();
            OpenDatabase();
            LoadUploaders();
            BuildRibbon();
            LoadFuncConfig();
        }

        /// <summary>Every folder lives under "Marketing" in the user's data folder.</summary>
        void SetFolders()
        {
            string root = Path.Combine(LauncherProgram.GetDataFolderPath(), "Marketing");
            LauncherProgram.ExportFolder = Path.Combine(root, "Export");
            LauncherProgram.TempFolder = Path.Combine(root, "Temp");
            LauncherProgram.ImagesFolder = Path.Combine(root, "Images");
            LauncherProgram.ReportsFolder = Path.Combine(root, "Reports");
            LauncherProgram.BackupFolder = Path.Combine(root, "Data");
            LauncherProgram.LogFolder = Path.Combine(root, "Log");
            LauncherProgram.VideosFolder = Path.Combine(root, "Videos");
            VideoTimeline.Engine.TimelineGlobals.Preferences.TemplatesPath = Path.Combine(root, "Templates");
            LauncherProgram.DatabaseName = "marketing";
            // CreateDirectory creates missing parents and does nothing for folders that already
            // exist. The database folder, for example root\Data\marketing, is created through its
            // own path, which also creates BackupFolder.
            foreach (string folder in new[] { LauncherProgram.ExportFolder, LauncherProgram.TempFolder, LauncherProgram.ImagesFolder,
                LauncherProgram.ReportsFolder, LauncherProgram.LogFolder, LauncherProgram.VideosFolder,
                VideoTimeline.Engine.TimelineGlobals.Preferences.TemplatesPath, Path.Combine(LauncherProgram.BackupFolder, LauncherProgram.DatabaseName) })
                Directory.CreateDirectory(folder);
        }

        /// <summary>Opens (creating when missing) the SQLite application database through DataSession.</summary>
        void OpenDatabase()
        {
            // For example root\Data\marketing\marketing.sqlite, inside the folder SetFolders
            // created.
            string file = Path.Combine(Path.Combine(LauncherProgram.BackupFolder, LauncherProgram.DatabaseName), LauncherProgram.DatabaseName + ".sqlite");
            // DatabaseAndSchema makes XPO create the database and its tables when they are
            // missing.
            AppDatabase.Database.Initialize(SQLiteConnectionProvider.GetConnectionString(file), AutoCreateOption.DatabaseAndSchema);
            LauncherProgram.DataLayer = AppDatabase.Database.DataLayer;
            // Sessions created without an explicit data layer then use the same database as Uow.
            XpoDefault.DataLayer = AppDatabase.Database.DataLayer;
            Uow = AppDatabase.Database.CreateUnitOfWork();
        }

        /// <summary>Every public class implementing IMediaUploader in the dlls of the Plugins folder beside the program.</summary>
        void LoadUploaders()
        {
            // The folder is found beside the program's assembly, not in the working directory.
            // With no folder, Uploaders stays empty.
            string folder = Path.Combine(Path.GetDirectoryName(typeof(MainForm).Assembly.Location), "Plugins");
            if (!Directory.Exists(folder)) return;
            foreach (string dll in Directory.GetFiles(folder, "*.dll"))
            {
                Type[] types;
                // An assembly that fails to load or to list its types is skipped, and the other
                // dlls still load. GetExportedTypes returns only public types.
                try { types = Assembly.LoadFrom(dll).GetExportedTypes(); }
                catch (Exception) { continue; }
                foreach (Type t in types)
                    if (typeof(IMediaUploader).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                        Uploaders.Add((IMediaUploader)Activator.CreateInstance(t));
            }
        }

        void BuildRibbon()
        {
            var page = new RibbonPage { Text = "Marketing" };
            jobsGroup = new RibbonPageGroup { Text = "Jobs" };
            var groupsGroup = new RibbonPageGroup { Text = "Group campaigns" };
            uploadersGroup = new RibbonPageGroup { Text = "Services" };
            var viewGroup = new RibbonPageGroup { Text = "View" };
            page.Groups.AddRange(new[] { jobsGroup, groupsGroup, uploadersGroup, viewGroup });
            Ribbon.Pages.Add(page);

            html5SubItem = new BarSubItem { Caption = "HTML5 canvas pages" };
            videoSubItem = new BarSubItem { Caption = "Campaign video" };
            exportSubItem = new BarSubItem { Caption = "Skins" };
            foreach (BarItem item in new BarItem[] { html5SubItem, videoSubItem, exportSubItem }) Ribbon.Items.Add(item);
            groupsGroup.ItemLinks.Add(html5SubItem);
            groupsGroup.ItemLinks.Add(videoSubItem);
            viewGroup.ItemLinks.Add(exportSubItem);

            AddCampaignJobs();
            AddCustomerJobs();
            AddTemplateJobs();
            AddMailJobs();
            AddSmsJobs();
            AddMapJobs();
            AddSettingsJobs();
            AddRegistrationJobs();
            foreach (IMediaUploader uploader in Uploaders)
            {
                // Each item's lambda calls ConfigureDialog on its own uploader.
                IMediaUploader u = uploader;
                AddItem(uploadersGroup, u.UploaderName, () => u.ConfigureDialog());
            }
        }

        partial void AddCampaignJobs();
        partial void AddCustomerJobs();
        partial void AddTemplateJobs();
        partial void AddMailJobs();
        partial void AddSmsJobs();
        partial void AddMapJobs();
        partial void AddSettingsJobs();
        partial void AddRegistrationJobs();
        partial void AddHtml5Job(BarSubItem menu, GroupCampaign group);
        partial void AddVideoJob(BarSubItem menu, GroupCampaign group);

        BarButtonItem AddItem(RibbonPageGroup group, string caption, Action open)
        {
            var item = new BarButtonItem { Caption = caption };
            // The action runs on every click, so each job builds a fresh form each time.
            item.ItemClick += (s, e) => open();
            Ribbon.Items.Add(item);
            group.ItemLinks.Add(item);
            return item;
        }

        void AddJob(string caption, Action open) { AddItem(jobsGroup, caption, open); }

        /// <summary>An item of a group menu, named after the group campaign it opens.</summary>
        void AddGroupItem(BarSubItem menu, GroupCampaign group, Action<GroupCampaign> open)
        {
            // Each item is both tagged with its group and bound to it by the closure, so a click
            // opens exactly that group.
            var item = new BarButtonItem { Caption = group.Name, Tag = group };
            item.ItemClick += (s, e) => open(group);
            menu.ItemLinks.Add(item);
        }

        /// <summary>One item per group campaign in each of the group menus.</summary>
        public void RefreshGroupMenus()
        {
            // Clearing first stops repeated refreshes from duplicating items. Each group then gets
            // one HTML5 item and one video item.
            html5SubItem.ItemLinks.Clear();
            videoSubItem.ItemLinks.Clear();
            // The collection loads every GroupCampaign row through Uow.
            foreach (GroupCampaign group in new XPCollection<GroupCampaign>(Uow))
            {
                AddHtml5Job(html5SubItem, group);
                AddVideoJob(videoSubItem, group);
            }
        }

        /// <summary>Shows the licence state in the title: the program runs unlicensed unless registered.</summary>
        public void LoadFuncConfig()
        {
            // For example, if IsEnabled is true and OwnerName is "Smith", the title becomes
            // "Marketing - Smith".
            Text = LauncherProgram.IsEnabled ? "Marketing - " + LauncherProgram.OwnerName : "Marketing (unregistered)";
        }

        /// <summary>Lists in the window the customers the map's filter chose.</summary>
        public void ShowFilteredCustomers()
        {
            customerList.Items.Clear();
            foreach (int oid in MapFilteredCustomerOids)
            {
                // An Oid with no row returns null and is skipped. Each found customer is shown as
                // "Name LastName <Email>".
                Customer customer = Uow.GetObjectByKey<Customer>(oid);
                if (customer != null) customerList.Items.Add(customer.Name + " " + customer.LastName + " <" + customer.Email + ">");
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Base runs first, so FormClosed handlers still see an open Uow. Uow is then disposed
            // before the database disconnects.
            base.OnFormClosed(e);
            Uow.Dispose();
            AppDatabase.Database.Disconnect();
            components.Dispose();
        }
    }
}
