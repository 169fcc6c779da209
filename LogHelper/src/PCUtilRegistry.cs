/*
 * Reads, writes, creates and deletes named values under the current user's registry hive, with one
 * overload per value type. Strings are stored as REG_SZ, Int32 as DWORD and Int64 as QWORD, while
 * Boolean and Double are stored as raw binary from BitConverter, which the getters convert back.
 * Getters return true only when the key and value exist and convert, and leave the ref argument
 * untouched otherwise. Set overloads need the subkey to exist already, whereas Create overloads
 * build the key path first. Outcomes are traced under the REGISTRY level.
 */
using System;
using System.Text;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Security.AccessControl;
using System.Security.Cryptography;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;

namespace LogHelper
{
    public static class PCUtilRegistry
    {

        //-------------------------------------------------------------------------------------------------
        // GET REGISTRY
        //-------------------------------------------------------------------------------------------------
        public static Boolean GetRegistryValueCurrentUser(String Subkey, String Name, ref String Value)
        {
            // Any stored kind is turned into text with ToString, so a DWORD 5 reads as "5"; a
            // multi-string value yields the array's type name rather than its items.
            try
            {
                RegistryKey l_SubKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(Subkey);
                // A missing subkey returns false without tracing, unlike the exception path, which
                // is traced.
                if (l_SubKey == null) { return false; }
                
                Object l_Buffer = l_SubKey.GetValue(Name);
                if (l_Buffer == null) { l_SubKey.Close(); return false; }
                
                Value = l_Buffer.ToString();
                l_SubKey.Close();

                LOGGER.Trace(LOG_LEVEL.REGISTRY, "PCUtilRegistry::GetRegistryValueCurrentUser | Subkey: " + Subkey + " Name: " + Name + " Value: " + Value);
                return true;

            }
            catch (Exception Exception)
            {
                LOGGER.Trace(LOG_LEVEL.REGISTRY, "PCUtilRegistry::GetRegistryValueCurrentUser [string] | Subkey: " + Subkey + " Name: " + Name + " | " + Exception.Message.ToString());
                return false;
            }
        }

        public static Boolean GetRegistryValueCurrentUser(String Subkey, String Name, ref Int32 Value)
        {
            // Convert.ToInt32 accepts a DWORD directly and parses a REG_SZ such as "12". A QWORD
            // of 5000000000 exceeds the Int32 range, so it throws OverflowException, lands in the
            // catch and returns false.
            try
            {
                using RegistryKey l_SubKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(Subkey);
                // An empty name returns false instead of reading the key's default value, which
                // GetValue("") would return.
                if (Name == ""){ return false; }
                if (l_SubKey == null) { return false; }
                
                
                Object l_Buffer = l_SubKey.GetValue(Name);
                if (l_Buffer == null) { l_SubKey.Close(); return false; }
                
                Value = Convert.ToInt32(l_Buffer);

                l_SubKey.Close();

                LOGGER.Trace(LOG_LEVEL.REGISTRY, "PCUtilRegistry::GetRegistryValueCurrentUser | Subkey: " + Subkey + " Name: " + Name + " Value: " + Value);
                return true;
            }
            catch (Exception Exception)
            {
                LOGGER.Trace(LOG_LEVEL.REGISTRY, "PCUtilRegistry::GetRegistryValueCurrentUser [int] | Subkey: " + Subkey + " Name: " + Name + " | " + Exception.Message.ToString());
                return false;
            }
        }

        public static Boolean GetRegistryValueCurrentUser(String Subkey, String Name, ref Int64 Value)
        {
            // Convert.ToInt64 reads both DWORD and QWORD values, so a value written by the Int32
            // setter can also be read here.
            try
            {
                using RegistryKey l_SubKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(Subkey);
                if (Name == "") { return false; }
                if (l_SubKey == null) { return false; }

                Object l_Buffer = l_SubKey.GetValue(Name);
                if (l_Buffer == null) { l_SubKey.Close(); return false; }
                
                // A REG_SZ holding digits is parsed; text that is not a number throws
                // FormatException and the method returns false.
                Value = Convert.ToInt64(l_Buffer);

                l_SubKey.Close();

                LOGGER.Trace(LOG_LEVEL.REGISTRY, "PCUtilRegistry::GetRegistryValueCurrentUser | Subkey: " + Subkey + " Name: " + Name + " Value: " + Value);
                return true;
            }
            catch (Exception Exception)
            {
                LOGGER.Trace(LOG_LEVEL.REGISTRY, "PCUtilRegistry::GetRegistryValueCurrentUser [long] | Subkey: " + Subkey + " Name: " + Name + " | " + Exception.Message.ToString());
                return false;
            }
        }

