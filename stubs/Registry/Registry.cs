/*
 * Stand-in for the Windows registry (Microsoft.Win32.Registry and RegistryKey, only the members the
 * program calls). Keys and values live in one text file, named by the environment variable
 * REGISTRY_FILE, by default registry.txt beside the program. Every change rewrites the file; a change
 * made to the file by hand (or by another process) is read before the next call. Values set are values
 * got, with the kinds Windows gives them back (String as string, DWord as int, QWord as long, Binary as
 * byte[]). Key and value names compare without regard to case. Views are one: Registry64 and Default
 * see the same keys.
 *
 * One line per key: the full key path, then each value as |Name=Kind:Data, e.g.
 *   HKEY_LOCAL_MACHINE\SOFTWARE\Vendor\App|Version=String:1.0.0.0|Count=DWord:3|Flag=Binary:01
 * DWord and QWord data are decimal, Binary data is hex; in names and data %, |, =, CR and LF are
 * written as %25, %7C, %3D, %0D and %0A.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Microsoft.Win32
{
    public enum RegistryHive
    {
        CurrentUser = unchecked((int)0x80000001),
        LocalMachine = unchecked((int)0x80000002),
        Users = unchecked((int)0x80000003)
    }

    public enum RegistryView
    {
        Default = 0,
        Registry64 = 0x100
    }

    public enum RegistryValueKind
    {
        String = 1,
        Binary = 3,
        DWord = 4,
        QWord = 11
    }

    public static class Registry
    {
        public static readonly RegistryKey CurrentUser = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default);
        public static readonly RegistryKey LocalMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default);
        public static readonly RegistryKey Users = RegistryKey.OpenBaseKey(RegistryHive.Users, RegistryView.Default);
    }

    public sealed class RegistryKey : IDisposable
    {
        private readonly string m_Path;
        private readonly bool m_Writable;

        private RegistryKey(string path, bool writable)
        {
            m_Path = path;
            m_Writable = writable;
        }

        public static RegistryKey OpenBaseKey(RegistryHive hKey, RegistryView view)
        {
            string name = hKey switch
            {
                RegistryHive.CurrentUser => "HKEY_CURRENT_USER",
                RegistryHive.LocalMachine => "HKEY_LOCAL_MACHINE",
                RegistryHive.Users => "HKEY_USERS",
                _ => throw new ArgumentException("Unknown hive.", nameof(hKey))
            };
            return new RegistryKey(name, true);
        }

        public RegistryKey OpenSubKey(string name) => OpenSubKey(name, false);

        /// <summary>The subkey, or null when it does not exist.</summary>
        public RegistryKey OpenSubKey(string name, bool writable)
        {
            string path = Combine(name);
            lock (Store.Gate)
            {
                return Store.Keys().ContainsKey(path) ? new RegistryKey(Store.Keys()[path].Path, writable) : null;
            }
        }

        /// <summary>Opens the subkey for writing, creating it and the keys above it when missing.</summary>
        public RegistryKey CreateSubKey(string subkey)
        {
            string path = Combine(subkey);
            lock (Store.Gate)
            {
                Store.Add(path);
                Store.Save();
                return new RegistryKey(Store.Keys()[path].Path, true);
            }
        }

        public object GetValue(string name)
        {
            lock (Store.Gate)
            {
                return Store.Keys().TryGetValue(m_Path, out Store.Key key) && key.Values.TryGetValue(name ?? "", out var value) ? Copy(value.Data) : null;
            }
        }

        /// <summary>Stores an int as DWord, a byte[] as Binary and anything else as its string.</summary>
        public void SetValue(string name, object value)
        {
            SetValue(name, value, value is int ? RegistryValueKind.DWord : value is byte[] ? RegistryValueKind.Binary : RegistryValueKind.String);
        }

        public void SetValue(string name, object value, RegistryValueKind valueKind)
        {
            ArgumentNullException.ThrowIfNull(value);
            CheckWritable();
            object data;
            try
            {
                data = valueKind switch
                {
                    RegistryValueKind.DWord => Convert.ToInt32(value, CultureInfo.InvariantCulture),
                    RegistryValueKind.QWord => Convert.ToInt64(value, CultureInfo.InvariantCulture),
                    RegistryValueKind.Binary => Copy((byte[])value),
                    _ => value.ToString()
                };
            }
            catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException)
            {
                throw new ArgumentException("The type of the value object did not match the specified RegistryValueKind or the object could not be properly converted.", e);
            }
            lock (Store.Gate)
            {
                Store.Add(m_Path).Values[name ?? ""] = (valueKind, data);
                Store.Save();
            }
        }

        public void DeleteValue(string name, bool throwOnMissingValue)
        {
            CheckWritable();
            lock (Store.Gate)
            {
                if (Store.Keys().TryGetValue(m_Path, out Store.Key key) && key.Values.Remove(name ?? ""))
                    Store.Save();
                else if (throwOnMissingValue)
                    throw new ArgumentException("No value exists with that name.");
            }
        }

        /// <summary>The names of the direct subkeys, in alphabetical order as Windows gives them.</summary>
        public string[] GetSubKeyNames()
        {
            lock (Store.Gate)
            {
                return Store.Keys().Values.Select(k => k.Path)
                    .Where(p => p.StartsWith(m_Path + "\\", StringComparison.OrdinalIgnoreCase) && p.IndexOf('\\', m_Path.Length + 1) < 0)
                    .Select(p => p.Substring(m_Path.Length + 1))
                    .OrderBy(n => n, StringComparer.OrdinalIgnoreCase).ToArray();
            }
        }

        public string[] GetValueNames()
        {
            lock (Store.Gate)
            {
                return Store.Keys().TryGetValue(m_Path, out Store.Key key) ? key.Values.Keys.ToArray() : Array.Empty<string>();
            }
        }

        /// <summary>There is no handle to release: every change is already in the file.</summary>
        public void Close() { }

        public void Dispose() => Close();

        private void CheckWritable()
        {
            if (!m_Writable)
                throw new UnauthorizedAccessException("Cannot write to the registry key.");
        }

        private string Combine(string name)
        {
            ArgumentNullException.ThrowIfNull(name);
            return string.Join("\\", new[] { m_Path }.Concat(name.Split('\\', StringSplitOptions.RemoveEmptyEntries)));
        }

        private static object Copy(object data) => data is byte[] bytes ? bytes.Clone() : data;

        /// <summary>The keys of all hives, as the file holds them.</summary>
        private static class Store
        {
            public sealed class Key
            {
                public string Path;
                public readonly Dictionary<string, (RegistryValueKind Kind, object Data)> Values = new(StringComparer.OrdinalIgnoreCase);
            }

            public static readonly object Gate = new object();
            private static readonly string FilePath = Environment.GetEnvironmentVariable("REGISTRY_FILE") is string f && f != "" ? f : System.IO.Path.Combine(AppContext.BaseDirectory, "registry.txt");
            private static Dictionary<string, Key> s_Keys = new(StringComparer.OrdinalIgnoreCase);
            private static (DateTime, long) s_Stamp;

            /// <summary>The keys, read again when the file changed since it was last read or written.</summary>
            public static Dictionary<string, Key> Keys()
            {
                var file = new FileInfo(FilePath);
                var stamp = file.Exists ? (file.LastWriteTimeUtc, file.Length) : default;
                if (stamp == s_Stamp)
                    return s_Keys;
                s_Keys = new(StringComparer.OrdinalIgnoreCase);
                s_Stamp = stamp;
                if (file.Exists)
                {
                    foreach (string line in File.ReadAllLines(FilePath).Where(l => l.Trim() != ""))
                    {
                        string[] fields = line.Split('|');
                        Key key = Add(Unescape(fields[0].Trim()));
                        foreach (string field in fields.Skip(1))
                        {
                            int eq = field.IndexOf('=');
                            int colon = field.IndexOf(':', eq + 1);
                            var kind = Enum.Parse<RegistryValueKind>(field.Substring(eq + 1, colon - eq - 1).Trim(), true);
                            string data = field.Substring(colon + 1);
                            key.Values[Unescape(field.Substring(0, eq).Trim())] = (kind, kind switch
                            {
                                RegistryValueKind.DWord => int.Parse(data, CultureInfo.InvariantCulture),
                                RegistryValueKind.QWord => long.Parse(data, CultureInfo.InvariantCulture),
                                RegistryValueKind.Binary => Convert.FromHexString(data.Trim()),
                                _ => Unescape(data)
                            });
                        }
                    }
                }
                return s_Keys;
            }

            /// <summary>The key of that path, created with the keys above it when missing.</summary>
            public static Key Add(string path)
            {
                var keys = Keys();
                if (!keys.TryGetValue(path, out Key key))
                {
                    int cut = path.LastIndexOf('\\');
                    if (cut > 0)
                        path = Add(path.Substring(0, cut)).Path + path.Substring(cut);
                    keys[path] = key = new Key { Path = path };
                }
                return key;
            }

            public static void Save()
            {
                var text = new StringBuilder();
                // A key without values is written only when no key below it implies it.
                foreach (Key key in s_Keys.Values.OrderBy(k => k.Path, StringComparer.OrdinalIgnoreCase)
                    .Where(k => k.Values.Count > 0 || !s_Keys.Keys.Any(p => p.StartsWith(k.Path + "\\", StringComparison.OrdinalIgnoreCase))))
                {
                    text.Append(Escape(key.Path));
                    foreach (var (name, (kind, data)) in key.Values)
                        text.Append('|').Append(Escape(name)).Append('=').Append(kind).Append(':').Append(kind switch
                        {
                            RegistryValueKind.Binary => Convert.ToHexString((byte[])data),
                            RegistryValueKind.String => Escape((string)data),
                            _ => Convert.ToString(data, CultureInfo.InvariantCulture)
                        });
                    text.Append('\n');
                }
                // Written whole and then moved over the file, so a reader never sees half of it.
                string temp = FilePath + ".tmp";
                File.WriteAllText(temp, text.ToString());
                File.Move(temp, FilePath, true);
                var file = new FileInfo(FilePath);
                s_Stamp = (file.LastWriteTimeUtc, file.Length);
            }

            private static string Escape(string s) => s.Replace("%", "%25").Replace("|", "%7C").Replace("=", "%3D").Replace("\r", "%0D").Replace("\n", "%0A");

            private static string Unescape(string s) => s.Replace("%0A", "\n").Replace("%0D", "\r").Replace("%3D", "=").Replace("%7C", "|").Replace("%25", "%");
        }
    }
}
