/*
 * Reads and writes INI values through the Windows ANSI profile functions. The overloads that take
 * a file path pass it through as given. The overloads that take a name and folder build
 * folder\name.ini, using the program's startup folder when the folder is blank, and the read
 * creates the file with the default value if it is missing. DfAppProfileRead and DfAppProfileWrite
 * sit on top of these and store keys in the UserProfile section of one of two profile files,
 * chosen by the running executable's path.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;

namespace Jalnero.Lib.Utility.FileHelper
{
    public class clsIni
    {
        /// <summary>
        /// Values longer than the 500-character buffer the callers pass come back cut short, as the
        /// function truncates them to fit.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileStringA")]
        private static extern int GetPrivateProfileString(string lpApplicationName, string lpKeyName,
         string lpDefault, System.Text.StringBuilder lpReturnedString, int nSize, string lpFileName);
        [DllImport("kernel32", EntryPoint = "WritePrivateProfileStringA")]
        private static extern int WritePrivateProfileString(string lpApplicationName,
         string lpKeyName, string lpString, string lpFileName);

        /// <summary>
        /// strFile is passed as given, and a name without a folder is looked up by Windows in the
        /// Windows directory rather than the working folder.
        /// </summary>
        public static string GetINI(string Section, string strKey, string strFile)
        {
            //此方法用来取得INI檔的值;
            System.Text.StringBuilder MyStr = new System.Text.StringBuilder(500);
            GetPrivateProfileString(Section, strKey, "", MyStr, 500, strFile);
            return MyStr.ToString();
        }
        public static string GetINI(string Section, string strKey, string strDefaultValue, string strFile)
        {
            //此方法用来取得INI檔的值;
            System.Text.StringBuilder MyStr = new System.Text.StringBuilder(500);
            GetPrivateProfileString(Section, strKey, strDefaultValue, MyStr, 500, strFile);
            return MyStr.ToString();
        }

        /// <summary>
        /// Returns the Win32 result, which is nonzero on success and zero on failure.
        /// </summary>
        public static long WriteINI(string Section, string strKey, string strValue, string strFile)
        {
            //此方法用来寫入INI檔;
            return WritePrivateProfileString(Section, strKey, strValue, strFile);
        }



        public static string GetINI(string Section, string strKey, string strDefaultValue, string strFileName, string strPath)
        {
            //此方法用来取得INI檔的值;文件名可省略擴展名"ini"

            if (strPath.Trim() == "") strPath = System.Windows.Forms.Application.StartupPath;
            string strFile = strPath + "\\" + strFileName + ".ini";
            // A missing file is first created by writing the default under this key, so later
            // reads and writes find it.
            if (!File.Exists(strFile))
            {
                WriteINI(Section, strKey, strDefaultValue, strFileName, strPath);
            }
            System.Text.StringBuilder MyStr = new System.Text.StringBuilder(500);
            GetPrivateProfileString(Section, strKey, strDefaultValue, MyStr, 500, strFile);
            return MyStr.ToString();
        }
        public static long WriteINI(string Section, string strKey, string strValue, string strFileName, string strPath)
        {
            //此方法用来寫入INI檔;文件名可省略擴展名"ini"

            if (strPath.Trim() == "") strPath = System.Windows.Forms.Application.StartupPath;
            // Creates the folder first, so the write has a folder to put the file in.
            if (!Directory.Exists(strPath))
            {
                Directory.CreateDirectory(strPath);
            }
            string strFile = strPath + "\\" + strFileName + ".ini";
            return WritePrivateProfileString(Section, strKey, strValue, strFile);
        }
        public static string DfAppProfileRead(string strKey, string strDefValue)
        {
            return DfAppProfileRead(strKey, strDefValue, System.Windows.Forms.Application.StartupPath);
        }
        /// <summary>
        /// Uses the client profile only when the executable path contains the client name checked
        /// here, and the default profile otherwise, in both cases under the UserProfile section.
        /// </summary>
        public static string DfAppProfileRead(string strKey, string strDefValue, string strPath)
        {
            string strName = "DfAppProfile";
            if (System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName.IndexOf("DfClient.") > -1) strName = "DfClientProfile";

            return GetINI("UserProfile", strKey, strDefValue, strName, strPath);
        }
        public static void DfAppProfileWrite(string strKey, string strValue)
        {
            DfAppProfileWrite(strKey, strValue, System.Windows.Forms.Application.StartupPath);
        }
        public static void DfAppProfileWrite(string strKey, string strValue, string strPath)
        {
            string strName = "DfAppProfile";
            if (System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName.IndexOf("DfClient.") > -1) strName = "DfClientProfile";

            WriteINI("UserProfile", strKey, strValue, strName, strPath);
        }

    }
}
