using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Xunit;

namespace DfClient.Tests
{
    // Runs DfClient.exe as its users do, in a temporary copy of its output folder, against the
    // stand-in server of stubs/ (the ports of DfClient's settings: one test at a time).
    public class DfClientRunTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so the new GUID gives each test its own
        /// folders.
        /// </summary>
        private readonly string mStrRoot = Path.Combine(Path.GetTempPath(), "dfrun_" + Guid.NewGuid().ToString("N"));
        private readonly string mStrClient, mStrServer;
        private Process mServer;

        public DfClientRunTests()
        {
            mStrClient = Path.Combine(mStrRoot, "client");
            mStrServer = Path.Combine(mStrRoot, "server");
            // Creating server\sub also creates server itself.
            Directory.CreateDirectory(Path.Combine(mStrServer, "sub"));
            Directory.CreateDirectory(mStrClient);
            foreach (string strFile in Directory.GetFiles(GetDir("DfClientDir")))
            {
                File.Copy(strFile, Path.Combine(mStrClient, Path.GetFileName(strFile)));
            }
            // the StartApp program of the settings: records the arguments it was started with
            File.WriteAllText(Path.Combine(mStrClient, "DfApp.exe"), "#!/bin/sh\necho \"$@\" > \"$(dirname \"$0\")/started.txt\"\n");
            // The script records its arguments in started.txt beside itself. It must be executable
            // for the client to start it, and WaitForExit makes sure chmod has finished before any
            // test runs.
            Process.Start("chmod", "+x \"" + Path.Combine(mStrClient, "DfApp.exe") + "\"").WaitForExit();
        }

        public void Dispose()
        {
            // mServer stays null when a test never calls StartServer, as in the no-server test.
            if (mServer != null && !mServer.HasExited)
            {
                mServer.Kill();
                mServer.WaitForExit();
            }
            Directory.Delete(mStrRoot, true);
        }

