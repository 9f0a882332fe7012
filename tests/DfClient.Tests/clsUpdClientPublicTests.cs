/*
 * Tests the update client's file rules and its network paths against a scratch folder made fresh
 * for each test under Application.StartupPath. The constructor creates the folder and sets the
 * shared protected-name list, and Dispose removes the folder, so every test starts from an empty
 * folder. The FileList helper builds the two-column table that the recycle and tmp cleanup methods
 * take, with each row pointing into that folder. The network test stands up a loopback peer and
 * points the settings file at it, so the client under test connects to it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading.Tasks;
using System.Windows.Forms;
using Jalnero.Lib.BaseShareSec.ModuleBase.FileUpdateModule;
using Jalnero.Lib.SvrUpdClient;
using Jalnero.Lib.SvrUpdShare;
using Xunit;

namespace DfClient.Tests
{
    // The rules the update rests on; they work in a folder under the program's StartupPath.
    public class clsUpdClientPublicTests : IDisposable
    {
        /// <summary>
        /// Starts with a backslash so that it can serve both as the relative uFileDirectory in
        /// FileList rows and, joined to StartupPath, as the folder on disk; the GUID keeps each
        /// test instance's folder separate.
        /// </summary>
        private readonly string mStrDir = "\\dfrule_" + Guid.NewGuid().ToString("N");
        private readonly string mStrPath;

        public clsUpdClientPublicTests()
        {
            // The rows keep the backslash form, while the real path swaps in the platform
            // separator so that Directory.CreateDirectory also works off Windows.
            mStrPath = Application.StartupPath + mStrDir.Replace('\\', Path.DirectorySeparatorChar);
            Directory.CreateDirectory(mStrPath);
            // A static shared by every test: any file or folder name containing "keep" counts as
            // protected in these tests.
            clsUpdPublicShare.mArrUpdateExCopy = new string[] { "keep" };
        }

        public void Dispose()
        {
            Directory.Delete(mStrPath, true);
        }

        private string NewFile(string strName, string strText)
        {
            File.WriteAllText(Path.Combine(mStrPath, strName), strText);
            return Path.Combine(mStrPath, strName);
        }

        private DataTable FileList(params string[] strNames)
        {
            DataTable dt = new DataTable("FileList");
            dt.Columns.Add("uFileDirectory");
            dt.Columns.Add("uFileName");
            foreach (string strName in strNames) dt.Rows.Add(mStrDir, strName);
            return dt;
        }

        [Fact]
        public void FilesRecycle_DeletesOnlyFilesTheServerLacks_UnlessExCopyProtectsThem()
        {
            NewFile("gone.txt", "x");
            NewFile("listed.txt", "x");
            NewFile("my.keep", "x");

            clsUpdClientPublic.FilesRecycle(FileList("gone.txt", "listed.txt", "my.keep"), FileList("listed.txt"));

            Assert.False(File.Exists(Path.Combine(mStrPath, "gone.txt")));
            Assert.True(File.Exists(Path.Combine(mStrPath, "listed.txt")));
            Assert.True(File.Exists(Path.Combine(mStrPath, "my.keep")));
            // The protected marker also holds when it appears in a folder of the path, not only in
            // the file name.
            Assert.False(clsUpdClientPublic.IsDoUpdate(mStrDir + "\\sub.keep\\a.txt"));
        }

        [Fact]
        public void FileDelete_KeepsAProtectedName_AndRethrowsAFailedDelete()
        {
            string strKeep = NewFile("user.keep", "x");

            // Given the backslash form the rows use, a protected file reports success but stays on
            // disk.
            Assert.True(clsUpdClientPublic.FileDelete(strKeep.Replace(Path.DirectorySeparatorChar, '\\')));
            Assert.True(File.Exists(strKeep));
            Assert.True(clsUpdClientPublic.FileDelete(NewFile("a.txt", "x")));
            Assert.False(File.Exists(Path.Combine(mStrPath, "a.txt")));
            Directory.CreateDirectory(Path.Combine(mStrPath, "adir"));
            // A path naming a folder makes the delete fail, and the exception reaches the caller
            // rather than turning into a false result.
            Assert.ThrowsAny<Exception>(() => clsUpdClientPublic.FileDelete(Path.Combine(mStrPath, "adir")));
        }

        [Fact]
        public void TmpFilesDelete_DeletesOnlyNamesThatBeginWithTheTmpMarker()
        {
            NewFile("tmp_a.txt", "x");
            NewFile("my_tmp_notes.txt", "x");
            clsUpdClientPublic.mFileListClient = FileList("tmp_a.txt", "my_tmp_notes.txt");

            clsUpdClientPublic.TmpFilesDelete();

            Assert.False(File.Exists(Path.Combine(mStrPath, "tmp_a.txt")));
            Assert.True(File.Exists(Path.Combine(mStrPath, "my_tmp_notes.txt")));
        }

        [Fact]
        public void TransactFile_PromotesEveryTmpFileOnSuccess_LogsOneItCannotPromote_AndRemovesThemOnFailure()
        {
            clsUpdClientPublic.mCurAPPName = "DfClient";
            // The log name is the app name set above plus "Log.txt"; emptying the log first means
            // the Contains check below can only match this run's entry.
            string strLog = Path.Combine(Application.StartupPath, "DfClientLog.txt");
            File.WriteAllText(strLog, "");
            NewFile("a.txt", "old");
            NewFile("tmp_a.txt", "new");
            NewFile("tmp_b.txt", "new");
            NewFile("tmp_c.txt", "new");
            // A folder named c.txt blocks tmp_c.txt from being promoted, which is what forces the
            // logged failure while a and b still succeed.
            Directory.CreateDirectory(Path.Combine(mStrPath, "c.txt"));

            clsUpdClientPublic.TransactFile(true, mStrPath);

            Assert.Equal("new", File.ReadAllText(Path.Combine(mStrPath, "a.txt")));
            Assert.Equal("new", File.ReadAllText(Path.Combine(mStrPath, "b.txt")));
            Assert.Equal(4, clsUpdClientPublic.probar_Value);
            Assert.Contains("Method Name: TransactFile", File.ReadAllText(strLog));
            File.Delete(strLog);
            // A fresh tmp file for the failure pass: with false, it must be dropped and must not
            // replace a.txt.
            NewFile("tmp_a.txt", "newer");

            clsUpdClientPublic.TransactFile(false, mStrPath);

            Assert.Equal("new", File.ReadAllText(Path.Combine(mStrPath, "a.txt")));
            // Also covers tmp_c.txt left over from the blocked promotion.
            Assert.Empty(Directory.GetFiles(mStrPath, "tmp_*"));
        }

        [Fact]
        public void WebService_WithoutItsEndpointSetting_IsReportedClosed_OrGivesTheRealError()
        {
            // the test host's App.config names no BasicHttpBinding_IFactory endpoint
            Assert.Equal("WebServiceClosed", clsFactoryClient.GetUpdateVersion());
            Assert.Throws<InvalidOperationException>(() => clsFactoryClient.GetUpdateFileList());
        }

        [Fact]
        public void TcpAnswers_OfAnotherTypeThanAnswerHead_AreRefused()
        {
            // a peer on the settings' ServerIP and UpdatePort that answers each connection with a list, not an AnswerHead
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            List<TcpClient> peers = new List<TcpClient>();
            listener.Start();
            int iPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            string strSetting = Path.Combine(Application.StartupPath, "DfAppSetting.xml");
            File.WriteAllText(strSetting, "<DfAppSetting><Setting><ServerIP>127.0.0.1</ServerIP><UpdatePort>" + iPort + "</UpdatePort></Setting></DfAppSetting>");
            Task server = Task.Run(() =>
            {
                // Exactly two connections are served, one for each call under test below.
                for (int i = 0; i < 2; i++)
                {
                    peers.Add(listener.AcceptTcpClient());
                    new BinaryFormatter().Serialize(peers[i].GetStream(), new ArrayList { "a" });
                }
            });
            try
            {
                clsUpdClientPublic.mFileListXml = new DataTable();
                // An unconnected client; GetServerFileListInfo is expected to connect through the
                // settings itself.
                clsUpdClientTcp.m_client = new TcpClient();
                Assert.Throws<SerializationException>(() => clsUpdClientPublic.GetServerFileListInfo());

                clsUpdClientTcp.m_client = new TcpClient();
                clsUpdClientTcp.m_client.Connect(IPAddress.Loopback, iPort);
                clsUpdClientTcp.m_NetworkStream = clsUpdClientTcp.m_client.GetStream();
                Assert.Throws<SerializationException>(() => clsUpdClientTcp.TransactAnswerCommand());
            }
            finally
            {
                // The wait is bounded so that a call that never connects cannot hang the test run.
                server.Wait(10000);
                clsUpdClientTcp.m_client.Close();
                peers.ForEach(p => p.Close());
                listener.Stop();
                File.Delete(strSetting);
            }
        }
    }
}
