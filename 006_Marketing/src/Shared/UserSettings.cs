using System.Globalization;
using System.IO;

namespace Shared
{
    /// <summary>
    /// The user's saved preferences: "name=value" lines read by Load. Without a file the defaults
    /// stay: the current UI culture and the default skin.
    /// </summary>
    internal class UserSettings
    {
        public string CultureToUse { get; set; } = CultureInfo.CurrentUICulture.Name;

        public string SkinStyle { get; set; } = DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinName;

        /// <summary>Reads the file; a path naming a folder, or no file, leaves the defaults.</summary>
        public void Load(string path)
        {
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                int eq = line.IndexOf('=');
                if (eq <= 0) continue;
                string value = line.Substring(eq + 1).Trim();
                switch (line.Substring(0, eq).Trim())
                {
                    case "CultureToUse": CultureToUse = value; break;
                    case "SkinStyle": SkinStyle = value; break;
                }
            }
        }
    }
}
