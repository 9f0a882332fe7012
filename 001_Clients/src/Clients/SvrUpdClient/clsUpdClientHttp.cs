/*
 * Downloads, through clsFactoryClient, each server-listed file that is missing locally or whose
 * MD5 differs, replacing it by way of a hidden tmp_ copy. It reads and writes the static state in
 * clsUpdClientPublic. The server and client file tables must be filled before the call. The
 * progress and label values it sets are meant to be read by a form. Before the loop it deletes
 * leftover tmp_ files and local files the server no longer lists. Afterwards it logs how many
 * files succeeded and raises mIsUpdateEnd.
 */
using System;
using System.Linq;
using System.Data;
using Jalnero.Lib.BaseShareSec.ModuleBase.FileUpdateModule;
using System.Windows.Forms;


namespace Jalnero.Lib.SvrUpdClient
{
    public class clsUpdClientHttp
    {
        /// <summary>
        /// 执行文件更新操作
        /// </summary>
        /// <returns></returns>
        static public void ClientFileUpdHttp()
        {
            // The maximum is one step per server row, matching the single probar_Value increment
            // at the top of every loop pass, including passes that skip a file.
            clsUpdClientPublic.probar_Maximum = clsUpdClientPublic.mFileListServer.Rows.Count;
            clsUpdClientPublic.mCurAPPName = Utility.SystemWinHelper.clsEnvironment.GetCurProcess();
            // iAll counts every server row, while iSuccessful counts only downloaded files, so
            // rows skipped as unchanged or excluded do not add to the logged success figure.
            int iAll = clsUpdClientPublic.mFileListServer.Rows.Count, iSuccessful = 0;
            try
            {
                //清除临时文件
                clsUpdClientPublic.TmpFilesDelete();
                //清除不存在于服务端的本地文件
                clsUpdClientPublic.FilesRecycle(clsUpdClientPublic.mFileListClient, clsUpdClientPublic.mFileListServer);
                Utility.FileHelper.clsTxt.WriteLogTxt("", "DfClientLog.txt", "ClientFileUpdHttp", "开始更新文件 服务器共" + clsUpdClientPublic.mFileListServer.Rows.Count.ToString() + "个文件");
                for (int i = 0; i < clsUpdClientPublic.mFileListServer.Rows.Count; i++)
                {
                    try
                    {
                        // Pumps the Windows message queue so a form on this thread can repaint
                        // between files.
                        Application.DoEvents();
                        //更新进度条UI
                        clsUpdClientPublic.probar_Value++;
                        clsUpdClientPublic.lblMsg1_Visible = true;
                        clsUpdClientPublic.lblMsg1_Text = "正在载入";
                        DataRow drEach = clsUpdClientPublic.mFileListServer.Rows[i];
                        //获取本地路径
                        string strLocalePath = Application.StartupPath + drEach["uFileDirectory"].ToString().Trim() + "\\" + drEach["uFileName"].ToString().Trim();
                        //获取服务器路径
                        string strServerPath = drEach["uFileDirectory"].ToString().Trim() + "\\" + drEach["uFileName"].ToString().Trim();
                        string strFileName = drEach["uFileName"].ToString().Trim();
                        // Single quotes are doubled so names containing an apostrophe stay valid
                        // inside the DataTable.Select filter.
                        DataRow[] drLocalFiles = clsUpdClientPublic.mFileListClient.Select("uFileDirectory='" + drEach["uFileDirectory"].ToString().Replace("'", "''") + "' and uFileName ='" + drEach["uFileName"].ToString().Replace("'", "''") + "'");
                        if (drLocalFiles.Length > 0)
                        {
                            // Only files that already exist in the client table are checked
                            // against the exclusion list here; rows missing locally go straight to
                            // download.
                            if (!clsUpdClientPublic.IsDoUpdate(strServerPath)) { continue; }
                            //MD5和上次修改时间相同
                            if (drLocalFiles[0]["uFileMd5"].ToString() == drEach["uFileMd5"].ToString() || drLocalFiles[0]["uFileMd5"].ToString().Trim() == "@@@@@@@@")
                            {
                                // An unchanged file only has its last-write time set to the
                                // server's uFileUpDtime. The two times are compared as strings in
                                // the current culture's format.
                                if (System.IO.File.GetLastWriteTime(strLocalePath).ToString() != drEach["uFileUpDtime"].ToString())
                                    System.IO.File.SetLastWriteTime(strLocalePath, DateTime.Parse(drEach["uFileUpDtime"].ToString()));
                                continue;
                            }
                        }
                        if (strFileName == "") clsUpdClientPublic.lblMsg1_Text = "正在载入"; //空标识符
                        clsUpdClientPublic.lblMsg2_Text = strServerPath;
                        //执行更新操作                      
                        string strFileLocaleDir = System.IO.Path.GetDirectoryName(Application.StartupPath + strServerPath);
                        if (!System.IO.Directory.Exists(strFileLocaleDir)) System.IO.Directory.CreateDirectory(strFileLocaleDir);
                        string strDoFileName = System.IO.Path.GetFileName(Application.StartupPath + strServerPath);
                        // OpenOrCreate may open an older tmp_ file. SetLength trims it to the new
                        // size, so with a 100-byte leftover and a 60-byte download the file ends
                        // at 60 bytes.
                        using (System.IO.FileStream fs = new System.IO.FileStream(strFileLocaleDir + "\\tmp_" + strDoFileName, System.IO.FileMode.OpenOrCreate))
                        {
                            byte[] b = clsFactoryClient.ReadByteFromFile(strServerPath);
                            fs.Write(b, 0, b.Length);
                            fs.SetLength(b.Length);
                        }
                        System.IO.File.SetAttributes(strFileLocaleDir + "\\tmp_" + strDoFileName, System.IO.FileAttributes.Hidden);
                        System.IO.File.SetLastWriteTime(strFileLocaleDir + "\\tmp_" + strDoFileName, DateTime.Parse(drEach["uFileUpDtime"].ToString()));
                        // The old file is removed first because File.Move fails when the
                        // destination already exists.
                        clsUpdClientPublic.FileDelete(strFileLocaleDir + "\\" + strDoFileName);
                        System.IO.File.Move(strFileLocaleDir + "\\tmp_" + strDoFileName, strFileLocaleDir + "\\" + strDoFileName);
                        System.IO.File.SetAttributes(strFileLocaleDir + "\\" + strDoFileName, System.IO.FileAttributes.Normal);
                        // After the move the tmp_ path no longer exists, and File.Delete does not
                        // throw for a missing file.
                        clsUpdClientPublic.FileDelete(strFileLocaleDir + "\\tmp_" + strDoFileName);
                        iSuccessful++;
                    }
                    catch (Exception ex)
                    {

                        // A failure on one file is logged and the loop moves on to the next row.
                        Utility.FileHelper.clsTxt.WriteLogTxt("", "DfClientLog.txt", "ClientFileUpdHttp", ex.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                Utility.FileHelper.clsTxt.WriteLogTxt("", "DfClientLog.txt", "ClientFileUpdHttp", "共" + iAll + "个文件要更新，成功" + iSuccessful + "个.");
                // Set in finally so the completion flag is raised even when the loop throws.
                clsUpdClientPublic.mIsUpdateEnd = true;
            }
        }
    }
}
