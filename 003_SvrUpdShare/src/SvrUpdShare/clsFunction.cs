/*
 * Builds a DataTable that describes every file under a folder and its subfolders, using the
 * columns of a given server file list, so the client's and the server's lists can be compared row
 * by row. GetLocalFileListInfo clones the server table's schema, adds any of the four columns it
 * needs that are missing, and then fills one row per file. Each content hash comes from
 * GetFileMd5, which reads clsUpdPublicShare.mArrUpdateExMd5, so that array must be set before the
 * first call.
 */
using System;
using System.Data;
using System.IO;
using System.Security.Cryptography;

namespace Jalnero.Lib.SvrUpdShare
{
    //  客户端与服务端共用的函数
    public class clsFunction
    {
        /// <summary>
        /// 获取指定目录下(含子目录)的文件列表信息，列与服务端文件列表相同
        /// </summary>
        /// <param name="strPath">根目录</param>
        /// <param name="dtServer">服务端文件列表</param>
        /// <returns></returns>
        public static DataTable GetLocalFileListInfo(string strPath, DataTable dtServer)
        {
            // Clone copies only the columns, not the rows, so the result has the server's schema
            // and starts empty. A null dtServer throws here, before the try.
            DataTable dtReturn = dtServer.Clone();
            try
            {
                foreach (string strCol in new string[] { "uFileDirectory", "uFileName", "uFileMd5", "uFileUpDtime" })
                {
                    // A column added here is an untyped string column; a column that dtServer
                    // already has keeps its existing type.
                    if (!dtReturn.Columns.Contains(strCol)) dtReturn.Columns.Add(strCol);
                }
                string[] strFiles = Directory.GetFiles(strPath, "*", SearchOption.AllDirectories);
                for (int i = 0; i < strFiles.Length; i++)
                {
                    // The directory cut below works only when strPath has no trailing separator.
                    // With root C:\Root and file C:\Root\sub\b.txt, the directory C:\Root\sub
                    // minus its first 7 characters gives \sub, and a file directly in the root
                    // gives "".
                    DataRow drNew = dtReturn.NewRow();
                    //相对目录：根目录为""，子目录为\sub
                    drNew["uFileDirectory"] = Path.GetDirectoryName(strFiles[i]).Substring(strPath.Length).Replace(Path.DirectorySeparatorChar, '\\');
                    drNew["uFileName"] = Path.GetFileName(strFiles[i]);
                    drNew["uFileMd5"] = GetFileMd5(strFiles[i]);
                    // The write time is stored as text in the current culture's default format,
                    // with no time zone.
                    drNew["uFileUpDtime"] = File.GetLastWriteTime(strFiles[i]).ToString();
                    dtReturn.Rows.Add(drNew);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dtReturn;
        }

        //文件内容的MD5，不比较MD5的文件为@@@@@@@@
        private static string GetFileMd5(string strFile)
        {
            for (int i = 0; i < clsUpdPublicShare.mArrUpdateExMd5.Length; i++)
            {
                if (strFile.IndexOf(clsUpdPublicShare.mArrUpdateExMd5[i]) > -1) return "@@@@@@@@";
            }
            using (MD5 md5 = MD5.Create())
            {
                // The whole file is read into memory. BitConverter gives byte pairs separated by
                // dashes, and removing the dashes leaves 32 uppercase hex characters.
                return BitConverter.ToString(md5.ComputeHash(File.ReadAllBytes(strFile))).Replace("-", "");
            }
        }
    }
}
