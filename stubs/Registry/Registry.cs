// Stand-in for the Windows registry as Microsoft.Win32.Registry reaches it. The keys of this
// machine are the lines "[HKEY_LOCAL_MACHINE\path]" of a small state file whose path is the
// setting REGISTRY_STATE (default: registry.state in the temp folder); each value is a line
// "Name Kind Data" below its key. A key that has no line does not exist.
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Win32
{
    public enum RegistryValueKind
    {
        Unknown = 0, String = 1, ExpandString = 2, Binary = 3, DWord = 4, MultiString = 7, QWord = 11, None = -1
    }

    public static class Registry
    {
        public static readonly RegistryKey LocalMachine = new RegistryKey("HKEY_LOCAL_MACHINE", false);
    }

    public class RegistryKey
    {
        private readonly string name;
        private readonly bool writable;

        internal RegistryKey(string name, bool writable)
        {
            this.name = name;
            this.writable = writable;
        }

        private static string StateFile =>
            Environment.GetEnvironmentVariable("REGISTRY_STATE") ?? Path.Combine(Path.GetTempPath(), "registry.state");

        private static List<string> Lines() => File.Exists(StateFile) ? new List<string>(File.ReadAllLines(StateFile)) : new List<string>();

        private static int Find(List<string> lines, string key) =>
            lines.FindIndex(l => string.Equals(l, "[" + key + "]", StringComparison.OrdinalIgnoreCase));

        /// <summary>The subkey, or null when the state file holds no such key.</summary>
        public RegistryKey OpenSubKey(string name, bool writable)
        {
            string key = this.name + "\\" + name.Trim('\\');
            return Find(Lines(), key) < 0 ? null : new RegistryKey(key, writable);
        }

        /// <summary>Adds the value under this key, or replaces the one of the same name.</summary>
        public void SetValue(string name, object value, RegistryValueKind valueKind)
        {
            if (!writable)
                throw new UnauthorizedAccessException("Cannot write to the registry key.");
            string data = valueKind == RegistryValueKind.DWord ? Convert.ToInt32(value).ToString() : value.ToString();
            var lines = Lines();
            int key = Find(lines, this.name);
            if (key < 0)
                throw new IOException("Illegal operation attempted on a registry key that has been marked for deletion.");
            int at = key + 1;
            while (at < lines.Count && !lines[at].StartsWith("["))
            {
                if (string.Equals(lines[at].Split(' ')[0], name, StringComparison.OrdinalIgnoreCase))
                {
                    lines.RemoveAt(at);
                    break;
                }
                at++;
            }
            lines.Insert(at, $"{name} {valueKind} {data}");
            File.WriteAllLines(StateFile, lines);
        }

        public void Close()
        {
        }
    }
}
