// Stand-in for the update server DfWsServer, which is not part of this project.
// Serves one folder to DfClient, on localhost only:
//   - over the web service (contract namespace http://DfWsServer.dal), the five operations
//     the client calls: GetUpdateVersion, GetUpdateExCopy, GetUpdateExMd5, GetUpdateFileList
//     (made by clsFunction.GetLocalFileListInfo, as the client makes its own) and ReadByteFromFile
//     (GZip-compressed, as clsByte.Decompress reads it);
//   - over the TCP port, clsUpdPublicShare's BinaryFormatter protocol: request 1 -> answer 2
//     with the file list, request 3 (CmdMsg the path) -> answer 4 with the compressed file.
// Usage: mono DfWsServer.exe <folder> <version> [--excopy a;b] [--exmd5 a;b] [--tcp]
//   --tcp: GetUpdateFileList returns the list's columns with no rows, so DfClient takes its TCP path.
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.ServiceModel;
using Jalnero.Lib.SvrUpdShare;

namespace DfWsServer
{
    [ServiceContract(Name = "IFactory", Namespace = "http://DfWsServer.dal")]
    public interface IFactory
    {
        [OperationContract]
        DataTable GetUpdateFileList();
        [OperationContract]
        string GetUpdateVersion();
        [OperationContract]
        string[] GetUpdateExCopy();
        [OperationContract]
        string[] GetUpdateExMd5();
        [OperationContract]
        byte[] ReadByteFromFile(string strFilePath);
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class Factory : IFactory
    {
        public DataTable GetUpdateFileList()
        {
            DataTable dt = Program.GetFileList();
            if (Program.mIsTcp) dt.Rows.Clear();
            return dt;
        }
        public string GetUpdateVersion() { return Program.mVersion; }
        public string[] GetUpdateExCopy() { return Program.mExCopy; }
        public string[] GetUpdateExMd5() { return clsUpdPublicShare.mArrUpdateExMd5; }
        public byte[] ReadByteFromFile(string strFilePath) { return Program.ReadCompressed(strFilePath); }
    }

    class Program
    {
        public static string mFolder = "";
        public static string mVersion = "";
        public static string[] mExCopy = new string[0];
        public static bool mIsTcp = false;

        static void Main(string[] args)
        {
            mFolder = Path.GetFullPath(args[0]).TrimEnd(Path.DirectorySeparatorChar);
            mVersion = args[1];
            clsUpdPublicShare.mArrUpdateExMd5 = new string[0];
            for (int i = 2; i < args.Length; i++)
            {
                if (args[i] == "--tcp") mIsTcp = true;
                else if (args[i] == "--excopy") mExCopy = args[++i].Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                else if (args[i] == "--exmd5") clsUpdPublicShare.mArrUpdateExMd5 = args[++i].Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            }

            BasicHttpBinding binding = new BasicHttpBinding();
            binding.HostNameComparisonMode = HostNameComparisonMode.Exact;
            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.MaxBufferSize = int.MaxValue;
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            ServiceHost host = new ServiceHost(new Factory());
            host.AddServiceEndpoint(typeof(IFactory), binding, new Uri(ConfigurationManager.AppSettings["WebServiceAddress"]));
            host.Open();

            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(ConfigurationManager.AppSettings["UpdatePort"]));
            listener.Start();
            Console.WriteLine("DfWsServer ready: " + mFolder);
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    ServeTcp(client.GetStream());
                }
            }
        }

        public static DataTable GetFileList()
        {
            return clsFunction.GetLocalFileListInfo(mFolder, new DataTable("FileList"));
        }

        public static byte[] ReadCompressed(string strFilePath)
        {
            byte[] b = File.ReadAllBytes(mFolder + strFilePath.Replace('\\', Path.DirectorySeparatorChar));
            MemoryStream ms = new MemoryStream();
            using (GZipStream gz = new GZipStream(ms, CompressionMode.Compress))
            {
                gz.Write(b, 0, b.Length);
            }
            return ms.ToArray();
        }

        //一个连接的请求，直到客户端关闭
        static void ServeTcp(NetworkStream ns)
        {
            BinaryFormatter bf = new BinaryFormatter();
            try
            {
                while (true)
                {
                    clsUpdPublicShare.RequestHead rh = (clsUpdPublicShare.RequestHead)bf.Deserialize(ns);
                    clsUpdPublicShare.AnswerHead ah = new clsUpdPublicShare.AnswerHead();
                    ah.CmdId = (short)(rh.CmdId + 1);
                    if (rh.CmdId == (int)clsUpdPublicShare.enPortCommand.FileListRequest)
                    {
                        ah.dt = GetFileList();
                    }
                    else if (rh.CmdId == (int)clsUpdPublicShare.enPortCommand.FileRequest)
                    {
                        ah.CmdMsg = rh.CmdMsg;
                        ah.ByteForFile = ReadCompressed(rh.CmdMsg);
                        ah.RawLength = ah.ByteForFile.Length;
                    }
                    bf.Serialize(ns, ah);
                    ns.Flush();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("connection closed: " + ex.GetType().Name);
            }
        }
    }
}
