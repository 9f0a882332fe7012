/*
 * Holds the static state shared by the HTTP and TCP update paths: version strings, the XML, server
 * and client file tables, progress and label values, and the completion flag mIsUpdateEnd. It also
 * provides the file helpers both paths use: deleting listed tmp_ files, deleting local files the
 * server no longer lists, turning tmp_ files into their real names after a TCP run, and deleting
 * single files. Deletions go through FileDelete. FileDelete and the loops consult IsDoUpdate,
 * which skips any path containing an entry of clsUpdPublicShare.mArrUpdateExCopy.
 * CallClientFileUpd resets mIsUpdateEnd and shows frmUpdate modally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Jalnero.Lib.SvrUpdClient;
using Jalnero.Lib.Utility;
using System.Diagnostics;
using Jalnero.Lib.SvrUpdShare;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using Jalnero.Lib.Utility.DataTypeHelper;
using Jalnero.Lib.Utility.FileHelper;
using System.Windows.Forms;

namespace Jalnero.Lib.BaseShareSec.ModuleBase.FileUpdateModule
{
    public class clsUpdClientPublic
    {
        public static string mVersionServer = "";//服务器端版本号
        public static string mVersionClient = "";//客户端版本号
        /// <summary>
        /// Set by VersionValid: true when the stored client version equals the server version,
        /// false when they differ.
        /// </summary>
        public static bool mVersionSale = false;//是否量贩
        /// <summary>
        /// GetServerFileListInfo returns this table as-is when it has rows; only when it is empty
        /// does a TCP request fetch the list.
        /// </summary>
        public static DataTable mFileListXml = new DataTable();//通过xml查询获取文件列表
        public static DataTable mFileListServer = new DataTable();//获取服务器端文件列表              
        public static DataTable mFileListClient = new DataTable();//获取客户端文件列表           
        /// <summary>
        /// Cleared by CallClientFileUpd and set in the finally blocks of both ClientFileUpdHttp and
        /// ClientFileUpdTcp.
        /// </summary>
        public static bool mIsUpdateEnd = false;//更新是否完成
        /// <summary>
        /// These label and progress fields are plain values, not controls. The update routines
        /// write them so a form can copy them to its widgets.
        /// </summary>
        public static string lblMsg1_Text = "";
        public static string lblMsg2_Text = "";
        public static bool lblMsg1_Visible = false;

        public static int probar_Maximum = 1000;
        public static int probar_Value = 0;

        public static string mCurAPPName = null;

        /// <summary>
        /// 检查版本
        /// </summary>
        /// <returns></returns>
        static public bool VersionValid()
        {
            bool bIsSaler = false;
            // An empty server version fails the check before the client profile is read.
            if (mVersionServer == "")
            {
                return false;
            }
            else
            {
                mVersionClient = Jalnero.Lib.Utility.FileHelper.clsIni.DfAppProfileRead("UpdateVersion", "");
                // An empty stored version is accepted as valid and returns early, leaving
                // mVersionSale at its previous value.
                if (mVersionClient == "")//代表第一次登录 需要获取服务器端版本号
                {
                    return true;
                }
                if (mVersionServer != mVersionClient)
                    bIsSaler = true;
                // For example, server "1.2" and client "1.2" give mVersionSale true, while "1.3"
                // against "1.2" gives false. Both cases return true.
                mVersionSale = !bIsSaler;
                return true;
            }
        }

        /// <summary>
        /// 通过服务器xml获取要更新的文件列表信息
        /// </summary>
        /// <returns></returns>
        static public DataTable GetServerFileListInfo()
        {
            DataTable dt = clsUpdClientPublic.mFileListXml;
            if (dt.Rows.Count == 0)
            {
                // Looks up the host entry of the configured ServerIP and lets SelectIpFromString
                // choose the address to connect to on the UpdatePort setting.
                System.Net.IPHostEntry IPHost = System.Net.Dns.GetHostByAddress(System.Net.IPAddress.Parse(Utility.FileHelper.clsConfig.GetKeyValue("ServerIP")));
                clsUpdClientTcp.m_client.Connect(Utility.SystemWinHelper.clsEnvironment.SelectIpFromString(IPHost, Utility.FileHelper.clsConfig.GetKeyValue("ServerIP")), int.Parse(Utility.FileHelper.clsConfig.GetKeyValue("UpdatePort")));
                // The stream is stored on clsUpdClientTcp and left open, so ClientFileUpdTcp
                // reuses this same connection and closes it.
                clsUpdClientTcp.m_NetworkStream = clsUpdClientTcp.m_client.GetStream();
                clsUpdPublicShare.RequestHead rhCommand = new clsUpdPublicShare.RequestHead();
                rhCommand.CmdId = (int)clsUpdPublicShare.enPortCommand.FileListRequest;
                BinaryFormatter bfSendMessage = new BinaryFormatter();
                bfSendMessage.Serialize(clsUpdClientTcp.m_NetworkStream, rhCommand);
                clsUpdClientTcp.m_NetworkStream.Flush();
                // The binder is set before reading, so the reply may only bind to AnswerHead,
                // DataTable or Version.
                bfSendMessage.Binder = new clsAnswerHeadBinder();
                clsUpdPublicShare.AnswerHead ahTCPCommand = (clsUpdPublicShare.AnswerHead)bfSendMessage.Deserialize(clsUpdClientTcp.m_NetworkStream);
                dt = ahTCPCommand.dt;
            }
            return dt;
        }

        /// <summary>
        /// 调用升级程序
        /// </summary>
        /// <param name="strArgs"></param>
        public static void CallClientFileUpd(string strArgs)
        {
            try
            {
                mIsUpdateEnd = false;
                frmUpdate frmUpdate1 = new frmUpdate(strArgs);
                // ShowDialog blocks until the form closes, and only then is the form disposed.
                frmUpdate1.ShowDialog();
                frmUpdate1.Dispose();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 调用启动程序
        /// </summary>
        /// <param name="strArgs"></param>
        public static void StartApp(string strArgs)
        {
            // The program path is the startup directory plus the StartApp config value. If that
            // file is missing, a message box is shown and nothing is started.
            if (File.Exists(Application.StartupPath + "\\" + Utility.FileHelper.clsConfig.GetKeyValue("StartApp")))
                Process.Start(Application.StartupPath + "\\" + Utility.FileHelper.clsConfig.GetKeyValue("StartApp"), strArgs);
            else MessageBox.Show("启动程序不存在,请联系管理员!");
        }

        /// <summary>
        /// 删除临时文件
        /// </summary>
        /// <returns></returns>
        public static void TransactFile(bool IsSuccessful, string strFilePath)
        {
            try
            {
                lblMsg1_Text = ""; lblMsg2_Text = "";
                // Subdirectories are handled first by recursion, with each child path rebuilt from
                // strFilePath and the folder name, so the whole tree below the start path is
                // processed.
                string[] strDirectory = System.IO.Directory.GetDirectories(strFilePath);
                for (int i = 0; i < strDirectory.Length; i++)
                {
                    string strUpdatePath = strFilePath + "\\" + System.IO.Path.GetFileName(strDirectory[i]);
                    TransactFile(IsSuccessful, strUpdatePath);
                }
                string[] strFiles = System.IO.Directory.GetFiles(strFilePath);
                for (int i = 0; i < strFiles.Length; i++)
                {
                    Application.DoEvents();
                    //更新进度条UI
                    clsUpdClientPublic.probar_Maximum = strFiles.Length;
                    clsUpdClientPublic.probar_Value = i + 1;
                    try
                    {
                        string strFile = System.IO.Path.GetFileName(strFiles[i]);

                        // Only names longer than four characters that start with tmp_, in any
                        // letter case, are handled. For example, tmp_app.exe becomes app.exe.
                        if (strFile.Length > 4 && strFile.Substring(0, 4).ToLower() == "tmp_")
                        {//临时文件
                            //将父应用程序(更新包)及其他文件  如果更新成功 复制重命名
                            {
                                if (IsSuccessful)
                                {
                                    lblMsg1_Text = "正在更新";
                                    // The shown path is trimmed by the length of the startup
                                    // directory, which assumes strFilePath begins with it, as it
                                    // does when called from ClientFileUpdTcp.
                                    lblMsg2_Text = (strFilePath + "\\" + strFile.Substring(4)).Remove(0, Application.StartupPath.Length);
                                    if (System.IO.File.Exists(strFilePath + "\\" + strFile.Substring(4)))
                                    {
                                        try
                                        {
                                            // A failed delete of the old file is swallowed. The
                                            // Move below then throws if the file is still there,
                                            // and that error is logged by the catch around this
                                            // file.
                                            FileDelete(strFilePath + "\\" + strFile.Substring(4));
                                        }
                                        catch
                                        {

                                        }
                                    }
                                    File.Move(strFiles[i], strFilePath + "\\" + strFile.Substring(4));
                                    File.SetAttributes(strFilePath + "\\" + strFile.Substring(4), FileAttributes.Normal);
                                }
                                else
                                {
                                    lblMsg1_Text = "更新不成功，正在清除臨時文件";
                                    lblMsg2_Text = "";
                                }
                                // Runs on both outcomes. After a successful move the tmp_ path is
                                // already gone, while after a failed run this discards the
                                // download.
                                FileDelete(strFiles[i]);

                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.FileHelper.clsTxt.WriteLogTxt("", "DfClientLog.txt", "TransactFile", ex.ToString());
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 删除本地不存在于服务端的文件
        /// </summary>
        /// <param name="dtLocal"></param>
        /// <param name="dtServer"></param>
        public static void FilesRecycle(DataTable dtLocal, DataTable dtServer)
        {
            string strDirectory = "", strFileName = "";
            int i;
            int iAll = 0, iSuccessful = 0;
            try
            {
                Utility.FileHelper.clsTxt.WriteLogTxt("", "DfClientLog.txt", "FilesRecycle", "开始删除不存在于服务端的本地文件");
                for (i = 0; i < dtLocal.Rows.Count; i++)
                {
                    strDirectory = dtLocal.Rows[i]["uFileDirectory"].ToString();
                    strFileName = dtLocal.Rows[i]["uFileName"].ToString();
                    // A local file is kept when any server row has the same directory and name;
                    // otherwise it becomes a deletion candidate.
                    if (dtServer.Select("uFileDirectory='" + strDirectory.Replace("'", "''") + "' and uFileName ='" + strFileName.Replace("'", "''") + "'").Length == 0)
                    {
                        // Only the bare file name is tested against the exclusion list here,
                        // whereas the download loops test the directory plus the name.
                        if (!IsDoUpdate(strFileName)) { continue; }
                        try
                        {
                            iAll++;
                            string strPath = Application.StartupPath + strDirectory + "\\" + strFileName;
                            // FileDelete returns true for excluded names without deleting them, so
                            // those also count as successes.
                            bool b = FileDelete(strPath);
                            if (b) iSuccessful++;
                        }
                        catch (Exception ex)
                        {
                            Utility.FileHelper.clsTxt.WriteLogTxt("", "DfClientLog.txt", "FilesRecycle", ex.ToString());
                        }
                    }
                }
                Utility.FileHelper.clsTxt.WriteLogTxt("", "DfClientLog.txt", "FilesRecycle", "成功删除不存在于服务端的本地文件");
            }
            catch (Exception ex)
            {
                Utility.FileHelper.clsTxt.WriteLogTxt("", "DfClientLog.txt", "FilesRecycle", ex.ToString());
            }
            finally
            {
                Utility.FileHelper.clsTxt.WriteLogTxt("", "DfClientLog.txt", "FilesRecycle", "共" + iAll + "个文件，成功删除" + iSuccessful + "个.");
            }
        }

        /// <summary>
        /// 删除tmp_文件
        /// </summary>
        public static void TmpFilesDelete()
        {
            Utility.FileHelper.clsTxt.WriteLogTxt("", "DfClientLog.txt", "TmpFilesDelete", "开始清除tmp_临时文件");
            int iAll = 0, iSuccessful = 0;
            try
            {
                for (int i = 0; i < mFileListClient.Rows.Count; i++)
                {
                    string strDirectory = mFileListClient.Rows[i]["uFileDirectory"].ToString();
                    string strFileName = mFileListClient.Rows[i]["uFileName"].ToString();
                    // Only names beginning with lowercase tmp_ match here. Because the list comes
                    // from mFileListClient, only tmp_ files recorded in that table are removed.
                    if (strFileName.IndexOf("tmp_") == 0)
                    {//如果是tmp_文件
                        string strPath = Application.StartupPath + strDirectory + "\\" + strFileName;
                        try
                        {
                            iAll++;
                            FileDelete(strPath);
                            // Counted as a success whenever FileDelete does not throw, including
                            // excluded files it leaves in place.
                            iSuccessful++;
                        }
                        catch (Exception ex)
                        {
                            Utility.FileHelper.clsTxt.WriteLogTxt("", "DfClientLog.txt", "TmpFilesDelete", ex.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.FileHelper.clsTxt.WriteLogTxt("", "DfClientLog.txt", "TmpFilesDelete", ex.ToString());
            }
            finally
            {
                Utility.FileHelper.clsTxt.WriteLogTxt("", "DfClientLog.txt", "TmpFilesDelete", "共" + iAll + "个tmp_文件，成功删除" + iSuccessful + "个.");
            }
        }

        /// <summary>
        /// 删除指定的文件
        /// </summary>
        /// <param name="strFilePath"></param>
        /// <returns></returns>
        public static bool FileDelete(string strFilePath)
        {
            bool IsSuccessful = false;
            try
            {
                // The last element of the path split on backslashes is the name that is checked
                // against the exclusion list.
                string[] lists = clsString.USplit(strFilePath, "\\");
                if (lists.Length > 0)
                {
                    string strFile = lists[lists.Length - 1];
                    if (!IsDoUpdate(strFile))
                    {
                        // An excluded file is reported as deleted even though it stays on disk.
                        return true;
                    }
                }
                System.IO.File.Delete(strFilePath);
                IsSuccessful = true;
            }
            catch (Exception ex)
            {
                IsSuccessful = false;
                // The error is rethrown, so callers see an exception rather than a false result.
                throw ex;
            }
            return IsSuccessful;
        }

        /// <summary>
        /// Returns false when any exclusion entry occurs anywhere in strFile, and true otherwise.
        /// For example, an entry "config" excludes both "\data\config.ini" and "myconfig.txt". An
        /// empty entry matches every name, since IndexOf of an empty string is 0. An empty list
        /// returns true. mArrUpdateExCopy must not be null, because its Length is read.
        /// </summary>
        public static bool IsDoUpdate(string strFile)
        {
            bool b = true;
            bool bIsExCopy = false;
            string[] strcopy = clsUpdPublicShare.mArrUpdateExCopy;
            for (int i = 0; i < strcopy.Length; i++)
            {
                if (strFile.IndexOf(strcopy[i]) > -1) bIsExCopy = true;
            }
            if (bIsExCopy) b = false;
            return b;
        }
    }
}
