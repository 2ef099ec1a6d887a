using System.Configuration;

namespace Marketing.Properties
{
    /// <summary>The program's application settings, declared in code (there is no Settings.settings).
    /// FormCreateVideo reads the renderer's command lines from it by name.</summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default { get { return defaultInstance; } }
    }
}
