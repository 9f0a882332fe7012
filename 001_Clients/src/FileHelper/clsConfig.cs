/*
 * Reads settings from three places: a per-application XML settings file, the appSettings of the
 * standard configuration, and the keys of a named section of the web configuration at the
 * application root. Values are trimmed, and blank values become a default or "".
 */
using System;
using System.Configuration;
using System.Web.Configuration;

namespace Jalnero.Lib.Utility.FileHelper
{
    public class clsConfig
    {
        public static string GetKeyValue(string Key)
        {
            return clsConfig.GetKeyValue(Key, "");
        }
        /// <summary>
        /// Switches to the client settings file when the running executable's path contains either
        /// client name, so client executables read a different file.
        /// </summary>
        public static string GetKeyValue(string Key, string defValue)
        {
            string retStr = "";
            try
            {
                string FName = "DfAppSetting.xml";
                if (System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName.IndexOf("DfClient.") > -1) FName = "DfClientSetting.xml";
                if (System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName.IndexOf("DortarenAppClient.") > -1) FName = "DfClientSetting.xml";
                retStr = Jalnero.Lib.Utility.FileHelper.clsXml.GetValueXML(FName, Key);
                if (retStr == null || string.Empty == retStr || retStr.Trim() == "")
                {
                    return defValue;
                }
                retStr = retStr.Trim();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retStr.Trim();
        }
        public static string GetConfigKey(string strSectionName)
        {
            string retStr = "";
            try
            {
                if (!string.IsNullOrEmpty(System.Configuration.ConfigurationManager.AppSettings[strSectionName]))
                    retStr = System.Configuration.ConfigurationManager.AppSettings[strSectionName];
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retStr.Trim();
        }
        /// <summary>
        /// Opens the web configuration at "~" and casts the named section to AppSettingsSection. A
        /// missing section, or one of another type, throws.
        /// </summary>
        public static string[] GetConfigKeys(string strSectionName)
        {
            Configuration config = WebConfigurationManager.OpenWebConfiguration("~");
            AppSettingsSection app = (AppSettingsSection)config.GetSection(strSectionName);
            string[] strArray = app.Settings.AllKeys;

            return strArray;
        }
    }
}
