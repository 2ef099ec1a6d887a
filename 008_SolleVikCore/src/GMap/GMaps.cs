using System;

namespace SolleVik.Core.GMap
{
    /// <summary>The language the online map services answer in; DEFAULT leaves it to the service.</summary>
    public enum LanguageType { DEFAULT }

    /// <summary>How the map services are used (the map window sets READ_ONLY: tiles are only read from them).</summary>
    public enum AccessMode { READ_WRITE, READ_ONLY }

    /// <summary>
    /// Process-wide settings of the map services (reached through Singleton&lt;GMaps&gt;.Instance).
    /// </summary>
    public class GMaps
    {
        private readonly bool _IsRunningOnMono = Type.GetType("Mono.Runtime") != null;

        /// <summary>True under Mono, whose GDI+ decodes images differently.</summary>
        public bool IsRunningOnMono
        {
            get { return _IsRunningOnMono; }
        }

        public LanguageType Language { get; set; }

        /// <summary>The language as the services' language parameter takes it (empty for DEFAULT).</summary>
        public string LanguageStr
        {
            get { return Language == LanguageType.DEFAULT ? string.Empty : Language.ToString(); }
        }

        /// <summary>The User-Agent the requests to the services send.</summary>
        public string UserAgent { get; set; } = "Mozilla/5.0 (compatible; SolleVik.Core)";

        /// <summary>Connection timeout of the requests, in milliseconds.</summary>
        public int Timeout { get; set; } = 10000;

        public AccessMode Mode { get; set; }

        /// <summary>
        /// The address tiles are fetched from, with {0} the zoom, {1} the tile column and {2} the
        /// tile row (TileMap loads each tile missing from the caches from it); none by default.
        /// </summary>
        public string TileServer { get; set; }

        public bool UseMemoryCache { get; set; } = true;
    }

    /// <summary>
    /// One shared instance of T, made on first use.
    /// </summary>
    public static class Singleton<T> where T : new()
    {
        private static readonly Lazy<T> _Instance = new Lazy<T>(() => new T());

        public static T Instance
        {
            get { return _Instance.Value; }
        }
    }
}

namespace SolleVik.Core.GMap.Internals
{
    /// <summary>A store that keeps tiles beyond the memory cache (e.g. in a database).</summary>
    public interface IImageCache
    {
        /// <summary>The tile's image bytes, or null when the store has none.</summary>
        byte[] GetTile(RawTile tile);
        void PutTile(RawTile tile, byte[] data);
    }

    /// <summary>The tile caches shared by the maps (reached through Singleton&lt;Cache&gt;.Instance).</summary>
    public class Cache
    {
        public IImageCache ImageCache { get; set; }
    }
}
