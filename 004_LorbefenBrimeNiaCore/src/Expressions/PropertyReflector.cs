/*
 * Resolves dotted property paths against objects or types by reflection, one segment at a time.
 * GetProperty memoizes each lookup under the type's full name plus the segment, so GetValue and
 * GetType share one cache. Names match public instance properties ignoring case.
 */
using System;
using System.Reflection;

namespace Lorbefen.BrimeNia.Core.Expressions
{
    /// <summary>
    /// Reads a property path ("Address.City") of a column value by reflection, caching the properties found.
    /// </summary>
    public class PropertyReflector
    {
        private PropertyInfoCache _cache = new PropertyInfoCache();

        private PropertyInfo GetProperty(Type type, string name)
        {
            // Example: type Shop.Customer with name Address gives the key Shop.Customer.Address.
            string key = type.FullName + "." + name;
            if (!_cache.ContainsKey(key))
                _cache[key] = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            return _cache[key];
        }

        public object GetValue(object target, string path)
        {
            foreach (string name in path.Split('.'))
            {
                // A null partway along, such as a null Address for the path Address.City, yields
                // null rather than throwing.
                if (target == null) return null;
                PropertyInfo pi = GetProperty(target.GetType(), name);
                if (pi == null) return null;
                target = pi.GetValue(target, null);
            }
            return target;
        }

        public Type GetType(Type type, string path)
        {
            foreach (string name in path.Split('.'))
            {
                PropertyInfo pi = GetProperty(type, name);
                // One unresolved segment makes the whole path's type object.
                if (pi == null) return typeof(object);
                type = pi.PropertyType;
            }
            return type;
        }
    }
}
