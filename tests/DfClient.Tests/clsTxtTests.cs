/*
 * Exercises clsTxt's text-file helpers in a temporary folder of their own: writing and appending
 * lines, saving a position and named nodes, importing lines into a table or string, cutting items
 * between markers, appending to logs, and dumping messages, tables and datasets. The dump files
 * land in the current working directory, so the last test deletes them itself.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using Jalnero.Lib.Utility.FileHelper;
using Xunit;

namespace DfClient.Tests
{
    // Paths are joined with '\' as the library does (MONO_IOMAP=all maps them).
    public class clsTxtTests : IDisposable
    {
        private readonly string mStrDir = Path.Combine(Path.GetTempPath(), "dftxt_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(mStrDir)) Directory.Delete(mStrDir, true);
        }

        [Fact]
        public void WriteToTxt_CreatesTheMissingFolder_ThenReadFromTxtReadsTheLines()
        {
            // sub does not exist yet, so the first write must create it.
            string strFile = mStrDir + "\\sub\\a.txt";

            clsTxt.WriteToTxt(strFile, false, "line1");
            // The second call appends in ASCII; every line written ends in CRLF.
            clsTxt.WriteToTxt(strFile, true, "line2", "ASCII");
            // Appending to a file that does not exist yet creates it.
            clsTxt.WriteToTxt(mStrDir + "\\b.txt", true, "line1");

            Assert.Equal("line1\r\nline2\r\n", clsTxt.ReadFromTxt(strFile));
            Assert.Equal("line1\r\n", clsTxt.ReadFromTxt(mStrDir + "\\b.txt"));
        }

        [Fact]
        public void PositionAndNodeFiles_WriteOnlyWhereTheyExist_NegativesBecomeZero()
        {
            string strFile = mStrDir + "\\pos.txt";
            // Writing a position to a missing file returns empty and creates no file.
            Assert.Equal("", clsTxt.WritePositionToTxt(strFile, 5, 6));
            Assert.False(File.Exists(strFile));
            clsTxt.WriteToTxt(strFile, false, "");

            // A negative coordinate is stored as 0, so -3,7 reads back as 0,7.
            clsTxt.WritePositionToTxt(strFile, -3, 7);
            Assert.Equal(new Point(0, 7), clsTxt.ReadPositionFromTxt(strFile));
            File.WriteAllText(strFile, "-1,-2");
            // Negatives are also clamped on reading: a file holding -1,-2 gives 0,0.
            Assert.Equal(new Point(0, 0), clsTxt.ReadPositionFromTxt(strFile));

            clsTxt.WriteNodeToTxt(strFile, "Server", "10.0.0.1");
            Assert.Equal("10.0.0.1", clsTxt.ReadNodeFromTxt(strFile, "Server"));
            Assert.Equal("", clsTxt.ReadNodeFromTxt(strFile, "Port"));
            File.WriteAllText(strFile, "Port = 8731");
            // Spaces around = are trimmed when a node is read.
            Assert.Equal("8731", clsTxt.ReadNodeFromTxt(strFile, "Port"));
        }

        [Fact]
        public void ImportAndItemList_DropOrKeepBlankLines_AndCutBetweenMarkers()
        {
            string strFile = mStrDir + "\\items.txt";
            // The text has four lines: the first with spaces around it, then a blank line,
            // name=[pc1] and other.
            clsTxt.WriteToTxt(strFile, false, " ip=[1.2.3.4] \r\n\r\nname=[pc1]\r\nother");

            // true drops the blank line, giving 3 rows; false keeps it, giving 4.
            Assert.Equal(3, clsTxt.ImportToDT(strFile, true).Rows.Count);
            Assert.Equal(4, clsTxt.ImportToDT(strFile, false).Rows.Count);
            // The string import trims the first line's spaces, keeps the blank line and ends every
            // line with CRLF.
            Assert.Equal("ip=[1.2.3.4]\r\n\r\nname=[pc1]\r\nother\r\n", clsTxt.ImportToString(strFile, false));
            // Only text between [ and ] is kept, one item per line; a line without markers adds
            // nothing.
            Assert.Equal("1.2.3.4\r\npc1\r\n", clsTxt.GetItemList(strFile, "[", "]"));
        }

        [Fact]
        public void WriteLogTxt_AppendsOnlyToALogThatExists()
        {
            // The log is missing, so nothing is written and this message is lost.
            clsTxt.WriteLogTxt(mStrDir, "log.txt", "Main", "lost");
            Assert.False(File.Exists(mStrDir + "\\log.txt"));
            clsTxt.WriteToTxt(mStrDir + "\\log.txt", false, "===== Log =====");

            clsTxt.WriteLogTxt(mStrDir, "log.txt", "Main", "kept");

            string strLog = clsTxt.ReadFromTxt(mStrDir + "\\log.txt");
            Assert.StartsWith("===== Log =====", strLog);
            Assert.Contains("Method Name: Main", strLog);
            Assert.Contains("kept", strLog);
        }

        [Fact]
        public void OutputFiles_AreWrittenAndOpenedWithNotepad()
        {
            // A fresh id keeps these working-directory file names from colliding with other runs.
            string strId = Guid.NewGuid().ToString("N");
            DataTable dt = new DataTable("T1");
            dt.Columns.Add("uName");
            dt.Rows.Add("pc1");
            DataSet ds = new DataSet();
            ds.Tables.Add(dt);

            clsTxt.OutputFileMsg(strId, "Title", "Content");
            clsTxt.OutputTable(strId, dt);
            clsTxt.OutputDataset(strId, ds);
            // An empty table and an empty dataset still produce files; the dataset file reports
            // zero tables.
            clsTxt.OutputTable(strId + "e", new DataTable());
            clsTxt.OutputDataset(strId + "e", new DataSet());

            Assert.Contains("Content", File.ReadAllText("ErrorInfo" + strId + ".txt"));
            Assert.Contains("0-- uName --> pc1", File.ReadAllText("OutputTable" + strId + ".txt"));
            // The dataset file lists each table with its row count, here T1 with 1.
            Assert.Contains("0-- T1 --> 1", File.ReadAllText(strId + ".txt"));
            Assert.Contains("Table Counts:  0", File.ReadAllText(strId + "e.txt"));
            foreach (string strFile in new string[] { "ErrorInfo" + strId + ".txt", "OutputTable" + strId + ".txt", strId + ".txt", "OutputTable" + strId + "e.txt", strId + "e.txt" }) File.Delete(strFile);
        }
    }
}
