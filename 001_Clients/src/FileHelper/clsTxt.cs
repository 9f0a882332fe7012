/*
 * Reads and writes small text files: plain text, a single "x,y" coordinate line, "name=value"
 * lines, and line lists loaded into a one-column DataTable. It can also dump messages, tables and
 * datasets into files that are then opened by starting an external process. ImportToDT is the
 * shared reader that ImportToString and GetItemList build on; it splits a file into trimmed lines.
 * WriteToTxt creates a missing file and its folder, while WritePositionToTxt, WriteNodeToTxt and
 * WriteLogTxt write nothing when the target file is absent. Readers decode with Encoding.Default,
 * while most writers produce UTF-8.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.Diagnostics;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using Jalnero.Lib.Utility.SystemPubHelper;

namespace Jalnero.Lib.Utility.FileHelper
{

    /// <summary>
    /// Every member is static and no state is shared between calls; each method opens and closes
    /// its own reader or writer.
    /// </summary>
    public class clsTxt
    {
        //txt文件操作，只能一行
        public static string WriteToTxt(string strFilePath, bool bolAPP, string strText)
        {
            // Stays empty unless the write is reached, so the caller gets "Successful." after a
            // write and "" when the path test below fails.
            string mstrMsg = "";
            try
            {
                // Requires a dot after the first character anywhere in the path. A path with no
                // dot, or one like ".txt", skips every step and returns "" without touching the
                // disk.
                if (strFilePath.IndexOf(".") > 0)
                {
                    if (!File.Exists(strFilePath))
                    {
                        char[] charSeparator = new char[] { '\\' };
                        // The folder is everything before the first occurrence of the last
                        // backslash-separated segment. For C:\Logs\app.txt the parts are [C:,
                        // Logs, app.txt] and IndexOf("app.txt") is 8, so strCreatePath is
                        // C:\Logs\.
                        string[] strCreate = strFilePath.Split(charSeparator);
                        int lenFile = strFilePath.IndexOf(strCreate[strCreate.Length - 1]);
                        string strCreatePath = strFilePath.Substring(0, lenFile);
                        if (!Directory.Exists(strCreatePath))
                        {
                            Directory.CreateDirectory(strCreatePath);
                        }

                        // Creates the file empty: the byte array made from "" has length 0, so the
                        // Write call adds no bytes.
                        FileStream fs = File.Create(strFilePath);
                        Byte[] info = Encoding.Default.GetBytes("".ToCharArray());
                        fs.Write(info, 0, info.Length);
                        fs.Close();
                        fs = null;
                    }

                    // With bolAPP true the text is appended; with false the file is truncated
                    // first. WriteLine adds a line break, so repeated appends each land on their
                    // own line.
                    StreamWriter writer = new StreamWriter(strFilePath, bolAPP, Encoding.UTF8);
                    writer.WriteLine(strText);
                    writer.Flush();
                    writer.Close();
                    mstrMsg = "Successful.";
                }
            }
            catch (OleDbException bugerr)
            {
                throw bugerr;
            }
             
            return mstrMsg;
        }
        /// <summary>
        /// Follows the same steps as the three-argument overload; only the choice of encoding
        /// differs.
        /// </summary>
        public static string WriteToTxt(string strFilePath, bool bolAPP, string strText,string EncodingType)
        {
            string mstrMsg = "";
            try
            {
                if (strFilePath.IndexOf(".") > 0)
                {
                    if (!File.Exists(strFilePath))
                    {
                        char[] charSeparator = new char[] { '\\' };
                        string[] strCreate = strFilePath.Split(charSeparator);
                        int lenFile = strFilePath.IndexOf(strCreate[strCreate.Length - 1]);
                        string strCreatePath = strFilePath.Substring(0, lenFile);
                        if (!Directory.Exists(strCreatePath))
                        {
                            Directory.CreateDirectory(strCreatePath);
                        }

                        FileStream fs = File.Create(strFilePath);
                        Byte[] info = Encoding.Default.GetBytes("".ToCharArray());
                        fs.Write(info, 0, info.Length);
                        fs.Close();
                        fs = null;
                    }

                    // Only the exact, case-sensitive string "ASCII" selects ASCII, which writes
                    // characters above 127 as '?'. Any other value, including null, falls back to
                    // UTF-8.
                    StreamWriter writer = new StreamWriter(strFilePath, bolAPP, EncodingType=="ASCII"?Encoding.ASCII:Encoding.UTF8);
                    writer.WriteLine(strText);
                    writer.Flush();
                    writer.Close();
                    mstrMsg = "Successful.";
                }
            }
            catch (OleDbException bugerr)
            {
                throw bugerr;
            }
             
            return mstrMsg;
        }

        public static string ReadFromTxt(string strFilePath)
        {
            // Decodes with the system default encoding. Every line, the last included, gets CRLF
            // appended, so a file holding "a" and "b" returns "a\r\nb\r\n" whatever its original
            // line endings were. An empty file returns "".
            StreamReader sr = new StreamReader(strFilePath, Encoding.Default);
            string content = "";
            try
            {
                while (sr.Peek() >= 0)
                {
                    content = content + sr.ReadLine() + '\r' + '\n';
                }
                sr.Close();
            }
            catch (OleDbException bugerr)
            {
                throw bugerr;
            }
             
            return content;
        }

        //坐标文件操作，格式为：x,y
        public static Point ReadPositionFromTxt(string strFilePath)
        {
            // Starts as (0,0); only the first line of the file is used.
            Point pt = new Point();
            try
            {
                StreamReader sr = new StreamReader(strFilePath, Encoding.Default);
                string content = "";
                // The break stops after one ReadLine. An empty file leaves content as "", and
                // int.Parse("") then throws a FormatException, which reaches the caller.
                while (sr.Peek() >= 0)
                {
                    content = sr.ReadLine();
                    break;
                }
                sr.Close();

                // Only the first two comma parts are used, so "3,4,9" gives (3,4). A line without
                // a comma fails on position[1]. int.Parse tolerates surrounding spaces, so "3, 4"
                // also works.
                string[] position = content.Split(',');

                // Negative values are clamped to zero before assignment: "-5,12" becomes (0,12).
                position[0] = int.Parse(position[0]) >= 0 ? position[0] : "0";
                position[1] = int.Parse(position[1]) >= 0 ? position[1] : "0";

                pt.X = int.Parse(position[0]);
                pt.Y = int.Parse(position[1]); 

            }
            catch (OleDbException bugerr)
            {
                throw  bugerr; 
            }

            return pt;
        }

        public static string WritePositionToTxt(string strFilePath, int x, int y)
        {
            string mstrMsg = "";
            string x_string = "";
            string y_string = "";
            try
            {
                // Writes only into an existing file and replaces its whole content with one line.
                // Negatives are written as 0, so (-3,7) stores "0,7", which ReadPositionFromTxt
                // reads back unchanged.
                if (File.Exists(strFilePath))
                {
                    StreamWriter writer = new StreamWriter(strFilePath, false, Encoding.UTF8);
                    x_string = x >= 0 ? x.ToString() : "0";
                    y_string = y >= 0 ? y.ToString() : "0";

                    writer.WriteLine(x_string + "," + y_string);//只有一行，将之前的数据清除
                    writer.Flush();
                    writer.Close();
                    mstrMsg = "Successful.";
                }
            }
            catch (OleDbException bugerr)
            {
                throw  bugerr; 
            }

            return mstrMsg;
        }
 
        //读取特定节点，按“=”分开
        public static string ReadNodeFromTxt(string strFilePath, string strName)
        {
            try
            {
                string strValue = "";

                //创建Table
                DataTable dtOut = new DataTable();

                // The DataTable is only a lookup buffer: one row per line, with Name and Value
                // columns.
                StreamReader sr = new StreamReader(strFilePath, Encoding.Default);
                string content = "";
                //创建列
                dtOut.Columns.Add("Name");
                dtOut.Columns.Add("Value");


                while (sr.Peek() >= 0)
                {
                    // Appending " = =" guarantees at least two parts after the split. "Port=8080"
                    // gives Name "Port" and Value "8080". A line without '=' gives an empty Value.
                    // A value containing '=' is cut there, so "k=a=b" yields "a".
                    content = sr.ReadLine() + " = =";

                    //以="分开    
                    char[] charSeparator = new char[] { '=' };
                    string[] strParts = content.Split(charSeparator);

                    //添加
                    dtOut.Rows.Add(new object[] { strParts[0].Trim(), strParts[1].Trim() });
                }
                sr.Close();

                //读取对应的数据
                DataRow[] drNames = dtOut.Select("Name='" + (strName ?? "").Replace("'", "''") + "'");

                //返回
                if (drNames.Length > 0) strValue = drNames[0]["Value"].ToString();

                // Select compares names under DataTable.CaseSensitive, which is false by default,
                // so "port" finds "Port". Single quotes in strName are doubled for the filter.
                // With duplicate names the first returned row wins, and a missing name returns "".
                return strValue;
            }
            catch (OleDbException bugerr)
            {
                throw  bugerr; 
            }
        }

        //写节点
        public static string WriteNodeToTxt(string strFilePath, string strName, string strValue)
        {
            string mstrMsg = "";
            try
            {
                //只能专改写一行时用
                if (File.Exists(strFilePath))
                {
                    // Replaces the whole file with the single line name=value, so other entries
                    // that ReadNodeFromTxt could find are gone afterwards. An absent file is left
                    // untouched and the method returns "".
                    StreamWriter writer = new StreamWriter(strFilePath, false, Encoding.UTF8);

                    writer.WriteLine(strName + "=" + strValue);
                    writer.Flush();
                    writer.Close();
                    mstrMsg = "Successful.";
                }
            }
            catch (OleDbException bugerr)
            {
                throw  bugerr; 
            }

            return mstrMsg;
        }


        //在当前目录下面输出文件
        public static void OutputFileMsg(string MsgID, string MsgTitle, string MsgContent)
        {
            // The relative name resolves against the current working directory; MsgID "7" gives
            // ErrorInfo7.txt. An existing file with that name is overwritten.
            StreamWriter writer = new StreamWriter("ErrorInfo" + MsgID + ".txt");

            writer.WriteLine(MsgTitle);
            writer.WriteLine("------------------------------");

            writer.WriteLine(MsgContent);

            writer.Flush();
            writer.Close();

            // Opens the written file in an external editor process, passing the same relative
            // name, and returns without waiting for that process.
            Process proc = new Process();
            proc.StartInfo.FileName = "NOTEPAD.exe";
            proc.StartInfo.Arguments = "ErrorInfo" + MsgID + ".txt";
            proc.Start();
        }

        //每一行的--表头--value
        public static void OutputTable(string MsgID, DataTable dtInput)
        {
            // Produces one block per row: a blank line, a "Row: i" header, then one line per
            // column, such as "0-- Name --> A". DBNull values print as empty text.
            StreamWriter writer = new StreamWriter("OutputTable" + MsgID + ".txt");

            int i = 0;
            while (i != dtInput.Rows.Count)
            {
                writer.WriteLine(" ");
                writer.WriteLine("Row: " + i.ToString() + " -------------------");

                int j = 0;
                while (j != dtInput.Columns.Count)
                {
                    writer.WriteLine(j.ToString() + "-- " + dtInput.Columns[j].ColumnName + " --> " + dtInput.Rows[i][j].ToString());

                    j++;
                }

                i++;
            }

            writer.Flush();
            writer.Close();

            Process proc = new Process();
            proc.StartInfo.FileName = "NOTEPAD.exe";
            proc.StartInfo.Arguments = "OutputTable" + MsgID + ".txt";
            proc.Start();
        }

        public static void OutputDataset(string MsgID, DataSet dsInput)
        {
            // The file name is MsgID plus ".txt", with no prefix.
            StreamWriter writer = new StreamWriter(MsgID + ".txt");
            writer.WriteLine("Table Counts:  " + dsInput.Tables.Count.ToString());
            writer.WriteLine("-------------------");

            int i = 0;
            while (i != dsInput.Tables.Count)
            {
                // One summary line per table gives its index, name and row count, for example "0--
                // Orders --> 12"; row contents are not written.
                writer.WriteLine(i.ToString() + "-- " + dsInput.Tables[i].TableName + " --> " + dsInput.Tables[i].Rows.Count.ToString());

                i++;
            }

            writer.WriteLine("-------------------");

            writer.Flush();
            writer.Close();

            Process proc = new Process();
            proc.StartInfo.FileName = "NOTEPAD.exe";
            proc.StartInfo.Arguments = MsgID + ".txt";
            proc.Start();
        }


        //导入到DT
        public static DataTable ImportToDT(string strFilePath,bool IsClearNULL)
        {
            DataTable dtOut = new DataTable();
            // An empty path falls back to Files_Txt\Null.txt under the folder returned by
            // clsEnvironment.GetRootPath. A null path is not equal to "" and goes straight to the
            // StreamReader.
            if (strFilePath == "")
            {
                strFilePath = Jalnero.Lib.Utility.SystemWinHelper.clsEnvironment.GetRootPath() + @"\Files_Txt\Null.txt";
            }
            StreamReader sr = new StreamReader(strFilePath, Encoding.Default);
            string content = "";
            try
            {
                //创建列
                dtOut.Columns.Add("Item");

                while (sr.Peek() >= 0)
                {
                    // Lines are stored trimmed. With IsClearNULL true, lines that are blank after
                    // trimming are dropped: "  a ", "", " b" yield rows "a","b" with true and
                    // "a","","b" with false.
                    content = sr.ReadLine();
                    content = content.Trim();
                    if (IsClearNULL)//如果时空，就不插入
                    {
                        if (content.Trim() != "")
                            //添加
                            dtOut.Rows.Add(new object[] { content });
                    }
                    else
                    {
                        //添加
                        dtOut.Rows.Add(new object[] { content });
                    }
                }
                sr.Close();
            }
            catch (OleDbException bugerr)
            {
                throw bugerr;
            }
             
            return dtOut;
        }

        //导入到string
        public static string ImportToString(string strFilePath,bool IsClearNULL)
        {
            string strOut = "";
            DataTable dtImport = new DataTable();
            try
            {
                //导入到dt
                dtImport = ImportToDT(strFilePath, IsClearNULL);

                // Rebuilds text from the rows, each followed by CRLF, so the result has the same
                // trimmed lines in file order.
                for (int i = 0; i <= dtImport.Rows.Count - 1; i++)
                {
                    strOut = strOut + dtImport.Rows[i][0].ToString().Trim() + '\r' + '\n';
                }
            }
            catch (OleDbException bugerr)
            {
                throw bugerr; 
            }
             
            return strOut;
        }


        /// <summary>
        /// Scans the non-blank lines that contain strSearch and collects, one per output line, the
        /// trimmed text from just after strSearch up to strEnd. Lines without strSearch add nothing
        /// to the result.
        /// </summary>
        public static string GetItemList(string strFilePath, string strSearch, string strEnd)
        {
            string strOut = "";
            DataTable dtImport = new DataTable();
            int iStart = 0, iEnd = 0;
            try
            {
                dtImport = ImportToDT(strFilePath, true);

                for (int i = 0; i <= dtImport.Rows.Count - 1; i++)
                {
                    if (Jalnero.Lib.Utility.DataTypeHelper.clsString.UInStr(dtImport.Rows[i][0].ToString(), strSearch) > -1)
                    {
                        //开始条件
                        iStart = 0;
                        // A blank search text starts the slice at the beginning of the line.
                        if (strSearch.Trim() == "")
                        {
                            iStart = 0;
                        }
                        else
                        {
                            iStart = Jalnero.Lib.Utility.DataTypeHelper.clsString.UInStr(dtImport.Rows[i][0].ToString(), strSearch) + strSearch.Length;
                        }

                        //结束条件
                        if (strEnd.Trim()=="")
                        {
                            iEnd = dtImport.Rows[i][0].ToString().Length;
                        }
                        else
                        {
                            iEnd = Jalnero.Lib.Utility.DataTypeHelper.clsString.UInStr(dtImport.Rows[i][0].ToString(), strEnd);
                        }

                       

                        int iOutLen = 0;
                        // The slice length is iEnd - iStart when positive and otherwise 0. For
                        // example, start 5 and end 9 take 4 characters, while an end marker found
                        // before the search text gives an empty entry, which is still followed by
                        // CRLF.
                        if (iEnd - iStart > 0)
                        {
                            iOutLen = iEnd - iStart;
                        }
                        strOut = strOut + Jalnero.Lib.Utility.DataTypeHelper.clsString.USubstring(dtImport.Rows[i][0].ToString(), iStart, iOutLen).Trim() + '\r' + '\n';

                    }

                }
            }
            catch (OleDbException bugerr)
            {
                throw  bugerr; 
            }
            return strOut;
        }

        public static void WriteLogTxt(string TxtPath, string TxtFile, string MethodName, string ErrMsg)
        {
            string strFilePath;
            string strMsg;

            // A blank TxtPath falls back to GetSysPath: the web bin folder or the application
            // startup folder.
            if (TxtPath.Trim()=="")
                TxtPath = clsPubSysInfo.GetSysPath();

            strFilePath = TxtPath + "\\" + TxtFile;
            // Logging happens only when the file already exists; creating the file turns it on.
            // WriteLine adds one more line break after the trailing "\r\n\r\n", so entries are
            // separated by two blank lines.
            if (File.Exists(strFilePath))
            {
                strMsg = "Method Name: " + MethodName + "  " + System.DateTime.Now.ToString() + "\r\nMethod Message: \r\n" + ErrMsg + "\r\n\r\n";
                WriteToTxt(strFilePath, true, strMsg); 
            } 
        }

    }
}
