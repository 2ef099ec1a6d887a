/*
 * Wraps a string-keyed dictionary of reflection PropertyInfo objects and exposes only lookup, add
 * and indexed get and set.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Lorbefen.BrimeNia.Core.Expressions
{
    internal class PropertyInfoCache
    {
        private IDictionary<string, PropertyInfo> propertyInfoCache;

        public PropertyInfoCache()
        {
            propertyInfoCache = new Dictionary<string, PropertyInfo>();
        }

        public bool ContainsKey(string key)
        {
            return propertyInfoCache.ContainsKey(key);
        }

        /// <summary>
        /// Throws on a duplicate key, as Dictionary.Add does. Check ContainsKey first, or use the
        /// indexer setter, which replaces an existing entry.
        /// </summary>
        public void Add(string key, PropertyInfo value)
        {
            propertyInfoCache.Add(key, value);
        }

        public PropertyInfo this[string key]
        {
            get
            {
                // Throws KeyNotFoundException for a key that was never added.
                return propertyInfoCache[key];
            }
            set
            {
                propertyInfoCache[key] = value;
            }
        }
    }
}
