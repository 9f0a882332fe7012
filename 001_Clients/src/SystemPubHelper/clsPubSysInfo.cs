/*
 * Decides whether the process is a web application, judged by whether its configuration file name
 * contains "web.config", and picks the base folder accordingly: the web bin directory or the
 * desktop startup path. Log writing and XML settings reading call GetSysPath to resolve their
 * relative file names.
 */
using System;
using Jalnero.Lib.Utility.FileHelper;
using Microsoft.Win32;
using Jalnero.Lib.Utility.SystemWinHelper;
using Jalnero.Lib.Utility.DataTypeHelper;

namespace Jalnero.Lib.Utility.SystemPubHelper
{
    /// <summary>
    /// 系统信息类
    /// </summary>
    public class clsPubSysInfo
    {
        public static bool mOnlineServerStatus=false;
        

        public static bool IsWebSystem()
        {
            bool bolOut = false; 

            string strApp = "";
            if (AppDomain.CurrentDomain != null)
            {
                if (AppDomain.CurrentDomain.SetupInformation != null)
                {
                    if (AppDomain.CurrentDomain.SetupInformation.ConfigurationFile != null)
                    {
                        strApp = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;

                        // The match is case-insensitive and succeeds anywhere in the full path, so
                        // C:\site\Web.config counts as a web system.
                        if (strApp.ToLower().IndexOf("web.config") > -1)
                            bolOut = true;
                    }
                }
            } 

            return bolOut;
        }


        //Web用BinDirectory, Windows用StartupPath
        public static string GetSysPath()
        {
            string strOut = "";

            if (IsWebSystem())
                strOut = System.Web.HttpRuntime.BinDirectory;
            else
                strOut = System.Windows.Forms.Application.StartupPath;

            return strOut;
        }
         
    }
}
