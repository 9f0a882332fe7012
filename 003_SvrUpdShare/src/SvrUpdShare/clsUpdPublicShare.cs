/*
 * Shares process-wide upgrade data in static arrays and defines the command codes and serializable
 * header structs that requests and answers carry.
 */
using System;
using System.Data;

namespace Jalnero.Lib.SvrUpdShare
{
    //  通用参数
    public class clsUpdPublicShare
    {
        /// <summary>
        /// Starts null, so any code reading either array must handle it being unset.
        /// </summary>
        public static string[] mArrUpdateExCopy = null;     //  升级数组信息：升级时要拷贝的文件集合
        public static string[] mArrUpdateExMd5 = null;      //  升级数组信息：升级时要拷贝的文件Md5集合

        //  端口命令：请求为奇数，回应为请求加一
        public enum enPortCommand
        {
            FileListRequest = 1,    //  文件列表请求，回应2
            FileRequest = 3         //  文件请求，回应4
        }

        [Serializable]
        public struct AnswerHead
        {
            /// <summary>
            /// This field is Int16 while the enum's underlying type is int, so storing a command
            /// needs an explicit cast.
            /// </summary>
            public Int16 CmdId;
            public string CmdMsg;
            public DataTable dt;
            public long RawLength;
            public byte[] ByteForFile;
        }

        [Serializable]
        public struct RequestHead
        {
            public Int16 CmdId;
            public string CmdMsg;
            public DataSet ds;
            public long RawLength;
            public byte[] ByteForFile;
        }
    }
}
