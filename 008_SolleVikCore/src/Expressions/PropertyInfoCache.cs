/*
 * Wraps a string-keyed dictionary of reflection PropertyInfo objects for reuse by key; Add throws
 * on a duplicate key, the indexer setter overwrites instead, and the getter throws for a missing
 * key.
 */
using System.Collections.Generic;
using System.Reflection;

namespace SolleVik.Core.Expressions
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
			return (propertyInfoCache.ContainsKey(key));
		}

		public void Add(string key, PropertyInfo value)
		{
			propertyInfoCache.Add(key, value);
		}

		public PropertyInfo this[string index]
		{
			set
			{
				propertyInfoCache[index] = value;
			}
			get
			{
				return (propertyInfoCache[index]);
			}
		}
	}
}
