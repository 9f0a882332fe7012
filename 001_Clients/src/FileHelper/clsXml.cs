/*
 * Loads settings and text resources from XML files through DataSet and XmlDocument. GetDataset
 * joins the web bin directory with a file name, loads the file via LoadFromXML (schema first, then
 * data) and filters it with clsDataset.GetDSSelect. GetString builds on GetDataset to pick one
 * field for a language and form. GetClientArgs and GetValueXML read the first row of the first
 * table in a settings file beside the application, and GetNodeStr returns the text of one
 * XPath-selected node.
 */
using System;
using System.IO;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Web;
using System.Xml;
using System.Management;
using Jalnero.Lib.Utility.SystemPubHelper;
using Jalnero.Lib.Utility.DataTypeHelper;

namespace Jalnero.Lib.Utility.FileHelper
{
    /// <summary>
    /// clsXml 的摘要说明。
    /// </summary>
    public class clsXml
    {
        /// <summary>
        /// Holds the server address and port read from ClientSetting.xml.
        /// </summary>
        public struct ClientArgs
        {
            public string SenverIP;
            public int ServerPort; 
        }

        public static ClientArgs GetClientArgs()
        {
            DataSet dsUser = new DataSet();
            ClientArgs cArgs;
            cArgs.SenverIP = "";
            cArgs.ServerPort = 0;

            // When the file is absent the result stays "" and 0.
            if (System.IO .File .Exists(System.Windows .Forms .Application .StartupPath + "\\ClientSetting.xml"))
            {
                dsUser.ReadXml(System.Windows.Forms.Application.StartupPath+ "\\ClientSetting.xml");
                // Columns are taken by position, so the element order in the XML decides which
                // value is the address and which the port. A non-numeric port makes
                // Convert.ToInt32 throw.
                cArgs.SenverIP = dsUser.Tables[0].Rows[0][0].ToString();
                cArgs.ServerPort = Convert.ToInt32(dsUser.Tables[0].Rows[0][1]);
            }
 
            return cArgs;
        }

        /// <summary>
        /// 查找数据集
        /// </summary>
        /// <param name="strpath"></param>
        /// <returns></returns>
        public static DataSet LoadFromXML(string strpath)
        {
            DataSet ds = new DataSet();

            // The schema in the same file is read before the data. BeginLoadData on the first
            // table suspends notifications, index upkeep and constraints during ReadXml, and
            // EndLoadData restores them, where constraint violations surface.
            try
            {
                // 装载Xml模式文件
                ds.ReadXmlSchema(strpath);
                //表装载数据开始
                ds.Tables[0].BeginLoadData();
                //装载Xml记录
                ds.ReadXml(strpath);
                //表装载数据结束
                ds.Tables[0].EndLoadData();
            }
            catch (OleDbException bugerr)
            {
                throw bugerr;
            }
             
            return ds;
        }

        /// <summary>
        /// 得到数据集
        /// </summary>
        /// <param name="strXMLName">表名</param>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public static DataSet GetDataset(string strXMLName, string strWhere)
        {
            // Builds the path from HttpRuntime.BinDirectory plus the name and ".xml". When the
            // file is missing, an empty DataSet with no tables is returned.
            string strPath = HttpRuntime.BinDirectory + strXMLName + ".xml";
            
            DataSet dsXML = new DataSet();
            DataSet dsReturn = new DataSet();

            try
            {
                if (File.Exists(strPath))
                {
                    dsXML = LoadFromXML(strPath);

                    dsReturn = clsDataset.GetDSSelect(dsXML, strWhere);
                }
            }
            catch (Exception bugerr)
            {
                throw bugerr;
            }

            return dsReturn;
        }

