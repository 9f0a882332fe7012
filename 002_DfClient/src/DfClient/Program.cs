/*
 * Checks a web service for a newer client version and, when one is due, downloads the update
 * before launching the application. Main logs a start header, hooks the crash and exit handlers,
 * joins the arguments into mStrArgs, then runs the update only if no other copy of this executable
 * is running. Server file lists are fetched into shared static fields that the later steps read.
 * The ProcessExit handler calls StartApp with the same arguments, so the launch also happens on
 * the early exit paths.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using Jalnero.Lib.BaseShareSec.ModuleBase.FileUpdateModule;
using Jalnero.Lib.SvrUpdClient;
using Jalnero.Lib.SvrUpdShare;
using Jalnero.Lib.Utility.FileHelper;
using Jalnero.Lib.Utility.SystemWinHelper;

namespace DfClient
{
    static class Program
    {
        /// <summary>
        /// Each argument is appended with a leading space, so args {"a","b"} give " a b"; the same
        /// string goes to both CallClientFileUpd and StartApp.
        /// </summary>
        public static string mStrArgs = "";
        
        [STAThread]
        static void Main(string[] args)
        {
            clsTxt.WriteToTxt(Application.StartupPath + "\\DfClientLog.txt", false, "===== Log:" + DateTime.Now.ToString() + " =====\r\n");
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(AppDomain_UnhandledException);
            // Registering this before any Environment.Exit call means the exits at both failure
            // branches still reach StartApp.
            AppDomain.CurrentDomain.ProcessExit += new EventHandler(AppDomain_ProcessExit);
            try
            {
                if (args != null)
                {
                    for (int i = 0; i <= args.Length - 1; i++)
                    {
                        mStrArgs = mStrArgs + " " + args[i];
                    }
                }
                // A non-null result means another copy is already running; Main then skips the
                // update and simply returns.
                Process tProcess = clsEnvironment.isRunningInstance(Process.GetCurrentProcess().MainModule.FileName);
                if (tProcess == null)
                {
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    clsUpdClientPublic.mVersionServer = clsFactoryClient.GetUpdateVersion();//获取版本号
                    // The version call reports a failed connection with this fixed string instead
                    // of throwing.
                    if (clsUpdClientPublic.mVersionServer == "WebServiceClosed")
                    {
                        clsTxt.WriteLogTxt("","DfClientLog.txt", "Main", "WebService服务器连接失败,退出!");
                        Application.Exit();
                        Environment.Exit(0);
                    }
                    else
                    {
                        clsTxt.WriteLogTxt("","DfClientLog.txt", "Main", "WebService服务器连接成攻!");
                    }
                    bool bVersionValid = clsUpdClientPublic.VersionValid();
                    if (bVersionValid == true)
                    {
                        clsUpdPublicShare.mArrUpdateExCopy = clsFactoryClient.GetUpdateExCopy();
                        clsUpdPublicShare.mArrUpdateExMd5 = clsFactoryClient.GetUpdateExMd5();
                        clsUpdClientPublic.mFileListXml = clsFactoryClient.GetUpdateFileList();
                        // The server list is built first because the local scan below is given it.
                        clsUpdClientPublic.mFileListServer = clsUpdClientPublic.GetServerFileListInfo();
                        clsUpdClientPublic.mFileListClient = clsFunction.GetLocalFileListInfo(Application.StartupPath, clsUpdClientPublic.mFileListServer);
                        clsTxt.WriteLogTxt("", "DfClientLog.txt", "Main", "程序开始更新");
                        clsUpdClientPublic.CallClientFileUpd(mStrArgs);
                        // The new version is written only after CallClientFileUpd returns.
                        clsIni.DfAppProfileWrite("UpdateVersion", clsUpdClientPublic.mVersionServer);
                    }
                    else
                    {
                        clsTxt.WriteLogTxt("", "DfClientLog.txt", "Main", "程序不需要执行更新，退出!");
                        Application.Exit();
                        Environment.Exit(0);
                    }
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }

        }
        //全局异常捕捉
        static void AppDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception ex = e.ExceptionObject as Exception;
            // Thrown objects that are not Exception instances are ignored, so nothing is logged
            // and the process is not ended here.
            if (ex == null) return;
            clsTxt.WriteLogTxt("", "DfClientLog.txt", "AppDomain_UnhandledException-" + ex.TargetSite.Name, ex.Message);
            Application.Exit();
            Environment.Exit(0);
        }

        static void AppDomain_ProcessExit(object sender, EventArgs e)
        {
            try
            {
                clsTxt.WriteLogTxt("", "DfClientLog.txt", "AppDomain_ProcessExit", "System Quit!");
                // Errors from the launch are caught and logged, since nothing else can handle them
                // while the process is exiting.
                clsUpdClientPublic.StartApp(mStrArgs);
            }
            catch (Exception ex)
            {
                clsTxt.WriteLogTxt("", "DfClientLog.txt", "AppDomain_ProcessExit", ex.ToString());
            }
        }
        
    }
}
