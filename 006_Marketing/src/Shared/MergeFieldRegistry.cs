using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using Marketing;
using Marketing.BO;
using MarketingBO;

namespace Shared
{
    /// <summary>
    /// The merge fields templates can name, and helpers the forms share. The fields are the plain
    /// and picture properties of the customer (under their own names), of the campaign ("Campaign"
    /// + name), of the company's GeneralInformation ("Company" + name) and of the campaign's first
    /// images ("Image1Title"...), plus RedireccionatPage, the campaign's published page.
    /// </summary>
    internal static partial class MergeFieldRegistry
    {
        const int ImageFields = 5;

        internal static readonly Dictionary<string, MergeFieldInfo> MergeFields = BuildMergeFields();

        static Dictionary<string, MergeFieldInfo> BuildMergeFields()
        {
            var fields = new Dictionary<string, MergeFieldInfo>();
            Action<Type, string, string, int> add = (type, prefix, descr, index) =>
            {
                foreach (PropertyInfo p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    Type t = p.PropertyType;
                    if (p.GetIndexParameters().Length == 0 && (t == typeof(string) || t == typeof(Image) || t == typeof(DateTime) || (t.IsPrimitive && t != typeof(char)) || t == typeof(decimal)))
                        fields[prefix + p.Name] = new MergeFieldInfo(prefix + p.Name, p, descr + " " + p.Name, index);
                }
            };
            add(typeof(Customer), "", "Customer", -1);
            add(typeof(Campaign), "Campaign", "Campaign", -1);
            add(typeof(GeneralInformation), "Company", "Company", -1);
            for (int i = 0; i < ImageFields; i++)
                add(typeof(CampaignImage), "Image" + (i + 1), "Image " + (i + 1), i);
            fields["RedireccionatPage"] = new MergeFieldInfo("RedireccionatPage", typeof(Campaign).GetProperty("Html5CanvasRemoteWebPage"), "Campaign page link");
            return fields;
        }

        /// <summary>Copies a folder with its subfolders; existing files are replaced when overwrite is set.</summary>
        internal static void CopyDirectory(string source, string target, bool overwrite)
        {
            Directory.CreateDirectory(target);
            foreach (string file in Directory.GetFiles(source))
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)), overwrite);
            foreach (string dir in Directory.GetDirectories(source))
                CopyDirectory(dir, Path.Combine(target, Path.GetFileName(dir)), overwrite);
        }

        /// <summary>Joins a base address and a file name with one slash between them.</summary>
        internal static string CombineUri(string baseUri, string name)
        {
            return baseUri.TrimEnd('/') + "/" + name.TrimStart('/');
        }
    }
}