        public static Boolean GetRegistryValueCurrentUser(String Subkey, String Name, ref Boolean Value)
        {
            // Expects the single byte written by the Boolean setter or creator.
            try
            {
                
                if (Name == "") { return false; }

                using RegistryKey l_SubKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(Subkey);
                
                if (l_SubKey == null) { return false; }

                // A value stored under another kind, such as a DWORD, fails this cast; the
                // InvalidCastException is caught and false is returned.
                Byte[] l_Buffer = (Byte[])l_SubKey.GetValue(Name);
                if (l_Buffer == null) { l_SubKey.Close(); return false; }
                // ToBoolean looks only at byte 0: any nonzero byte gives true and zero gives
                // false. An empty binary value throws, so the method returns false.
                Value = BitConverter.ToBoolean(l_Buffer, 0);

                l_SubKey.Close();

                LOGGER.Trace(LOG_LEVEL.REGISTRY, "PCUtilRegistry::GetRegistryValueCurrentUser | Subkey: " + Subkey + " Name: " + Name + " Value: " + Value);
                return true;
            }
            catch (Exception Exception)
            {
                LOGGER.Trace(LOG_LEVEL.REGISTRY, "PCUtilRegistry::GetRegistryValueCurrentUser [bool] | Subkey: " + Subkey + " Name: " + Name + " | " + Exception.Message.ToString());
                return false;
            }
        }

        public static Boolean GetRegistryValueCurrentUser(String Subkey, String Name, ref Double Value)
        {
            try
            {
                
                if (Name == "") { return false; }

                using RegistryKey l_SubKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(Subkey);
                

                if (l_SubKey == null) { return false; }

                // Expects the eight-byte binary layout written by the Double setter or creator;
                // any other kind fails the cast and returns false.
                Byte[] l_Buffer = (Byte[])l_SubKey.GetValue(Name);
                if (l_Buffer == null) { l_SubKey.Close(); return false; }
                Value = BitConverter.ToDouble(l_Buffer, 0);

                l_SubKey.Close();

                LOGGER.Trace(LOG_LEVEL.REGISTRY, "PCUtilRegistry::GetRegistryValueCurrentUser | Subkey: " + Subkey + " Name: " + Name + " Value: " + Value);

                return true;
            }
            catch (Exception Exception)
            {
                LOGGER.Trace(LOG_LEVEL.REGISTRY, "PCUtilRegistry::GetRegistryValueCurrentUser [double] | Subkey: " + Subkey + " Name: " + Name + " | " + Exception.Message.ToString());
                return false;
            }
        }

