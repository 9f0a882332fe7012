/*
 * Runs the update over the TCP connection stored in m_client and m_NetworkStream, which must
 * already be open, as GetServerFileListInfo leaves it. ClientFileUpdTcp sends a file list request
 * and passes control to TransactAnswerCommand. For each changed server row, it sends a file
 * request and calls itself to read the reply, which it writes as a hidden tmp_ copy. Afterwards
 * TransactFile renames the tmp_ files into place if every step succeeded, or deletes them if not.
 * Replies are read with BinaryFormatter through clsAnswerHeadBinder.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using Jalnero.Lib.SvrUpdShare;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;
using Jalnero.Lib.Utility;
using System.IO;
using Jalnero.Lib.Utility.DataTypeHelper;
using System.Data;
using Jalnero.Lib.BaseShareSec.ModuleBase.FileUpdateModule;
using System.Runtime.Serialization;



namespace Jalnero.Lib.SvrUpdClient
{
    public class clsUpdClientTcp
    {
        /// <summary>
        /// ClientFileUpdTcp closes and nulls both fields when it finishes, so another run needs a
        /// new client and stream assigned first.
        /// </summary>
        public static TcpClient m_client = new TcpClient();
        public static NetworkStream m_NetworkStream;
        /// <summary>
        /// 执行文件更新操作
        /// </summary>
        /// <returns></returns>
        static public void ClientFileUpdTcp()
        {
            // Clears tmp_ files listed in the client table, so stale copies are not renamed into
            // place by TransactFile at the end.
            clsUpdClientPublic.TmpFilesDelete();
            clsUpdClientPublic.mCurAPPName = Utility.SystemWinHelper.clsEnvironment.GetCurProcess();
            bool IsSocketSuccessful = false, IsSuccessful = false;
            try
            {
                //1-请求文件列表    
                clsUpdPublicShare.RequestHead rhCommand = new clsUpdPublicShare.RequestHead();
                rhCommand.CmdId = (int)clsUpdPublicShare.enPortCommand.FileListRequest;
                BinaryFormatter bfSendMessage = new BinaryFormatter();
                bfSendMessage.Serialize(m_NetworkStream, rhCommand);
                m_NetworkStream.Flush();
                // Marks that the request went out; only then does the finally block rename or
                // remove tmp_ files.
                IsSocketSuccessful = true;

                //对回应命令的处理方法
                TransactAnswerCommand();
                IsSuccessful = true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // IsSuccessful is true only when TransactAnswerCommand returned normally. Any
                // failed download therefore makes TransactFile delete this run's tmp_ files
                // instead of renaming them.
                if (IsSocketSuccessful) clsUpdClientPublic.TransactFile(IsSuccessful, System.Windows.Forms.Application.StartupPath);
                if (m_NetworkStream != null)
                {
                    m_NetworkStream.Close();
                    m_NetworkStream = null;
                }
                if (m_client != null)
                {
                    m_client.Close();
                    m_client = null;
                }
                clsUpdClientPublic.mIsUpdateEnd = true;
            }
        }

        //回应命令的处理方法
        public static void TransactAnswerCommand()
        {
            try
            {
                BinaryFormatter bfGetMessage = new BinaryFormatter();
                bfGetMessage.Binder = new clsAnswerHeadBinder();
                clsUpdPublicShare.AnswerHead ahTCPCommand = (clsUpdPublicShare.AnswerHead)bfGetMessage.Deserialize(m_NetworkStream);
                // A CmdId other than 2 or 4 matches no case and is ignored without error.
                switch (ahTCPCommand.CmdId)
                {
                    #region 文件列表请求回应
                    case 2: //文件列表请求回应
                        // The loop compares mFileListServer with mFileListClient; the table inside
                        // this reply is not read here.
                        clsUpdClientPublic.probar_Maximum = clsUpdClientPublic.mFileListServer.Rows.Count;
                        //清除不存在于服务端的本地文件
                        clsUpdClientPublic.FilesRecycle(clsUpdClientPublic.mFileListClient, clsUpdClientPublic.mFileListServer);
                        for (int i = 0; i < clsUpdClientPublic.mFileListServer.Rows.Count; i++)
                        {
                            Application.DoEvents();
                            //key为md5值 Serverlist md5值不为空             
                            DataRow drEach = clsUpdClientPublic.mFileListServer.Rows[i];
                            string strLocalePath = Application.StartupPath + drEach["uFileDirectory"].ToString() + "\\" + drEach["uFileName"].ToString();
                            string strServerPath = drEach["uFileDirectory"].ToString() + "\\" + drEach["uFileName"].ToString();
                            //更新进度条UI
                            clsUpdClientPublic.probar_Value++;
                            clsUpdClientPublic.lblMsg1_Visible = true;
                            clsUpdClientPublic.lblMsg1_Text = "正在载入";
                            DataRow[] drLocalFiles = clsUpdClientPublic.mFileListClient.Select("uFileDirectory='" + drEach["uFileDirectory"].ToString().Replace("'", "''") + "' and uFileName ='" + drEach["uFileName"].ToString().Replace("'", "''") + "'");
                            // A file is downloaded when it has no local row, or when its MD5
                            // differs and the local MD5 is not "@@@@@@@@". For example, local "A1"
                            // against server "B2" downloads, while a local "@@@@@@@@" only syncs
                            // the timestamp.
                            if (drLocalFiles.Length == 0 || (drLocalFiles.Length > 0 && drLocalFiles[0]["uFileMd5"].ToString() != drEach["uFileMd5"].ToString() && drLocalFiles[0]["uFileMd5"].ToString().Trim() != "@@@@@@@@"))
                            {
                                // Excluded paths skip the download. Unchanged files go to the
                                // timestamp branch without any exclusion check.
                                if (!clsUpdClientPublic.IsDoUpdate(strServerPath)) { continue; }
                                //如果本地没有此文件则进行下载
                                if (drEach["uFileName"].ToString().Trim() == "") clsUpdClientPublic.lblMsg1_Text = "正在更新"; //空标识符
                                clsUpdClientPublic.lblMsg2_Text = strServerPath;
                                RequestUpdateFile(m_NetworkStream, strServerPath);
                                // Each request is followed by a blocking read of its reply on the
                                // same stream, so requests and replies stay in step one file at a
                                // time. An exception here ends the whole loop.
                                TransactAnswerCommand();
                            }
                            else
                            {
                                // The timestamp is only synced when the file really exists on
                                // disk.
                                if (File.Exists(strLocalePath))
                                {
                                    if (File.GetLastWriteTime(strLocalePath).ToString() != drEach["uFileUpDtime"].ToString())
                                    {
                                        try
                                        {
                                            File.SetLastWriteTime(strLocalePath, DateTime.Parse(drEach["uFileUpDtime"].ToString()));
                                        }
                                        catch (Exception ex)
                                        {
                                            throw ex;
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    #endregion
                    #region 文件请求回应
                    case 4: //文件请求回应
                        // CmdMsg carries the path relative to the startup directory. For example,
                        // "\bin\a.dll" writes startup\bin\tmp_a.dll.
                        string strFilePath = ahTCPCommand.CmdMsg;
                        string strFileLocaleDir = System.IO.Path.GetDirectoryName(Application.StartupPath + strFilePath);
                        if (!Directory.Exists(strFileLocaleDir)) System.IO.Directory.CreateDirectory(strFileLocaleDir);
                        string strFileName = System.IO.Path.GetFileName(Application.StartupPath + strFilePath);
                        using (FileStream fs = new FileStream(strFileLocaleDir + "\\tmp_" + strFileName, FileMode.OpenOrCreate))
                        {
                            byte[] b = clsByte.Decompress(ahTCPCommand.ByteForFile);
                            fs.Write(b, 0, b.Length);
                            // OpenOrCreate may reuse a longer leftover file, so SetLength cuts it
                            // to the decompressed size.
                            fs.SetLength(b.Length);
                        }
                        File.SetAttributes(strFileLocaleDir + "\\tmp_" + strFileName, FileAttributes.Hidden);

                        // The directory used in the lookup is the path with "\" plus the name
                        // removed. For example, "\bin\a.dll" gives "\bin".
                        DataRow[] drServer = clsUpdClientPublic.mFileListServer.Select("uFileDirectory='" + strFilePath.Replace("\\" + strFileName, "").Replace("'", "''") + "' and uFileName='" + strFileName.Replace("'", "''") + "'");
                        // With no matching server row, the tmp_ file keeps the time it was
                        // written.
                        if (drServer.Length > 0)
                        {
                            try
                            {
                                File.SetLastWriteTime(strFileLocaleDir + "\\tmp_" + strFileName, DateTime.Parse(drServer[0]["uFileUpDtime"].ToString()));

                            }
                            catch (Exception ex)
                            {
                                throw ex;
                            }
                        }
                        break;

                    #endregion
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        //请求指定文件
        public static void RequestUpdateFile(NetworkStream m_NetworkStream, string strFilePath)
        {
            try
            {
                clsUpdPublicShare.RequestHead rhCommand = new clsUpdPublicShare.RequestHead();
                rhCommand.CmdId = (int)clsUpdPublicShare.enPortCommand.FileRequest;
                rhCommand.CmdMsg = strFilePath;
                BinaryFormatter bfSendMessage = new BinaryFormatter();
                // Flushing before and after serializing sends the whole request before the caller
                // blocks on reading the reply.
                m_NetworkStream.Flush();
                bfSendMessage.Serialize(m_NetworkStream, rhCommand);
                m_NetworkStream.Flush();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }

    //  TCP回应只还原回应头及其文件列表所用的类型，其余类型一律拒绝
    public class clsAnswerHeadBinder : SerializationBinder
    {
        /// <summary>
        /// Only the type's full name is compared; assemblyName is ignored. Any name outside
        /// AnswerHead, DataTable and Version throws SerializationException, which ends
        /// deserialization of the whole reply.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type[] arrTypes = new Type[] { typeof(clsUpdPublicShare.AnswerHead), typeof(DataTable), typeof(Version) };
            foreach (Type tEach in arrTypes)
            {
                if (tEach.FullName == typeName) return tEach;
            }
            throw new SerializationException("不允许的类型: " + typeName);
        }
    }
}
