/*
 * Runs the program's real entry point through reflection, with XDG_DATA_HOME pointed at a fresh
 * temporary folder, and checks what Main leaves behind: a shown main window, licensing off, a data
 * layer and a non-empty database file. An Application.Idle handler is attached before Main is
 * invoked, and it is how the test gets control back; it closes the window once it is visible so
 * that Main can return.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Marketing.Tests.App
{
    public class StartTests
    {
        const BindingFlags Statics = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;

        // The program's own start: Main runs PrepareConfiguration, creates and shows MainForm, which
        // opens the application database; the window is closed once shown.
        [Fact]
        public void MainShowsMainFormUnlicensedWithTheDatabaseOpen()
        {
            string home = Path.Combine(Path.GetTempPath(), "marketing-start-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
            Type launcher = Assembly.Load("Marketing").GetType("Shared.LauncherProgram", true);
            Func<string, object> get = name => launcher.GetProperty(name, Statics).GetValue(null);
            bool shown = false;
            // Declared as null before it is assigned so that the lambda can refer to itself when
            // it unsubscribes.
            EventHandler idle = null;
            idle = (s, e) =>
            {
                var main = get("MainWindow") as Form;
                // Idle can fire before the main window exists or is shown, and such calls return
                // without acting.
                if (main == null || !main.Visible) return;
                shown = true;
                // Detached before the close so that later idle events do not run the handler
                // again.
                Application.Idle -= idle;
                main.Close();
            };
            Application.Idle += idle;
            launcher.GetMethod("Main", Statics).Invoke(null, null);

            Assert.True(shown);
            Assert.False((bool)get("IsEnabled"));
            Assert.Equal(0, Convert.ToInt32(get("FeatureFlags")));
            Assert.NotNull(get("DataLayer"));
            var db = new FileInfo(Path.Combine(home, "Marketing", "Data", "marketing", "marketing.sqlite"));
            Assert.True(db.Exists && db.Length > 0);
        }
    }
}