        //-------------------------------------------------------------------------------------------------
        // SET REGISTRY
        //-------------------------------------------------------------------------------------------------
        public static void SetRegistryValueCurrentUser(String Subkey, String Name, String Value)
        {
            // A null or empty subkey or name makes this a no-op with no trace, as in every Set
            // overload.
            if (String.IsNullOrEmpty(Subkey) || String.IsNullOrEmpty(Name)) { return; }

            try
            {
                // Opens the key for writing without creating it. If the subkey is absent,
                // OpenSubKey returns null and the following SetValue throws, which is traced as an
                // error; the Create overloads make the key instead.
                RegistryKey l_SubKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(Subkey, true);
                
                // With no kind given, a string is stored as REG_SZ and replaces any value of
                // another kind under that name.
                l_SubKey.SetValue(Name, Value);
                l_SubKey.Close();
                LOGGER.Trace(LOG_LEVEL.REGISTRY, "PCUtilRegistry::SetRegistryValueCurrentUser | Subkey: " + Subkey + " Name: " + Name + " Value: " + Value);
            }
            catch (Exception Exception)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR | LOG_LEVEL.REGISTRY, "PCUtilRegistry::SetRegistryValueCurrentUser [string] | Subkey: " + Subkey + " Name: " + Name + " | " + Exception.Message.ToString());
            }
        }

        public static void SetRegistryValueCurrentUser(String Subkey, String Name, Int32 Value)
        {
            if (String.IsNullOrEmpty(Subkey) || String.IsNullOrEmpty(Name)) { return; }

            try
            {
                RegistryKey l_SubKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(Subkey, true);
                
                // Stored as DWORD, the kind the Int32 getter and the log level reader expect.
                l_SubKey.SetValue(Name, Value, RegistryValueKind.DWord);
                l_SubKey.Close();
            }
            catch (Exception Exception)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR | LOG_LEVEL.REGISTRY, "PCUtilRegistry::SetRegistryValueCurrentUser [int] | Subkey: " + Subkey + " Name: " + Name + " | " + Exception.Message.ToString());
            }
        }

        public static void SetRegistryValueCurrentUser(String Subkey, String Name, Int64 Value)
        {
            if (String.IsNullOrEmpty(Subkey) || String.IsNullOrEmpty(Name)) { return; }
            
            try
            {
                RegistryKey l_SubKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(Subkey, true);

                // Stored as QWORD; the Int32 getter reads it back only while the number fits in 32
                // bits.
                l_SubKey.SetValue(Name, Value, RegistryValueKind.QWord);
                l_SubKey.Close();
                LOGGER.Trace(LOG_LEVEL.REGISTRY, "PCUtilRegistry::SetRegistryValueCurrentUser | Subkey: " + Subkey + " Name: " + Name + " Value: " + Value);
            }
            catch (Exception Exception)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR | LOG_LEVEL.REGISTRY, "PCUtilRegistry::SetRegistryValueCurrentUser [long] | Subkey: " + Subkey + " Name: " + Name + " | " + Exception.Message.ToString());
            }
        }

        public static void SetRegistryValueCurrentUser(String Subkey, String Name, Boolean Value)
        {
            if (String.IsNullOrEmpty(Subkey) || String.IsNullOrEmpty(Name)) { return; }
            
            try
            {
                RegistryKey l_SubKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(Subkey, true);

                // GetBytes(Boolean) yields one byte, 1 for true and 0 for false, which is stored
                // as REG_BINARY.
                Byte[] l_Buffer = BitConverter.GetBytes(Value);

                l_SubKey.SetValue(Name, l_Buffer, RegistryValueKind.Binary);
                l_SubKey.Close();
                LOGGER.Trace(LOG_LEVEL.REGISTRY, "PCUtilRegistry::SetRegistryValueCurrentUser | Subkey: " + Subkey + " Name: " + Name + " Value: " + Value);
            }
            catch (Exception Exception)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR | LOG_LEVEL.REGISTRY, "PCUtilRegistry::SetRegistryValueCurrentUser [bool] | Subkey: " + Subkey + " Name: " + Name + " | " + Exception.Message.ToString());
            }
        }

        public static void SetRegistryValueCurrentUser(String Subkey, String Name, Double Value)
        {
            if (String.IsNullOrEmpty(Subkey) || String.IsNullOrEmpty(Name)) { return; }
            try
            {
                RegistryKey l_SubKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(Subkey, true);

                Byte[] l_Buffer = BitConverter.GetBytes(Value);

                l_SubKey.SetValue(Name, l_Buffer, RegistryValueKind.Binary);
                l_SubKey.Close();
                LOGGER.Trace(LOG_LEVEL.REGISTRY, "PCUtilRegistry::SetRegistryValueCurrentUser | Subkey: " + Subkey + " Name: " + Name + " Value: " + Value);
            }
            catch (Exception Exception)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PCUtilRegistry::SetRegistryValueCurrentUser [double] | Subkey: " + Subkey + " Name: " + Name + " | " + Exception.Message.ToString());
            }
        }
        //-------------------------------------------------------------------------------------------------
        // CREATE
        //-------------------------------------------------------------------------------------------------
        public static void CreateRegistryValueCurrentUser(String Subkey, String Name, String Value)
        {
            try
            {
                // CreateSubKey opens the path if it exists or creates every missing level, so
                // unlike Set this works on a fresh profile; an existing value of the same name is
                // overwritten.
                RegistryKey l_SubKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Subkey);

                l_SubKey.SetValue(Name, Value);
                l_SubKey.Close();
                LOGGER.Trace(LOG_LEVEL.REGISTRY, "PCUtilRegistry::CreateRegistryValueCurrentUser | Subkey: " + Subkey + " Name: " + Name + " Value: " + Value);
            }
            catch (Exception Exception)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR | LOG_LEVEL.REGISTRY, "PCUtilRegistry::CreateRegistryValueCurrentUser [string] | Subkey: " + Subkey + " Name: " + Name + " | " + Exception.Message.ToString());
            }
        }

        public static void CreateRegistryValueCurrentUser(String Subkey, String Name, Int32 Value)
        {
            try
            {

                RegistryKey l_SubKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Subkey);
                
                // The logger's default level is written through this overload, giving a DWORD that
                // the Int32 getter reads back.
                l_SubKey.SetValue(Name, Value, RegistryValueKind.DWord);
                l_SubKey.Close();
                LOGGER.Trace(LOG_LEVEL.REGISTRY, "PCUtilRegistry::CreateRegistryValueCurrentUser | Subkey: " + Subkey + " Name: " + Name + " Value: " + Value);
            }
            catch (Exception Exception)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR | LOG_LEVEL.REGISTRY, "PCUtilRegistry::CreateRegistryValueCurrentUser [int] | Subkey: " + Subkey + " Name: " + Name + " | " + Exception.Message.ToString());
            }

        }

        public static void CreateRegistryValueCurrentUser(String Subkey, String Name, Int64 Value)
        {
            try
            {

                RegistryKey l_SubKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Subkey);
                // Always stored as QWORD regardless of magnitude, so even a value of 1 takes eight
                // bytes.
                l_SubKey.SetValue(Name, Value, RegistryValueKind.QWord);
                l_SubKey.Close();
                LOGGER.Trace(LOG_LEVEL.REGISTRY, "PCUtilRegistry::CreateRegistryValueCurrentUser | Subkey: " + Subkey + " Name: " + Name + " Value: " + Value);
            }
            catch (Exception Exception)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR | LOG_LEVEL.REGISTRY, "PCUtilRegistry::CreateRegistryValueCurrentUser [long] | Subkey: " + Subkey + " Name: " + Name + " | " + Exception.Message.ToString());
            }
        }

        public static void CreateRegistryValueCurrentUser(String Subkey, String Name, Boolean Value)
        {
            try
            {
                RegistryKey l_SubKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Subkey);

                // Same one-byte binary layout as the Boolean setter, so either writer pairs with
                // the Boolean getter.
                Byte[] l_Buffer = BitConverter.GetBytes(Value);

                l_SubKey.SetValue(Name, l_Buffer, RegistryValueKind.Binary);
                l_SubKey.Close();
                LOGGER.Trace(LOG_LEVEL.REGISTRY, "PCUtilRegistry::CreateRegistryValueCurrentUser | Subkey: " + Subkey + " Name: " + Name + " Value: " + Value);
            }
            catch (Exception Exception)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR | LOG_LEVEL.REGISTRY, "PCUtilRegistry::CreateRegistryValueCurrentUser [bool] | Subkey: " + Subkey + " Name: " + Name + " | " + Exception.Message.ToString());
            }
        }

        public static void CreateRegistryValueCurrentUser(String Subkey, String Name, Double Value)
        {
            try
            {
                RegistryKey l_SubKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Subkey);

                // Same eight-byte layout as the Double setter, readable by the Double getter.
                Byte[] l_Buffer = BitConverter.GetBytes(Value);

                l_SubKey.SetValue(Name, l_Buffer, RegistryValueKind.Binary);
                l_SubKey.Close();
                LOGGER.Trace(LOG_LEVEL.REGISTRY, "PCUtilRegistry::CreateRegistryValueCurrentUser | Subkey: " + Subkey + " Name: " + Name + " Value: " + Value);
            }
            catch (Exception Exception)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR | LOG_LEVEL.REGISTRY, "PCUtilRegistry::CreateRegistryValueCurrentUser [double] | Subkey: " + Subkey + " Name: " + Name + " | " + Exception.Message.ToString());
            }
        }


        //-------------------------------------------------------------------------------------------------
        // DELETE
        //-------------------------------------------------------------------------------------------------
        public static void DeleteRegistryValueCurrentUser(String Subkey, String Name)
        {
            try
            {

                // Because this uses CreateSubKey, a missing subkey is created empty rather than
                // reported.
                RegistryKey l_SubKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Subkey);

                // The false argument turns a missing value into a no-op instead of an exception,
                // so deleting the same value twice causes no error.
                l_SubKey.DeleteValue(Name, false);
                l_SubKey.Close();
                LOGGER.Trace(LOG_LEVEL.REGISTRY, "PCUtilRegistry::DeleteRegistryValueCurrentUser | Subkey: " + Subkey + "Name: " + Name);
            }
            catch (Exception Exception)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR | LOG_LEVEL.REGISTRY, "PCUtilRegistry::DeleteRegistryValueCurrentUser [string] | Subkey: " + Subkey + "Name: " + Name + " | " + Exception.Message.ToString());
            }
        }

    }


}
