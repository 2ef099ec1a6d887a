/*
 * Holds the application entry point and a static store of paths, settings, configuration results
 * and window references that other code reads through properties. Main first points UserDataFolder
 * at the local application data folder, because PrepareConfiguration builds its paths from it.
 * PrepareConfiguration loads or creates the configuration file through ConfigLoader and copies the
 * results into read-only fields. Main then loads the user settings, builds the main window, fills
 * a skin menu and starts the message loop.
 */
using System;
using System.IO;
using System.Windows.Forms;
using VideoTimeline.Classes;
using Defaults = VideoTimeline.Classes.Defaults;
using MarketingBO.Objects;
using MarketingBO;
using DevExpress.Xpo;
using Marketing.Map;
using Marketing;
using VideoTimeline.Engine;
using Controller;
using MapPrimitives;

namespace Shared
{
    static class LauncherProgram
    {
        static bool isDataValid;

        public static bool IsDataValid
        {
            get { return isDataValid; }
            set { isDataValid = value; }
        }

        static string storedKey;

        public static string StoredKey
        {
            get { return storedKey; }
            set { storedKey = value; }
        }

        static string storedToken;

        public static string StoredToken
        {
            get { return storedToken; }
            set { storedToken = value; }
        }

        /// <summary>
        /// Filled from the string resources during static initialization, so it is ready when
        /// PrepareConfiguration passes it to ConfigLoader.
        /// </summary>
        static string appDataFolderName = StringResources.ReadString(88723);
        public static string AppDataFolderName
        {
            get
            {
                return appDataFolderName;
            }
        }

        /// <summary>
        /// This field and the next four stay at their defaults (0, false, null, no flags) until
        /// PrepareConfiguration copies values from the configuration loader.
        /// </summary>
        static short formatVersion;

        public static short FormatVersion
        {
            get { return formatVersion; }
        }

        static bool isEnabled;

        public static bool IsEnabled
        {
            get { return isEnabled; }
        }

        static bool isExpired;

        public static bool IsExpired
        {
            get { return isExpired; }
        }

        static string ownerName;

        public static string OwnerName
        {
            get { return ownerName; }
        }

        static OptionFlags featureFlags;

        public static OptionFlags FeatureFlags
        {
            get { return featureFlags; }
        }

        /// <summary>
        /// Returns the same two-level folder under UserDataFolder that Main creates; Path.Combine
        /// throws if UserDataFolder is still null.
        /// </summary>
        public static string GetDataFolderPath()
        {
            return System.IO.Path.Combine(System.IO.Path.Combine(UserDataFolder, StringResources.ReadString(12527)), StringResources.ReadString(12550));
        }


        static IDataLayer dataLayer;

        public static IDataLayer DataLayer
        {
            get { return dataLayer; }
            set { dataLayer = value; }
        }

        static int itemLimit;

        public static int ItemLimit
        {
            get { return itemLimit; }
            set { itemLimit = value; }
        }

        static string databaseName;

        public static string DatabaseName
        {
            get { return databaseName; }
            set { databaseName = value; }
        }

        static string cultureName;

        public static string CultureName
        {
            get { return cultureName; }
            set { cultureName = value; }
        }


        /// <summary>
        /// Main assigns this before any skin item exists, so OnSkinItemClick can dereference it.
        /// </summary>
        static MainForm mainWindow;

        public static MainForm MainWindow
        {
            get { return mainWindow; }
        }

        static MapMainForm mapWindow;

        public static MapMainForm MapWindow
        {
            set { mapWindow = value; }
            get { return mapWindow; }
        }

        static string userDataFolder;

        public static string UserDataFolder
        {
            get { return userDataFolder; }
            set { userDataFolder = value; }
        }

        static string reportsFolder;
        public static string ReportsFolder
        {
            get { return reportsFolder; }
            set { reportsFolder = value; }
        }

        static string exportFolder;
        public static string ExportFolder
        {
            get { return exportFolder; }
            set { exportFolder = value; }
        }

        static string imagesFolder;

        public static string ImagesFolder
        {
            get { return imagesFolder; }
            set { imagesFolder = value; }
        }

        /// <summary>
        /// Has no backing field: reads and writes go straight to the timeline engine's shared
        /// preferences, so a change made here is seen by the engine, and the reverse.
        /// </summary>
        public static string VideosFolder
        {
            get { return VideoTimeline.Engine.TimelineGlobals.Preferences.VideosPath; }
            set { VideoTimeline.Engine.TimelineGlobals.Preferences.VideosPath = value; }
        }

        static string tempFolder;

        public static string TempFolder
        {
            set { tempFolder = value; }
            get { return tempFolder; }
        }

        static string logFolder;

        public static string LogFolder
        {
            set { logFolder = value; }
            get { return logFolder; }
        }

        static string backupFolder;
        public static string BackupFolder
        {
            get { return backupFolder; }
            set { backupFolder = value; }
        }
        
        /// <summary>
        /// Null until Main constructs it; it is loaded from disk only when the settings file
        /// exists, otherwise it keeps the constructor's defaults.
        /// </summary>
        static UserSettings settings;
        public static UserSettings Settings
        {
            get { return settings; }
        }        

