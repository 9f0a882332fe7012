/*
 * Builds a small folder holding a root file, a subfolder file and a file excluded from hashing,
 * then lists it with GetLocalFileListInfo against an empty schema and checks the rows,
 * directories, hashes, times and the exclusion marker.
 */
using System;
using System.Data;
using System.IO;
using System.Security.Cryptography;
using Jalnero.Lib.SvrUpdShare;
using Xunit;

namespace DfClient.Tests
{
    public class clsFunctionTests
    {
        [Fact]
        public void GetLocalFileListInfo_ListsEveryFileInTheServersForm()
        {
            string strPath = Path.Combine(Path.GetTempPath(), "dfl_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(strPath, "sub"));
            File.WriteAllText(Path.Combine(strPath, "a.txt"), "abc");
            File.WriteAllText(Path.Combine(strPath, "sub", "b.txt"), "b");
            File.WriteAllText(Path.Combine(strPath, "sub", "user.cfg"), "local");
            // mArrUpdateExMd5 is static, so this setting also holds for every later call in the
            // same process.
            clsUpdPublicShare.mArrUpdateExMd5 = new string[] { "user.cfg" };

            DataTable dt = clsFunction.GetLocalFileListInfo(strPath, new DataTable("FileList"));

            Assert.Equal(3, dt.Rows.Count);
            DataRow drA = dt.Select("uFileDirectory='' and uFileName='a.txt'")[0];
            // 97, 98, 99 are the bytes WriteAllText wrote for abc, since it uses UTF-8 without a
            // byte order mark.
            string strMd5 = BitConverter.ToString(MD5.Create().ComputeHash(new byte[] { 97, 98, 99 })).Replace("-", "");
            Assert.Equal(strMd5, drA["uFileMd5"]);
            Assert.Equal(File.GetLastWriteTime(Path.Combine(strPath, "a.txt")).ToString(), drA["uFileUpDtime"]);
            // Root files get an empty directory, and subfolder files get a leading backslash.
            Assert.Single(dt.Select("uFileDirectory='\\sub' and uFileName='b.txt'"));
            Assert.Equal("@@@@@@@@", dt.Select("uFileName='user.cfg'")[0]["uFileMd5"]);
            Directory.Delete(strPath, true);
        }
    }
}
