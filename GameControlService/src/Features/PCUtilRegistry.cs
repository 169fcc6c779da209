/*
 * Reads, writes, creates and deletes registry values, either under the current user's hive or
 * under the logged-in user's game-client Apps key in HKEY_USERS, which is reached through that
 * user's SID. Each value type has its own overload: strings go in as REG_SZ, ints as DWORD, longs
 * as QWORD, and bools and doubles as raw BitConverter bytes in REG_BINARY, so a reader must use
 * the matching overload. Getters return false and leave the ref value untouched on a miss or an
 * error, while setters and creators swallow every exception. Set methods write only into keys that
 * already exist, while Create methods make the key path first.
 */
using Microsoft.Win32;
using System;
using System.Text;

namespace GameControlService.Features
{
    using System.Management;
    using System.Security.Principal;

    public static partial class PCUtilRegistry
    {
        /// <summary>
        /// Opens the key read-only and turns whatever value is stored into text, e.g. a DWORD 5
        /// becomes "5". A REG_BINARY value gives the array's type name rather than its bytes.
        /// </summary>
        public static bool GetRegistryValueCurrentUser(string Subkey, string Name, ref string Value)
        {
            try
            {
                if (string.IsNullOrEmpty(Subkey) || string.IsNullOrEmpty(Name))
                {
                    return false;
                }

                var regKey = Registry.CurrentUser.OpenSubKey(Subkey);

                if (regKey == null)
                {
                    return false;
                }

                var objValue = regKey.GetValue(Name);

                if (objValue == null)
                {
                    regKey.Close();
                    return false;
                }

                Value = objValue.ToString();

                regKey.Close();
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Convert.ToInt32 takes a DWORD as it is and parses a REG_SZ such as "42". A QWORD above
        /// int.MaxValue, non-numeric text or a binary value throws, and the method returns false.
        /// </summary>
        public static bool GetRegistryValueCurrentUser(string Subkey, string Name, ref int Value)
        {
            try
            {
                if (string.IsNullOrEmpty(Subkey) || string.IsNullOrEmpty(Name))
                {
                    return false;
                }

                using var regKey = Registry.CurrentUser.OpenSubKey(Subkey);

                if (Name == "")
                {
                    return false;
                }

                if (regKey == null)
                {
                    return false;
                }

                var objValue = regKey.GetValue(Name);

                if (objValue == null)
                {
                    regKey.Close();
                    return false;
                }

                Value = Convert.ToInt32(objValue);

                regKey.Close();
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Follows the same path as the int overload but widens the result to Int64, so both DWORD
        /// and QWORD values read back.
        /// </summary>
        public static bool GetRegistryValueCurrentUser(string Subkey, string Name, ref long Value)
        {
            try
            {
                if (string.IsNullOrEmpty(Subkey) || string.IsNullOrEmpty(Name))
                {
                    return false;
                }

                using var regKey = Registry.CurrentUser.OpenSubKey(Subkey);

                if (Name == "")
                {
                    return false;
                }

                if (regKey == null)
                {
                    return false;
                }

                var objValue = regKey.GetValue(Name);

                if (objValue == null)
                {
                    regKey.Close();
                    return false;
                }

                Value = Convert.ToInt64(objValue);

                regKey.Close();
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Expects REG_BINARY as written by the bool setters. BitConverter.ToBoolean looks only at
        /// the first byte, so {1} gives true and {0} gives false. A value of another kind fails the
        /// byte[] cast, and an empty array throws; both return false.
        /// </summary>
        public static bool GetRegistryValueCurrentUser(string Subkey, string Name, ref bool Value)
        {
            try
            {
                if (string.IsNullOrEmpty(Subkey) || string.IsNullOrEmpty(Name))
                {
                    return false;
                }

                if (Name == "")
                {
                    return false;
                }

                using var regKey = Registry.CurrentUser.OpenSubKey(Subkey);

                if (regKey == null)
                {
                    return false;
                }

                var objValue = (byte[])regKey.GetValue(Name);

                if (objValue == null)
                {
                    regKey.Close();
                    return false;
                }

                Value = BitConverter.ToBoolean(objValue, 0);

                regKey.Close();
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Decodes eight REG_BINARY bytes in the machine's byte order, as the double setters write
        /// them. Fewer than eight bytes throws and yields false.
        /// </summary>
        public static bool GetRegistryValueCurrentUser(string Subkey, string Name, ref double Value)
        {
            try
            {
                if (string.IsNullOrEmpty(Subkey) || string.IsNullOrEmpty(Name))
                {
                    return false;
                }

                if (Name == "")
                {
                    return false;
                }

                using var regKey = Registry.CurrentUser.OpenSubKey(Subkey);

                if (regKey == null)
                {
                    return false;
                }

                var objValue = (byte[])regKey.GetValue(Name);

                if (objValue == null)
                {
                    regKey.Close();
                    return false;
                }

                Value = BitConverter.ToDouble(objValue, 0);

                regKey.Close();
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the text as REG_SZ into an existing key opened for writing. When the key does not
        /// exist, nothing is written and no error reaches the caller.
        /// </summary>
        public static void SetRegistryValueCurrentUser(string Subkey, string Name, string Value)
        {
            if (string.IsNullOrEmpty(Subkey) || string.IsNullOrEmpty(Name))
            {
                return;
            }

            try
            {
                var regKey = Registry.CurrentUser.OpenSubKey(Subkey, true);

                regKey.SetValue(Name, Value);

                regKey.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Stores the value as a DWORD. Negative values keep their two's-complement bits, so -1
        /// reads back as -1 through the int getter.
        /// </summary>
        public static void SetRegistryValueCurrentUser(string Subkey, string Name, int Value)
        {
            if (string.IsNullOrEmpty(Subkey) || string.IsNullOrEmpty(Name))
            {
                return;
            }

            try
            {
                var regKey = Registry.CurrentUser.OpenSubKey(Subkey, true);

                if (regKey == null)
                {
                    return;
                }

                regKey.SetValue(Name, Value, RegistryValueKind.DWord);

                regKey.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Stores the value as a 64-bit QWORD, which the long getter reads back.
        /// </summary>
        public static void SetRegistryValueCurrentUser(string Subkey, string Name, long Value)
        {
            if (string.IsNullOrEmpty(Subkey) || string.IsNullOrEmpty(Name))
            {
                return;
            }

            try
            {
                var regKey = Registry.CurrentUser.OpenSubKey(Subkey, true);

                if (regKey == null)
                {
                    return;
                }

                regKey.SetValue(Name, Value, RegistryValueKind.QWord);

                regKey.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Stores the bool as a single byte in REG_BINARY, 1 for true and 0 for false, so the bool
        /// getters can decode it.
        /// </summary>
        public static void SetRegistryValueCurrentUser(string Subkey, string Name, bool Value)
        {
            if (string.IsNullOrEmpty(Subkey) || string.IsNullOrEmpty(Name))
            {
                return;
            }

            try
            {
                var regKey = Registry.CurrentUser.OpenSubKey(Subkey, true);

                if (regKey == null)
                {
                    return;
                }

                regKey.SetValue(Name, BitConverter.GetBytes(Value), RegistryValueKind.Binary);

                regKey.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Stores the double's eight bytes from BitConverter.GetBytes, e.g. 1.0 becomes 00 00 00 00
        /// 00 00 F0 3F on a little-endian machine.
        /// </summary>
        public static void SetRegistryValueCurrentUser(string Subkey, string Name, double Value)
        {
            if (string.IsNullOrEmpty(Subkey) || string.IsNullOrEmpty(Name))
            {
                return;
            }

            try
            {
                var regKey = Registry.CurrentUser.OpenSubKey(Subkey, true);

                regKey.SetValue(Name, BitConverter.GetBytes(Value), RegistryValueKind.Binary);

                regKey.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// CreateSubKey opens the key if it is present and otherwise creates the whole path, so a
        /// missing key path does not stop the write.
        /// </summary>
        public static void CreateRegistryValueCurrentUser(string Subkey, string Name, string Value)
        {
            try
            {
                if (string.IsNullOrEmpty(Subkey) || string.IsNullOrEmpty(Name))
                {
                    return;
                }

                var regKey = Registry.CurrentUser.CreateSubKey(Subkey);

                regKey.SetValue(Name, Value);

                regKey.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// No guard rejects an empty Name here as in the string overload, so an empty Name writes
        /// the key's default (unnamed) value.
        /// </summary>
        public static void CreateRegistryValueCurrentUser(string Subkey, string Name, int Value)
        {
            try
            {
                var regKey = Registry.CurrentUser.CreateSubKey(Subkey);

                regKey.SetValue(Name, Value, RegistryValueKind.DWord);

                regKey.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Works like the int overload but stores a QWORD; an empty Name likewise writes the
        /// default value.
        /// </summary>
        public static void CreateRegistryValueCurrentUser(string Subkey, string Name, long Value)
        {
            try
            {
                var regKey = Registry.CurrentUser.CreateSubKey(Subkey);

                regKey.SetValue(Name, Value, RegistryValueKind.QWord);

                regKey.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Creates the key path if needed and stores the bool as a one-byte REG_BINARY.
        /// </summary>
        public static void CreateRegistryValueCurrentUser(string Subkey, string Name, bool Value)
        {
            try
            {
                if (string.IsNullOrEmpty(Subkey) || string.IsNullOrEmpty(Name))
                {
                    return;
                }

                var regKey = Registry.CurrentUser.CreateSubKey(Subkey);

                regKey.SetValue(Name, BitConverter.GetBytes(Value), RegistryValueKind.Binary);

                regKey.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Creates the key path if needed and stores the double's eight bytes as REG_BINARY.
        /// </summary>
        public static void CreateRegistryValueCurrentUser(string Subkey, string Name, double Value)
        {
            try
            {
                if (string.IsNullOrEmpty(Subkey) || string.IsNullOrEmpty(Name))
                {
                    return;
                }

                var regKey = Registry.CurrentUser.CreateSubKey(Subkey);

                regKey.SetValue(Name, BitConverter.GetBytes(Value), RegistryValueKind.Binary);

                regKey.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Opens the key through CreateSubKey, so deleting from a missing key creates that key
        /// empty. The false flag turns a missing value into a no-op instead of an error.
        /// </summary>
        public static void DeleteRegistryValueCurrentUser(string Subkey, string Name)
        {
            try
            {
                if (string.IsNullOrEmpty(Subkey) || string.IsNullOrEmpty(Name))
                {
                    return;
                }

                var regKey = Registry.CurrentUser.CreateSubKey(Subkey);

                regKey.DeleteValue(Name, false);

                regKey.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Prefixes Subkey with the SID-based path from GetLoggedInUserSID so the value lands in
        /// that user's hive under HKEY_USERS. The value is written only when the key does not exist
        /// yet, and an existing key is left untouched even if it lacks Name.
        /// </summary>
        public static void CreateLocalSystemKey(string Subkey, string Name, bool Value)
        {
            try
            {
                Subkey = GetLoggedInUserSID() + "\\" + Subkey;

                if (string.IsNullOrEmpty(Subkey) || string.IsNullOrEmpty(Name))
                {
                    return;
                }

                // This read-only handle only checks whether the key exists; the write goes through
                // a separate handle from CreateSubKey.
                using (var regKey = Registry.Users.OpenSubKey(Subkey))
                {
                    if (regKey == null)
                    {
                        var create = Registry.Users.CreateSubKey(Subkey);

                        create.SetValue(Name, BitConverter.GetBytes(Value), RegistryValueKind.Binary);

                        create.Close();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads a one-byte bool from the logged-in user's key under HKEY_USERS. A missing key, or
        /// any error inside the inner try, still returns true with Value unchanged. Only a missing
        /// value, or a failure while building the path, returns false.
        /// </summary>
        public static bool GetLocalSystemKey(string Subkey, string Name, ref bool Value)
        {
            try
            {
                Subkey = GetLoggedInUserSID() + "\\" + Subkey;

                if (string.IsNullOrEmpty(Subkey) || string.IsNullOrEmpty(Name))
                {
                    return false;
                }

                if (Name == "")
                {
                    return false;
                }

                try
                {
                    using (var regKey = Registry.Users.OpenSubKey(Subkey))
                    {
                        if (regKey != null)
                        {
                            var objValue = (byte[])regKey.GetValue(Name);

                            if (objValue == null)
                            {
                                regKey.Close();
                                return false;
                            }

                            Value = BitConverter.ToBoolean(objValue, 0);

                            regKey.Close();
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the bool into an existing key under the logged-in user's hive. Unlike
        /// CreateLocalSystemKey, it never creates the key but does overwrite an existing value.
        /// </summary>
        public static void SetLocalRegistryValue(string Subkey, string Name, bool Value)
        {
            if (string.IsNullOrEmpty(Subkey) || string.IsNullOrEmpty(Name))
            {
                return;
            }

            try
            {
                Subkey = GetLoggedInUserSID() + "\\" + Subkey;

                var regKey = Registry.Users.OpenSubKey(Subkey, true);

                if (regKey == null)
                {
                    return;
                }

                regKey.SetValue(Name, BitConverter.GetBytes(Value), RegistryValueKind.Binary);

                regKey.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Translates an account name into its SID string, such as one starting with S-1-5-21 for a
        /// local or domain user. An unknown account or a failed lookup gives null.
        /// </summary>
        static string GetUserSid(string username)
        {
            try
            {
                NTAccount account = new NTAccount(username);
                SecurityIdentifier sid = (SecurityIdentifier)account.Translate(typeof(SecurityIdentifier));
                return sid.Value;
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Returns the SID followed by the game-client Apps path rather than a bare SID, and the
        /// LocalSystem methods then append their own Subkey; e.g. a Subkey X yields SID\...\Apps\X
        /// under HKEY_USERS.
        /// </summary>
        public static string GetLoggedInUserSID()
        {
            return GetUserSid(GetLoggedInUsername()) + @"\Software\Valve\Steam\Apps";
        }
    }
}