        private static string GetDir(string strKey)
        {
            return typeof(DfClientRunTests).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == strKey).Value;
        }

        private string ClientFile(string strName) { return File.ReadAllText(Path.Combine(mStrClient, strName)); }

        private void StartServer(string strOption)
        {
            // The server gets version 2.0, an ExCopy list naming the client's own files plus
            // local.keep, and user.cfg as the ExMd5 fragment. strOption is appended as is: ""
            // selects the web service path and --tcp the TCP path.
            ProcessStartInfo psi = new ProcessStartInfo("mono", "DfWsServer.exe \"" + mStrServer + "\" 2.0 --excopy \"DfClient;SvrUpd;DfApp;libkernel32;started.txt;local.keep\" --exmd5 user.cfg " + strOption);
            psi.WorkingDirectory = GetDir("DfWsServerDir");
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            mServer = Process.Start(psi);
            // The server prints its ready line only after opening both the web service and the TCP
            // listener, so blocking on this read keeps the client from starting too early.
            Assert.StartsWith("DfWsServer ready", mServer.StandardOutput.ReadLine());
        }

        // from the client's folder, or another working folder; DfApp is to be started unless bStartFails
        private string RunClient(string strWorkDir = null, bool bStartFails = false)
        {
            // Removing the old started.txt keeps a leftover from an earlier run from passing the
            // check below.
            File.Delete(Path.Combine(mStrClient, "started.txt"));
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + Path.Combine(mStrClient, "DfClient.exe") + "\" a1 b2");
            psi.WorkingDirectory = strWorkDir ?? mStrClient;
            psi.UseShellExecute = false;
            // MONO_IOMAP=all lets the client's backslash paths resolve on a Unix filesystem.
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process p = Process.Start(psi))
            {
                // The client gets two minutes; a hung client is killed and the assertion shows its
                // log.
                bool bEnded = p.WaitForExit(120000);
                if (!bEnded) p.Kill();
                Assert.True(bEnded, "DfClient did not end: " + ClientFile("DfClientLog.txt"));
            }
            if (bStartFails) return ClientFile("DfClientLog.txt");
            // The app may still be starting, so this polls up to 50 times at 100 ms intervals,
            // about five seconds in all, for started.txt.
            for (int i = 0; i < 50 && !File.Exists(Path.Combine(mStrClient, "started.txt")); i++) Thread.Sleep(100);
            Assert.Equal(" a1 b2", " " + ClientFile("started.txt").Trim());
            return ClientFile("DfClientLog.txt");
        }

        // server: changed, new and subfolder files; client: a changed file, one the server lacks,
        // one protected by ExCopy and one by ExMd5
        private void UpdateFolders(string strOption)
        {
            File.WriteAllText(Path.Combine(mStrServer, "a.txt"), "server a");
            File.SetLastWriteTime(Path.Combine(mStrServer, "a.txt"), new DateTime(2020, 1, 2, 3, 4, 5));
            File.WriteAllText(Path.Combine(mStrServer, "new.txt"), "server new");
            File.WriteAllText(Path.Combine(mStrServer, "sub", "s.txt"), "server sub");
            // user.cfg matches the --exmd5 fragment, so both lists carry the marker instead of a
            // hash, and the client's differing copy must survive.
            File.WriteAllText(Path.Combine(mStrServer, "sub", "user.cfg"), "server cfg");
            Directory.CreateDirectory(Path.Combine(mStrClient, "sub"));
            File.WriteAllText(Path.Combine(mStrClient, "a.txt"), "client a");
            File.WriteAllText(Path.Combine(mStrClient, "old.txt"), "client old");
            // local.keep is in the ExCopy list and missing on the server, so it is kept; old.txt
            // is also missing on the server but not excluded, so it must be deleted.
            File.WriteAllText(Path.Combine(mStrClient, "local.keep"), "client keep");
            File.WriteAllText(Path.Combine(mStrClient, "sub", "user.cfg"), "client cfg");
            StartServer(strOption);

            string strLog = RunClient();

            Assert.Equal("server a", ClientFile("a.txt"));
            Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5), File.GetLastWriteTime(Path.Combine(mStrClient, "a.txt")));
            Assert.Equal("server new", ClientFile("new.txt"));
            Assert.Equal("server sub", ClientFile(Path.Combine("sub", "s.txt")));
            Assert.False(File.Exists(Path.Combine(mStrClient, "old.txt")));
            Assert.Equal("client keep", ClientFile("local.keep"));
            Assert.Equal("client cfg", ClientFile(Path.Combine("sub", "user.cfg")));
            Assert.Empty(Directory.GetFiles(mStrClient, "tmp_*", SearchOption.AllDirectories));
            Assert.Contains("UpdateVersion=2.0", ClientFile("DfAppProfile.ini"));
            Assert.Contains("共1个文件，成功删除1个.", strLog);
        }

        [Fact]
        public void WebServiceUpdate_BringsTheFolderInLine_ThenASecondRunDownloadsNothing()
        {
            UpdateFolders("");
            Assert.Contains("共4个文件要更新，成功3个.", ClientFile("DfClientLog.txt"));

            // The second run starts from mStrRoot rather than the client folder, and it must still
            // list four files but download none.
            Assert.Contains("共4个文件要更新，成功0个.", RunClient(mStrRoot));
        }

        [Fact]
        public void TcpUpdate_WhenTheWebServiceListIsEmpty_BringsTheFolderInLine()
        {
            UpdateFolders("--tcp");
        }

        [Fact]
        public void NoServer_LogsAndExits_AndStillStartsTheApp_OrLogsWhyItCouldNot()
        {
            // No server is running, yet RunClient still requires started.txt, so the client must
            // log the failure and start DfApp anyway.
            Assert.Contains("WebService服务器连接失败,退出!", RunClient());

            // Removing execute permission makes starting DfApp fail. bStartFails skips the
            // started.txt check, and the log must name the exception instead.
            Process.Start("chmod", "-x \"" + Path.Combine(mStrClient, "DfApp.exe") + "\"").WaitForExit();
            Assert.Contains("System.ComponentModel.Win32Exception", RunClient(null, true));
        }
    }
}
