using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Shared
{
    /// <summary>
    /// The licence record: a small "name=value" file under a [section] line. No licence key or
    /// activation code is ever made here and nothing verifies one, so a record never counts as
    /// licensed: every check reads false/None and registration always refuses.
    /// </summary>
    internal class ConfigLoader
    {
        readonly AccessLevel access;
        readonly string path;
        readonly string appName;
        Dictionary<string, string> values = new Dictionary<string, string>();

        internal string activeCode;

        public ConfigLoader(AccessLevel access, string path, string appName)
        {
            this.access = access;
            this.path = path;
            this.appName = appName;
        }

        public string SectionName { get; set; }

        public string Key
        {
            get { return Get("Key"); }
            set { values["Key"] = value; }
        }

        public string Owner { get { return Get("Owner"); } }

        public short FormatVersion
        {
            get { short v; return short.TryParse(Get("FormatVersion"), out v) ? v : (short)0; }
        }

        public bool IsKeyEncrypted { get { return false; } }

        // No key scheme exists in this build, so no key or code is ever accepted.
        bool Verified { get { return false; } }

        public bool IsDataValid { get { return Verified; } }

        public OptionFlags Flags { get { return Verified ? (OptionFlags)int.Parse(Get("Flags") ?? "0") : OptionFlags.None; } }

        public OptionFlags registState { get { return OptionFlags.None; } }

        public string mmoWay1Title { get { return "Machine code: " + GetMachineCode(); } }

        public bool IsEnabled() { return Verified; }

        public bool IsExpired() { return Verified && Get("Expired") == "1"; }

        public bool isRegisted() { return Verified; }

        public string GetToken() { return Get("Token"); }

        public string GetEncryptedKey() { return Key; }

        public void GenerateKey()
        {
            throw new NotSupportedException("No licence keys are made.");
        }

        /// <summary>Always refuses: nothing is written and the program stays unlicensed.</summary>
        public bool registSoft() { return false; }

        /// <summary>A code naming this machine and user, for the vendor to answer with an
        /// activation code.</summary>
        public string GetMachineCode()
        {
            using (var sha = SHA1.Create())
            {
                byte[] h = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "|" + Environment.UserName + "|" + appName));
                return BitConverter.ToString(h, 0, 10).Replace("-", "");
            }
        }

        /// <summary>Reads the record; false when there is no file (a path naming a folder is no file).</summary>
        public bool Load()
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return false;
            values.Clear();
            foreach (string line in File.ReadAllLines(path))
            {
                int eq = line.IndexOf('=');
                if (line.StartsWith("[")) SectionName = line.Trim('[', ']');
                else if (eq > 0) values[line.Substring(0, eq)] = line.Substring(eq + 1);
            }
            return true;
        }

        /// <summary>Writes a fresh, unlicensed record (owner and format version only).</summary>
        public void Create()
        {
            values.Clear();
            values["Owner"] = Environment.UserName;
            values["FormatVersion"] = "1";
            if (string.IsNullOrEmpty(path) || Directory.Exists(path)) return;
            var sb = new StringBuilder();
            sb.AppendLine("[" + SectionName + "]");
            foreach (var kv in values) sb.AppendLine(kv.Key + "=" + kv.Value);
            File.WriteAllText(path, sb.ToString());
        }

        public void Release() { values.Clear(); }

        public void clear() { Release(); }

        string Get(string name)
        {
            string v;
            return values.TryGetValue(name, out v) ? v : null;
        }
    }
}
