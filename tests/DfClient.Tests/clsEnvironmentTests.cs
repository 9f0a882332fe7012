/*
 * Checks clsEnvironment's helpers against the running machine and process. It covers the host name
 * and IPv4 address compared with Dns, address selection from a host entry, the search for another
 * running copy of a program, the path helpers for web and program roots, and which form names
 * count as MDI. One test runs GetRootPath inside a new AppDomain named like an exe and passes the
 * result back through domain data.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Jalnero.Lib.Utility.SystemWinHelper;
using Xunit;

namespace DfClient.Tests
{
    public class clsEnvironmentTests
    {
        [Fact]
        public void HostAndAddresses_AreThisMachines_SelectIpFromStringPicksTheGivenOne()
        {
            Assert.Equal(Dns.GetHostName(), clsEnvironment.GetHostName());
            // First throws if the machine has no IPv4 address, so the test needs one.
            IPAddress ipv4 = Dns.GetHostEntry(Dns.GetHostName()).AddressList.First(a => a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork);
            Assert.Equal(ipv4.ToString(), clsEnvironment.GetHostIP());

            IPHostEntry host = new IPHostEntry();
            host.AddressList = new IPAddress[] { IPAddress.Parse("::1"), IPAddress.Loopback };
            Assert.Equal(IPAddress.Loopback, clsEnvironment.SelectIpFromString(host, "127.0.0.1"));
            Assert.Null(clsEnvironment.SelectIpFromString(host, "127.0.0.2"));
        }

        [Fact]
        public void IsRunningInstance_NeedsAWindowsExePath_AndFindsNoOtherCopyOfThisProcess()
        {
            // Null is expected for a path that is not a Windows exe path, for an exe that is not
            // running, and when this process has no other copy.
            Assert.Null(clsEnvironment.isRunningInstance("/usr/bin/mono"));
            Assert.Null(clsEnvironment.isRunningInstance("C:\\App\\NoSuchApp.exe"));
            Assert.Null(clsEnvironment.isRunningInstance(Process.GetCurrentProcess().ProcessName, "C:\\App\\x.exe"));
            Assert.Equal(Process.GetCurrentProcess().ProcessName, clsEnvironment.GetCurProcess());
        }

        [Fact]
        public void Paths_DropTheBinAndSubProgramFolders()
        {
            Assert.Equal("C:\\Web\\Site", clsEnvironment.WebRootPath("C:\\Web\\Site\\bin\\"));
            Assert.Equal("http://host/site", clsEnvironment.WebRootPath("http://host/site/"));
            Assert.Equal("http://host/site", clsEnvironment.WebRootPath("http://host/site/bin/"));
            Assert.Equal(Application.StartupPath, clsEnvironment.GetMainRootPath());
            Assert.True(clsEnvironment.isExistsDirectory(Application.StartupPath));
            Assert.False(clsEnvironment.isExistsDirectory(Application.StartupPath + "\\nosuchdir"));
            // When the startup path does not contain DortarenWinApp, Replace leaves it unchanged,
            // and both sides are simply the startup path.
            Assert.Equal(Application.StartupPath.Replace("DortarenWinApp", "DortarenBaseClass"), clsEnvironment.GetBaseClassPath());
        }

        [Fact]
        public void GetRootPath_OfAProgram_IsItsFolder()
        {
            // GetRootPath takes the program's folder when the domain is an .exe's, as DfClient's is
            AppDomain domain = AppDomain.CreateDomain("DfClient.exe", null, AppDomain.CurrentDomain.SetupInformation);
            // The lambda runs inside the new domain; both values are joined with | and stored
            // there so they can be read after the call.
            domain.DoCallBack(() => AppDomain.CurrentDomain.SetData("strRoot", clsEnvironment.GetRootPath() + "|" + Application.StartupPath));
            string[] strPaths = ((string)domain.GetData("strRoot")).Split('|');
            AppDomain.Unload(domain);
            // Both values come from inside the exe-named domain, so there GetRootPath must equal
            // the startup path.
            Assert.Equal(strPaths[1], strPaths[0]);
        }

        [Fact]
        public void IsMDI_Form_IsFalseOnlyForTheMainAndLoginForms()
        {
            Assert.True(clsEnvironment.isMDI_Form("frmOrder"));
            Assert.False(clsEnvironment.isMDI_Form("MainMenu"));
            Assert.False(clsEnvironment.isMDI_Form("ERP登陆"));
        }
    }
}
