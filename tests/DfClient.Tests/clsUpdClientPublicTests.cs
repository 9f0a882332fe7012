using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Jalnero.Lib.BaseShareSec.ModuleBase.FileUpdateModule;
using Jalnero.Lib.SvrUpdShare;
using Xunit;

namespace DfClient.Tests
{
    // The rules the update rests on; they work in a folder under the program's StartupPath.
    public class clsUpdClientPublicTests : IDisposable
    {
        private readonly string mStrDir = "\\dfrule_" + Guid.NewGuid().ToString("N");
        private readonly string mStrPath;

        public clsUpdClientPublicTests()
        {
            mStrPath = Application.StartupPath + mStrDir.Replace('\\', Path.DirectorySeparatorChar);
            Directory.CreateDirectory(mStrPath);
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
            Assert.False(clsUpdClientPublic.IsDoUpdate(mStrDir + "\\sub.keep\\a.txt"));
        }

        [Fact]
        public void FileDelete_KeepsAProtectedName_AndRethrowsAFailedDelete()
        {
            string strKeep = NewFile("user.keep", "x");

            Assert.True(clsUpdClientPublic.FileDelete(strKeep.Replace(Path.DirectorySeparatorChar, '\\')));
            Assert.True(File.Exists(strKeep));
            Assert.True(clsUpdClientPublic.FileDelete(NewFile("a.txt", "x")));
            Assert.False(File.Exists(Path.Combine(mStrPath, "a.txt")));
            Directory.CreateDirectory(Path.Combine(mStrPath, "adir"));
            Assert.ThrowsAny<Exception>(() => clsUpdClientPublic.FileDelete(Path.Combine(mStrPath, "adir")));
        }

        [Fact]
        public void TransactFile_PromotesEveryTmpFileOnSuccess_AndRemovesThemOnFailure()
        {
            clsUpdClientPublic.mCurAPPName = "DfClient";
            NewFile("a.txt", "old");
            NewFile("tmp_a.txt", "new");
            NewFile("tmp_b.txt", "new");

            clsUpdClientPublic.TransactFile(true, mStrPath);

            Assert.Equal("new", File.ReadAllText(Path.Combine(mStrPath, "a.txt")));
            Assert.Equal("new", File.ReadAllText(Path.Combine(mStrPath, "b.txt")));
            NewFile("tmp_a.txt", "newer");

            clsUpdClientPublic.TransactFile(false, mStrPath);

            Assert.Equal("new", File.ReadAllText(Path.Combine(mStrPath, "a.txt")));
            Assert.Empty(Directory.GetFiles(mStrPath, "tmp_*"));
        }
    }
}
