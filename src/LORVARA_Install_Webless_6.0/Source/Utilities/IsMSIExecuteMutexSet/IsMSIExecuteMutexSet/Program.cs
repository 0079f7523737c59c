#region Source Code Header
//*******************************************************************
// Module       : SuiteInstaller
// File Name    : Program.cs
// Description  : Because a user can interactively run an MSI outside of the suite, we 
//                need a way to find the foreign MSI so the suite can wait until it is finished.
//*******************************************************************
#endregion
using System;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace IsMSIExecuteMutexSet
{
    /// <summary>
    /// Detects whether another Windows Installer session is running by trying to open the global
    /// "_MSIExecute" mutex. If the mutex exists, Main shows Form1. Otherwise it writes a string
    /// value under HKLM recording that no foreign MSI is running. The static flags are shared state
    /// that each check method resets at its start and sets before returning. GetRegKey is a second
    /// check that looks for the Installer "InProgress" key, first through the managed registry API
    /// and then through a native call that reads the 64-bit registry view.
    /// </summary>
    static class Program
    {
        public static bool _bFoundRegistry = false;
        /// <summary>
        /// CheckForForeignMSI resets this flag on every call, so it only reflects the most recent
        /// check.
        /// </summary>
        public static bool _bMutexFound = false;
        /// <summary>
        /// These are the predefined root key handle values, passed to RegOpenKeyExW in place of a
        /// managed RegistryKey.
        /// </summary>
        public static UIntPtr HKEY_CURRENT_USER = new UIntPtr(0x80000001u);
        public static UIntPtr HKEY_LOCAL_MACHINE = new UIntPtr(0x80000002u);
        public static int KEY_QUERY_VALUE = 0x1;
        /// <summary>
        /// GetRegKey ORs this with KEY_WOW64_64KEY so that a 32-bit process still opens the 64-bit
        /// view of HKLM.
        /// </summary>
        public static int KEY_READ = 0x20019;
        public static int KEY_SET_VALUE = 0x2;
        public static int KEY_CREATE_SUB_KEY = 0x4;
        public static int KEY_ENUMERATE_SUB_KEYS = 0x8;
        public static int KEY_WOW64_64KEY = 0x0100;
        public static int KEY_WOW64_32KEY = 0x0200;

        /// <summary>
        /// These are Win32 error codes matching RegOpenKeyExW's return value; of them, only Success
        /// is compared in this code.
        /// </summary>
        public const int Success = 0;
        public const int FileNotFound = 2;
        public const int AccessDenied = 5;
        public const int InvalidParameter = 87;
        public const int MoreData = 234;
        public const int NoMoreEntries = 259;
        public const int MarkedForDeletion = 1018;

        /// <summary>
        /// Failures come back as a Win32 error code in the return value rather than as an
        /// exception.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int RegOpenKeyExW(UIntPtr hKey, string subKey, uint options, int sam, out UIntPtr phkResult);
    
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);


            //Returns false if foreign MSI mutex is not set.
            if (CheckForForeignMSI())
            {
                System.Diagnostics.Trace.WriteLine("Main: Found MSI Execution Mutex.");
                // Application.Run blocks until Form1 closes, and Main ends after that.
                Application.Run(new Form1());
            }
            else
            {
                System.Diagnostics.Trace.WriteLine("Main: Could not Find MSI Execution Mutex. Write SuiteChainer registry key so install will continue.");
                // The returned bool is ignored here; CreateSuiteRegKey returns true even when the
                // write fails.
                CreateSuiteRegKey();
            }
        }

        private static bool CheckForForeignMSI()
        {
            _bMutexFound = false;
            
            try
            {
                // OpenExisting throws when no mutex has this name or when access is denied, so
                // both cases fall to the catch and count as "not running". The using only closes
                // the handle; the mutex is never waited on or owned.
                using (Mutex foundMutex = Mutex.OpenExisting("Global\\_MSIExecute"))
                {
                    System.Diagnostics.Trace.WriteLine("CheckForForeignMSI: Found foreign MSI Running.");
                    _bMutexFound = true;
                }
            }
            catch (Exception)
            {
                System.Diagnostics.Trace.WriteLine("CheckForForeignMSI: Could not find foreign MSI running.");
                _bMutexFound = false;
            }

            return _bMutexFound;
        }

        private static bool GetRegKey()
        {
            _bFoundRegistry = false;
            
            try
            {
                System.Diagnostics.Trace.WriteLine("GetRegKey: Checking 32-bit Registry for MSI InProgress key.");
                // The empty name reads the key's default value. If the key is missing, OpenSubKey
                // returns null and GetValue throws, which the catch below treats as not found.
                string strTemp = (string)Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Installer\\InProgress").GetValue("");
                if (!String.IsNullOrEmpty(strTemp))
                {
                    _bFoundRegistry = true;
                }
            }
            catch (Exception err)
            {
                System.Diagnostics.Trace.WriteLine(err.Message);
                _bFoundRegistry = false;
            }
            
            if ( !_bFoundRegistry )
            {
                try
                {
                    int ret;
                    UIntPtr phkResult = new UIntPtr(0x0u);
                    string regpath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\InProgress";

                    System.Diagnostics.Trace.WriteLine("GetRegKey: Checking 64-bit Registry for MSI InProgress key.");
                    // Opening the key successfully is enough to set the flag; its value is not
                    // read on this path.
                    if ((ret = RegOpenKeyExW(HKEY_LOCAL_MACHINE, regpath, 0, (KEY_READ | KEY_WOW64_64KEY), out phkResult)) == Success)
                    {
                        _bFoundRegistry = true;
                    }
                }
                catch (Exception err)
                {
                    System.Diagnostics.Trace.WriteLine(err.Message);
                    _bFoundRegistry = false;
                }
            }

            return _bFoundRegistry;

        }

        private static bool CreateSuiteRegKey()
        {
            try
            {
                System.Diagnostics.Trace.WriteLine("CreateSuiteRegKey: Creating reg key to document that a foreign MSI is not running.");

                // CreateSubKey also opens the key if it already exists. The value is stored as the
                // string "false", not as a number. Writing under HKLM needs administrative rights,
                // and a failure is only traced.
                Registry.LocalMachine.CreateSubKey("Software\\Sage\\SuiteChainer").SetValue("ForeignMSIisRunning", "false");
            }
            catch (Exception err)
            {
                System.Diagnostics.Trace.WriteLine(err.Message);
            }

            return true;
        }
    }
}
