/*
 * Hands out licenses for types registered through SetEntry, which are kept by Type in a shared
 * static table. At design time it makes sure the entry has a key, generating one if it is empty,
 * and saves that key into the license context, encrypted if the entry says so. At run time it
 * takes the key the context saved. Failing that, it reads manifest resources from the registered
 * assemblies through a binder that rejects most types. Any exception gives a null license.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Permissions;
namespace Shared
{
	[System.Runtime.InteropServices.ComVisible(false)]
	internal class SavedLicenseProvider : System.ComponentModel.LicenseProvider
	{
		/// <summary>
		/// Calling SetEntry again for the same type replaces the earlier entry.
		/// </summary>
		internal static System.Collections.Hashtable SavedLicenses;
		/// <summary>
		/// Assemblies are scanned in the order they were registered, and the same assembly may
		/// appear more than once.
		/// </summary>
		internal static System.Collections.ArrayList LicenseAssemblies;
		static SavedLicenseProvider()
		{
			SavedLicenseProvider.SavedLicenses = new System.Collections.Hashtable();
			SavedLicenseProvider.LicenseAssemblies = new System.Collections.ArrayList();
		}
		public static void RegisterAssembly(System.Reflection.Assembly assembly)
		{
			SavedLicenseProvider.LicenseAssemblies.Add(assembly);
		}
		public static void SetEntry(System.Type type, ConfigLoader entry)
		{
			SavedLicenseProvider.SavedLicenses[type] = entry;
		}
		public static ConfigLoader GetEntry(System.Type type)
		{
			return SavedLicenseProvider.SavedLicenses[type] as ConfigLoader;
		}
		public override System.ComponentModel.License GetLicense(System.ComponentModel.LicenseContext context, System.Type type, object instance, bool allowExceptions)
		{
			ConfigLoader entry;
			License result;
			try
			{
				entry = null;
				entry = (SavedLicenseProvider.SavedLicenses[type] as ConfigLoader);
				if (context.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime)
				{
					// At design time, a type with no entry gets a null license and no exception.
					if (entry == null)
					{
						result = null;
						return result;
					}
					if (string.IsNullOrEmpty(entry.Key))
					{
						entry.GenerateKey();
					}
					string value = (!entry.IsKeyEncrypted) ? entry.Key : entry.GetEncryptedKey();
					context.SetSavedLicenseKey(type, value);
					result = new LicenseWrapper(entry);
					return result;
				}
				// At run time an unregistered type has a null entry, so setting its Key throws and
				// the catch below returns null.
				string savedLicenseKey = context.GetSavedLicenseKey(type, null);
				if (!string.IsNullOrEmpty(savedLicenseKey))
				{
					entry.Key = savedLicenseKey;
				}
				else
				{
					IEnumerator enumerator = SavedLicenseProvider.LicenseAssemblies.GetEnumerator();
					try
					{
						// Each matching resource in each assembly is read, so a later non-empty
						// key overwrites an earlier one and the last match wins.
						while (enumerator.MoveNext())
						{
							Assembly assembly = (Assembly)enumerator.Current;
							foreach (string resourceName in assembly.GetManifestResourceNames())
							{
								if (resourceName.ToLower().EndsWith(StringResources.ReadString(92763)))
								{
									Stream stream = assembly.GetManifestResourceStream(resourceName);
									if (stream != null)
									{
										IFormatter formatter = new BinaryFormatter();
										formatter.Binder = new LicenseResourceBinder();
										// The resource must hold an object array whose second
										// element is a Hashtable keyed by assembly-qualified type
										// name; anything else leaves the key unchanged.
										object[] data = formatter.Deserialize(stream) as object[];
										stream.Close();
										if (data != null)
										{
											Hashtable keys = (Hashtable)data[1];
											savedLicenseKey = (keys[type.AssemblyQualifiedName] as string);
											if (!string.IsNullOrEmpty(savedLicenseKey))
											{
												entry.Key = savedLicenseKey;
											}
										}
									}
								}
							}
						}
					}
					finally
					{
						IDisposable disposable = enumerator as IDisposable;
						if (disposable != null)
						{
							disposable.Dispose();
						}
					}
				}
				// A license is returned even when no key was found, and the entry keeps whatever
				// key it already had.
				result = new LicenseWrapper(entry);
			}
			catch
			{
				result = null;
				return result;
			}
			return result;
		}
		private sealed class LicenseResourceBinder : SerializationBinder
		{
			private static readonly string[] AllowedTypes = new string[]
			{
				"System.Object[]",
				"System.String",
				"System.Collections.Hashtable",
				"System.Collections.Comparer",
				"System.Collections.CaseInsensitiveComparer",
				"System.Collections.CaseInsensitiveHashCodeProvider",
				"System.OrdinalComparer",
				"System.CultureAwareComparer",
				"System.Globalization.CompareInfo",
				"System.Globalization.CultureInfo"
			};
			public override Type BindToType(string assemblyName, string typeName)
			{
				// Returning null lets the formatter resolve an allowed mscorlib type itself. Any
				// other type throws, and the catch in GetLicense turns that into a null license.
				if (assemblyName != null && assemblyName.StartsWith("mscorlib,", StringComparison.Ordinal) && Array.IndexOf(AllowedTypes, typeName) >= 0)
				{
					return null;
				}
				throw new SerializationException(typeName);
			}
		}
	}
}
