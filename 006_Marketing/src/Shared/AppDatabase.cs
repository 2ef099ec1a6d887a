namespace Shared
{
    /// <summary>The application database: the one DataSession MainForm opens at start.</summary>
    internal static class AppDatabase
    {
        internal static DataSession Database { get; } = new DataSession();
    }
}