        /// <summary>
        /// 按FormID和ID读取字符串
        /// </summary>
        /// <param name="formName">表名</param>
        /// <param name="ID">语言类型：CN,US</param>
        /// <param name="FieldName">字段名:Title,LanguageInfo,Tips,MsgErr,MsgInfo,MsgBoxYesText,"</param>
        /// <returns></returns>
        public static string GetString(string strXMLName, string FormID, string ID, string FieldName)
        {
            DataSet dsResource = new DataSet();
            string strReturn = "";

            try
            {

                // Quotes are doubled in both values. A null ID is treated as "", but a null FormID
                // throws on ToLower; FormID is lowercased before matching.
                dsResource = GetDataset(strXMLName, "LanguageID='" + (ID ?? "").Replace("'", "''") + "' and FormID='" + FormID.ToLower().Replace("'", "''") + "'");

                // The check covers both the no-table result of a missing file and a filter that
                // matches nothing; both return "". FieldName must be an existing column.
                if (dsResource.Tables.Count > 0 && dsResource.Tables[0].Rows.Count > 0)
                {
                    strReturn = dsResource.Tables[0].Rows[0][FieldName].ToString();
                }

            }
            catch (OleDbException bugerr)
            {
                throw bugerr; 
            }
             
            return strReturn;
        }


        /// <summary>
        /// 按XML的字段名称找到对应的节点，返回值
        /// </summary>
        /// <param name="strXMLName">文件名：不含扩展名，如good.xml，则这里输入good</param>
        /// <param name="strNode">节点名</param>
        /// <returns></returns>
        public static string GetNodeStr(string strXMLName, string strNode)
        {
            string strPath;
            strPath = HttpRuntime.BinDirectory + strXMLName + ".xml";

            XmlDocument doc = new XmlDocument();
            // With the resolver set to null, external DTDs and entities are not fetched while
            // loading.
            doc.XmlResolver = null;

            try
            {
                doc.Load(strPath);
            }
            catch (OleDbException bugerr)
            {
                throw bugerr; 
            }

            // strNode is an XPath evaluated from the document node; no match returns "".
            XmlNode node = doc.SelectSingleNode(strNode);

            return node == null ? "" : node.InnerText;
        }

        //从XML中找到Key值--只返回
        public static string GetValueXML(string strFile, string strKey)
        {
            string strOut = "";
            try
            {
                // The folder comes from GetSysPath, so it differs between web and desktop hosts.
                string strPathFiles = Jalnero.Lib.Utility.SystemPubHelper.clsPubSysInfo.GetSysPath();

                if (File.Exists(strPathFiles + "\\" + strFile))
                {
                    DataSet dsXml = new DataSet();
                    dsXml.ReadXml(strPathFiles + "\\" + strFile);

                    if (dsXml != null)
                    {
                        if (dsXml.Tables[0].Rows.Count > 0)
                        {
                            if (dsXml.Tables[0].Columns[strKey] != null)
                                strOut = dsXml.Tables[0].Rows[0][strKey].ToString();
                        }
                    }
                }
            }
            catch
            {
                // Any failure, such as a file without tables or with unreadable XML, gives "", the
                // same result as a missing file or an absent key column.
                return "";
            }


            return strOut;
        }

        public static DataSet TestReadXml(string FilesPath)
        {
            return LoadFromXML(FilesPath);
        }

        public static void TestWriteXml(string FilesPath)
        {
            //创建一个XML文档 

            XmlDocument doc = new XmlDocument();

            // 创建并插入XML声明。 
            XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", "gb2312", null);
            doc.AppendChild(dec);


            //创建根节点 
            XmlElement root = doc.CreateElement("", "VerFiles", "");
            // Builds the fixed document <VerFiles><MyFile Col01="aaaaa" Col02="bbbbb"/></VerFiles>
            // and overwrites FilesPath with it.
            doc.AppendChild(root);

            //创建并插入子元素。 
            XmlNode element1 = doc.SelectSingleNode("VerFiles");
            //创建一个元素
            XmlElement midXML = doc.CreateElement("MyFile");
            midXML.SetAttribute("Col01", "aaaaa");
            midXML.SetAttribute("Col02", "bbbbb");

            //插入
            element1.AppendChild(midXML);

            //保存XML
            doc.Save(FilesPath);
        }
    }


}
