using System;

namespace SolleVik.Core.GMap
{
    /// <summary>
    /// Process-wide facts the map code asks about (reached through Singleton&lt;GMaps&gt;.Instance).
    /// </summary>
    public class GMaps
    {
        private readonly bool _IsRunningOnMono = Type.GetType("Mono.Runtime") != null;

        /// <summary>True under Mono, whose GDI+ decodes images differently.</summary>
        public bool IsRunningOnMono
        {
            get { return _IsRunningOnMono; }
        }
    }
}

namespace SolleVik.Core.GMap.Internals
{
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