        /// <summary>
        /// A single handler instance, created on first use in Main and reused for every skin item.
        /// </summary>
        static DevExpress.XtraBars.ItemClickEventHandler skinItemClickHandler;
        /// <summary>
        /// Each skin item carries its skin name in Tag, so a click applies that name as the main
        /// window's skin style.
        /// </summary>
        private static void OnSkinItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            LauncherProgram.MainWindow.lookAndFeel.LookAndFeel.SetSkinStyle(System.Convert.ToString(e.Item.Tag));
        }
        [STAThread]
        static void Main()
        {
            // UserDataFolder must be set before PrepareConfiguration runs, because that method's
            // Path.Combine calls would throw on a null base path.
            string localAppData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
            LauncherProgram.UserDataFolder = localAppData;
            PrepareConfiguration();
            System.Windows.Forms.Application.EnableVisualStyles();
            // This call must come before MainForm is constructed, because Windows Forms throws if
            // it runs after the first window exists.
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
            string dataFolder = System.IO.Path.Combine(System.IO.Path.Combine(Shared.LauncherProgram.UserDataFolder, StringResources.ReadString(12527)), StringResources.ReadString(12550));
            bool check = System.IO.Directory.Exists(dataFolder);
            if (!check) System.IO.Directory.CreateDirectory(dataFolder);
            settings = new UserSettings();
            // The settings file sits in the same subfolder as the configuration file that
            // PrepareConfiguration uses, under a different name.
            string augF = System.IO.Path.Combine(System.IO.Path.Combine(dataFolder, StringResources.ReadString(12577)), StringResources.ReadString(74901));
            check = !System.IO.File.Exists(augF);
            // check holds the negated existence test, so Load runs only when the file is present.
            if (!check)
            {
                Shared.LauncherProgram.Settings.Load(augF);
            }
            Shared.LauncherProgram.CultureName = System.Convert.ToString(Shared.LauncherProgram.Settings.CultureToUse);
            MailBee.SmtpMail.Smtp.LicenseKey = StringResources.ReadString(88474);


            mainWindow = new Marketing.MainForm();
            Shared.LauncherProgram.MainWindow.Ribbon.ForceInitialize();
            foreach (DevExpress.Skins.SkinContainer skinCont in DevExpress.Skins.SkinManager.Default.Skins)
            {
                var bar = Shared.LauncherProgram.MainWindow.Ribbon.Items.CreateCheckItem(skinCont.SkinName, false);
                // Every skin item shares GroupIndex 1, so they form one group in which checking
                // one item unchecks the others.
                bar.GroupIndex = 1;
                bar.Tag = skinCont.SkinName;
                // The delegate is created once and cached in skinItemClickHandler; later
                // iterations reuse the cached instance.
                bar.ItemClick += skinItemClickHandler ??
                                 (skinItemClickHandler =
                                  new DevExpress.XtraBars.ItemClickEventHandler(
                                      OnSkinItemClick));
                var chLink =
                    ((DevExpress.XtraBars.BarCustomContainerItem)Shared.LauncherProgram.MainWindow.exportSubItem).ItemLinks.Add(bar);
            }

            // Applies the skin name saved in the user settings once the skin items exist.
            Shared.LauncherProgram.MainWindow.lookAndFeel.LookAndFeel.SetSkinStyle(System.Convert.ToString(Shared.LauncherProgram.Settings.SkinStyle));
            Shared.LauncherProgram.MainWindow.RefreshGroupMenus();
            // Blocks until the main window closes.
            System.Windows.Forms.Application.Run(Shared.LauncherProgram.MainWindow);
        }
        /// <summary>
        /// Loads the configuration file, creating it when Load reports failure, and publishes the
        /// loader's results through the static properties; UserDataFolder must already be set.
        /// </summary>
        public static void PrepareConfiguration()
        {
            string dataFolder = System.IO.Path.Combine(System.IO.Path.Combine(System.IO.Path.Combine(LauncherProgram.UserDataFolder, StringResources.ReadString(12527)), StringResources.ReadString(12550)), StringResources.ReadString(12577));
            bool check = System.IO.Directory.Exists(dataFolder);
            if (!check)
            {
                System.IO.DirectoryInfo createdDirectory = System.IO.Directory.CreateDirectory(dataFolder);
            }
            string augF = System.IO.Path.Combine(dataFolder, StringResources.ReadString(12592));
            ConfigLoader dataBank = new ConfigLoader(AccessLevel.Reader, augF, Shared.LauncherProgram.AppDataFolderName);
            check = dataBank.Load();
            // When Load returns false, the section name is set before Create is called; the
            // properties read below come from the same loader in both cases.
            if (!check)
            {
                dataBank.SectionName = StringResources.ReadString(88553);
                dataBank.Create();
            }
            isEnabled = dataBank.IsEnabled();
            featureFlags = dataBank.Flags;
            formatVersion = dataBank.FormatVersion;
            isExpired = dataBank.IsExpired();
            ownerName = dataBank.Owner;
            Shared.LauncherProgram.IsDataValid = dataBank.IsDataValid;
            Shared.LauncherProgram.StoredKey = dataBank.Key;

            bool keepFile;
            // The file is kept unless all three conditions hold: no feature flags, not enabled,
            // and IsDataValid false. Example: Flags None, IsEnabled false and IsDataValid false
            // give keepFile false, and the file is deleted. Any set flag, such as Bit3, keeps the
            // file whatever IsDataValid says.
            if (dataBank.Flags == OptionFlags.None && (dataBank.IsEnabled() ? 1 : 0) == 0)
                keepFile = dataBank.IsDataValid;
            else keepFile = true;
            check = keepFile;
            // A path that names a folder (hidden names read empty) holds no file to delete.
            if (!check && System.IO.File.Exists(augF))
            {
                System.IO.File.Delete(augF);
            }
            // GetToken is called last, after any deletion of the file.
            Shared.LauncherProgram.StoredToken = dataBank.GetToken();
        }
    }
}
