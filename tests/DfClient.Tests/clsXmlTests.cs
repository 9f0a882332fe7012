/*
 * Tests the settings and resource readers. Settings and client files are written into
 * Application.StartupPath and deleted in a finally block, so a failing assertion still leaves the
 * program folder clean. A missing key, node or file is expected to give the caller's default or an
 * empty value rather than an exception. The web-resource test runs its reads inside a separate
 * AppDomain made to look like a web site, and the config test relies on the test host's own
 * configuration file.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Jalnero.Lib.Utility.DataTypeHelper;
using Jalnero.Lib.Utility.FileHelper;
using Xunit;

namespace DfClient.Tests
{
    // The settings files are read from the program's folder (Application.StartupPath).
    public class clsXmlTests
    {
        /// <summary>
        /// Overwrites any existing file of that name; callers delete it when done.
        /// </summary>
        private static string WriteSetting(string strName, string strXml)
        {
            string strFile = Path.Combine(Application.StartupPath, strName);
            File.WriteAllText(strFile, strXml);
            return strFile;
        }

        [Fact]
        public void GetKeyValue_ReadsTheSettingsFileOfMono_MissingKeyOrFileGivesTheDefault()
        {
            // The padded StartApp value and the empty ServerIP check trimming and the
            // empty-means-default rule.
            string strFile = WriteSetting("DfAppSetting.xml", "<DfAppSetting><Setting><StartApp> DfApp.exe </StartApp><ServerIP></ServerIP></Setting></DfAppSetting>");
            try
            {
                Assert.Equal("DfApp.exe", clsConfig.GetKeyValue("StartApp"));
                Assert.Equal("127.0.0.1", clsConfig.GetKeyValue("ServerIP", "127.0.0.1"));
                Assert.Equal("8731", clsConfig.GetKeyValue("UpdatePort", "8731"));
                Assert.Equal("", clsXml.GetValueXML("NoSuchSetting.xml", "StartApp"));
            }
            finally
            {
                File.Delete(strFile);
            }
        }

        [Fact]
        public void GetClientArgs_ReadsServerAndPort_OrGivesEmptyArgsWithoutTheFile()
        {
            // Runs before ClientSetting.xml is written, so it assumes no such file is already in
            // the program folder.
            Assert.Equal(0, clsXml.GetClientArgs().ServerPort);
            string strFile = WriteSetting("ClientSetting.xml", "<ClientSetting><Server><IP>127.0.0.1</IP><Port>8731</Port></Server></ClientSetting>");
            try
            {
                clsXml.ClientArgs cArgs = clsXml.GetClientArgs();
                Assert.Equal("127.0.0.1", cArgs.SenverIP);
                Assert.Equal(8731, cArgs.ServerPort);
            }
            finally
            {
                File.Delete(strFile);
            }
        }

        [Fact]
        public void LoadFromXML_WithGetDSSelect_KeepsTheRowsThatMatch()
        {
            string strFile = Path.Combine(Path.GetTempPath(), "dfxml_" + Guid.NewGuid().ToString("N") + ".xml");
            DataSet ds = new DataSet("Resource");
            DataTable dt = ds.Tables.Add("Lang");
            dt.Columns.Add("LanguageID");
            dt.Columns.Add("Title");
            dt.Rows.Add("CN", "更新");
            dt.Rows.Add("US", "Update");
            // Writing the schema keeps the column layout when the file is read back.
            ds.WriteXml(strFile, XmlWriteMode.WriteSchema);

            // The filter keeps only the US row: one row whose Title is "Update".
            DataSet dsSelect = clsDataset.GetDSSelect(clsXml.LoadFromXML(strFile), "LanguageID='US'");

            Assert.Single(dsSelect.Tables[0].Rows);
            Assert.Equal("Update", dsSelect.Tables[0].Rows[0]["Title"]);
            // Overwrites the same file with its own content, which the read below must find again.
            clsXml.TestWriteXml(strFile);
            Assert.Equal("bbbbb", clsXml.TestReadXml(strFile).Tables["MyFile"].Rows[0]["Col02"]);
            File.Delete(strFile);
        }

        [Fact]
        public void WebResources_AMissingFileOrNodeGivesEmptyText()
        {
            // a domain laid out as a web site's: HttpRuntime.BinDirectory is <site>/bin/
            string strSite = Path.Combine(Path.GetTempPath(), "dfweb_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(strSite, "bin"));
            File.WriteAllText(Path.Combine(strSite, "bin", "Res.xml"), "<Resource><Title>更新</Title></Resource>");
            AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
            setup.PrivateBinPath = "bin";
            AppDomain domain = AppDomain.CreateDomain("DfWeb", null, setup);
            // HttpRuntime takes the application path from this domain data, which makes the
            // temporary folder act as the site root.
            domain.SetData(".appPath", strSite + Path.DirectorySeparatorChar);
            try
            {
                // The callback captures no locals, so it can run in the other domain; its result
                // comes back as a string through domain data.
                domain.DoCallBack(() => AppDomain.CurrentDomain.SetData("strText", clsXml.GetNodeStr("Res", "Resource/Title") + "|" + clsXml.GetNodeStr("Res", "Resource/Tips") + "|" + clsXml.GetString("NoSuchRes", "frmUpdate", "CN", "Title")));
                Assert.Equal("更新||", domain.GetData("strText"));
            }
            finally
            {
                AppDomain.Unload(domain);
                Directory.Delete(strSite, true);
            }
        }

        [Fact]
        public void GetConfigKey_ReadsTheAppsConfig_MissingKeyGivesEmpty()
        {
            // Depends on the test host's config file defining ConnID as DfDb.
            Assert.Equal("DfDb", clsConfig.GetConfigKey("ConnID"));
            Assert.Equal("", clsConfig.GetConfigKey("NoSuchKey"));
        }
    }
}
