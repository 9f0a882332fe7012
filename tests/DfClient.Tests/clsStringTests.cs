/*
 * Pins clsString's results on small inputs: splitting on a multi-character separator, field names
 * after a prefix, substring helpers that clamp out-of-range positions, cutting text between
 * markers, padding and wrapping, building filter clauses, and detecting CJK characters.
 */
using Jalnero.Lib.Utility.DataTypeHelper;
using Xunit;

namespace DfClient.Tests
{
    public class clsStringTests
    {
        [Fact]
        public void USplit_SplitsOnAWholeSeparator_KeepsInnerEmptyParts_DropsTheTrailingOne()
        {
            // a::::b:: splits into a, the empty part between the two :: separators, and b; the
            // trailing separator adds no part. An empty input gives null rather than an empty
            // array.
            Assert.Equal(new string[] { "a", "", "b" }, clsString.USplit("a::::b::", "::"));
            Assert.Null(clsString.USplit("", ","));
            Assert.Equal("Name", clsString.GetFieldName("txt_Name"));
            // Only the prefix before the first underscore is dropped; a name without an underscore
            // is returned as is.
            Assert.Equal("Name_txt_Old", clsString.GetFieldName("txt_Name_txt_Old"));
            Assert.Equal("Name", clsString.GetFieldName("Name"));
            Assert.Equal(1, clsString.GetIndexArr(new string[] { "a", "b" }, "b"));
            Assert.Equal(-1, clsString.GetIndexArr(new string[] { "a", "b" }, "c"));
        }

        [Fact]
        public void SubstringHelpers_CutByPositionAndByMarkers()
        {
            // A start past the end gives empty, and a length running past the end is clamped.
            Assert.Equal("cd", clsString.USubstring("abcd", 2, 10));
            Assert.Equal("", clsString.USubstring("abcd", 5, 1));
            Assert.Equal("ab", clsString.Uleft("abcd", 2));
            Assert.Equal("abcd", clsString.URight("abcd", 9));
            // With no end marker, the given count of characters after the start marker is taken.
            // With an end marker, the cut ends at it, whether the count is 0 or too short. A
            // missing start marker gives empty.
            Assert.Equal("12", clsString.GetSubString("ip=12 'x", "ip=", 2));
            Assert.Equal("1.2.3.4", clsString.GetSubString("您的IP是：[1.2.3.4] 来自", "[", 200, "]"));
            Assert.Equal("abc", clsString.GetSubString("abc]def", "", 0, "]"));
            Assert.Equal("abc", clsString.GetSubString("abc]def", "", 5, "]"));
            Assert.Equal("de", clsString.GetSubString("abc]def", "]", 2, ""));
            Assert.Equal("", clsString.GetSubString("abc", "x", 0, "c"));
            Assert.Equal("12", clsString.GetSubStringA("a=12;b", "a=", 10, ";"));
            Assert.Equal("b", clsString.GetSubStringA("a=b", "a=", 10, ""));
        }

        [Fact]
        public void Formatting_PadsCountsAndWraps()
        {
            Assert.Equal("007", clsString.IntToString(7, 3));
            // Text is cut into groups of 3 joined by " - ", and a shorter last group is kept.
            Assert.Equal("abc - def - g", clsString.WrapStr("abcdefg", "3"));
            Assert.Equal("abc - def", clsString.WrapStr("abcdef", "3"));
            Assert.Equal("ab**", clsString.FillSpaces("ab", 4, "*"));
            Assert.Equal("abcde", clsString.FillSpaces("abcde", 4, "*"));
            // Each item ends with a newline, and every item after the first starts with ^.
            Assert.Equal("a\n^b\n", clsString.ArrayToString(new string[] { "a", "b" }));
            Assert.Equal("03", clsString.EnToNumber("C"));
            Assert.Equal("C", clsString.NumberToEn("03"));
        }

        [Fact]
        public void GetSearchStr_UsesLikeForAPattern_AndQuotesTheValue()
        {
            Assert.Equal(" and uName like 'ab%'", clsString.GetSearchStr("uName", "ab%"));
            // The field name is trimmed, a value containing % gets like instead of =, and a single
            // quote is doubled.
            Assert.Equal(" and uName like '%o''k%'", clsString.GetSearchStr("uName ", "%o'k%"));
            Assert.Equal(" and uName = 'ab'", clsString.GetSearchStr("uName", "ab"));
            // An empty value adds no clause at all.
            Assert.Equal("", clsString.GetSearchStr("uName", ""));
        }

        [Fact]
        public void IsChineseLetter_TellsCjkFromOtherLetters()
        {
            // The index picks the character to test, and an empty string gives false rather than
            // throwing.
            Assert.True(clsString.IsChineseLetter("a中", 1));
            Assert.False(clsString.IsChineseLetter("a中", 0));
            Assert.False(clsString.IsChineseLetter("", 0));
        }
    }
}
