/*
 * Exercises clsIni's INI reading and writing by section and key, and the DfAppProfile helpers that
 * create DfAppProfile.ini in a given folder with a default value. Each instance uses its own
 * temporary folder, which Dispose removes if it exists.
 */
using System;
using System.IO;
using Jalnero.Lib.Utility.FileHelper;
using Xunit;

namespace DfClient.Tests
{
    // Through the kernel32 stand-in of stubs/ (libkernel32.so beside the library).
    public class clsIniTests : IDisposable
    {
        private readonly string mStrDir = Path.Combine(Path.GetTempPath(), "dfini_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(mStrDir)) Directory.Delete(mStrDir, true);
        }

        [Fact]
        public void WriteINI_AddsAndReplacesKeysBySection_GetINIReadsThem()
        {
            Directory.CreateDirectory(mStrDir);
            // The path is joined with a backslash, as the library's callers do.
            string strFile = mStrDir + "\\app.ini";

            clsIni.WriteINI("Server", "IP", "127.0.0.1", strFile);
            clsIni.WriteINI("Client", "IP", "127.0.0.2", strFile);
            // This write must replace the first Server IP, not add a second key, while leaving the
            // Client section alone.
            clsIni.WriteINI("Server", "IP", "localhost", strFile);

            Assert.Equal("localhost", clsIni.GetINI("Server", "IP", strFile));
            Assert.Equal("127.0.0.2", clsIni.GetINI("Client", "IP", "", strFile));
            // A missing key reads as empty when no default is given, and as the default otherwise.
            Assert.Equal("", clsIni.GetINI("Server", "Port", strFile));
            Assert.Equal("8731", clsIni.GetINI("Server", "Port", "8731", strFile));
        }

        [Fact]
        public void DfAppProfile_CreatesTheProfileWithTheDefault_ThenKeepsWhatIsWritten()
        {
            // Nothing creates mStrDir in this test, so this read must create the profile itself,
            // holding the default.
            Assert.Equal("1.0", clsIni.DfAppProfileRead("UpdateVersion", "1.0", mStrDir));
            Assert.Contains("UpdateVersion=1.0", File.ReadAllText(Path.Combine(mStrDir, "DfAppProfile.ini")));

            clsIni.DfAppProfileWrite("UpdateVersion", "2.0", mStrDir);

            Assert.Equal("2.0", clsIni.DfAppProfileRead("UpdateVersion", "1.0", mStrDir));
            // The profile keeps its values under the UserProfile section of DfAppProfile, so plain
            // GetINI reads them too.
            Assert.Equal("2.0", clsIni.GetINI("UserProfile", "UpdateVersion", "", "DfAppProfile", mStrDir));
            Assert.Equal("x", clsIni.DfAppProfileRead("Other", "x", mStrDir));
        }
    }
}
