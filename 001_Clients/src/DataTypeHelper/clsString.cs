/*
 * Static string helpers for slicing, padding, splitting, searching and building SQL and HTML
 * fragments. Many of them go through USubstring, which clamps a length that runs past the end of
 * the text. MySplit is the custom splitter behind USplit and GetFieldName. The GetSubString family
 * pulls a value out of a larger text using a start marker, an optional end marker and a maximum
 * length. The helpers keep no state, so they can be called in any order.
 */
using System;

namespace Jalnero.Lib.Utility.DataTypeHelper
{
    public class clsString
    {
        /// <summary>
        /// Returns the part of CtrlName after its first underscore, using the length of the first
        /// split item to find that point: "txt_Name_A" splits to ["txt","Name","A"], so it skips 3
        /// + 1 characters and returns "Name_A". A name without an underscore, including an empty
        /// one, comes back unchanged. A null name throws.
        /// </summary>
        public static string GetFieldName(string CtrlName)
        {
            string retStr = "";
            try
            {
                string[] strArr = clsString.USplit(CtrlName, "_");
                retStr = CtrlName.IndexOf("_") > -1 ? CtrlName.Substring(strArr[0].Length + 1) : CtrlName;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retStr;

        }

        /// <summary>
        /// Takes the first iLength characters. A null input is treated as empty and the length is
        /// clamped into 0..Length, so Uleft("abc", 10) is "abc" and a negative length gives "".
        /// </summary>
        public static string Uleft(string strInput, int iLength)
        {
            string retStr = "";
            try
            {
                if (strInput == null) strInput = "";
                if (iLength < 0) iLength = 0;
                if (iLength > strInput.Length) iLength = strInput.Length;
                retStr = clsString.USubstring(strInput, 0, iLength);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retStr;
        }

        /// <summary>
        /// Takes the last iLength characters with the same clamping as Uleft: for "abcde" and 2 it
        /// starts at 5 - 2 = 3 and returns "de".
        /// </summary>
        public static string URight(string strInput, int iLength)
        {
            string retStr = "";
            try
            {
                if (strInput == null) strInput = "";
                if (iLength < 0) iLength = 0;
                if (iLength > strInput.Length) iLength = strInput.Length;
                retStr = clsString.USubstring(strInput, strInput.Length - iLength, iLength);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retStr;
        }

        /// <summary>
        /// Returns the zero-based position of the first match, or -1 when strSearch is absent. A
        /// null strInput or strSearch throws.
        /// </summary>
        public static int UInStr(string strInput, string strSearch)
        {
            int iReturn = -1;
            try
            {
                iReturn = strInput.IndexOf(strSearch);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return iReturn;
        }

        /// <summary>
        /// Substring that tolerates a length running past the end: for "abc", 1, 10 the length is
        /// cut to 3 - 1 = 2 and "bc" is returned. A start at or beyond the end yields "", but a
        /// negative start or length still throws from Substring.
        /// </summary>
        public static string USubstring(string strInput, int iStart, int iLength)
        {
            string strReturn = "";
            try
            {
                if (iStart > strInput.Length) return "";
                int ilen = iLength;
                if (ilen > strInput.Length - iStart) ilen = strInput.Length - iStart;
                strReturn = strInput.Substring(iStart, ilen);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return strReturn;
        }

        /// <summary>
        /// Returns null, not an empty array, for a null or empty input or separator, as MySplit
        /// does.
        /// </summary>
        public static string[] USplit(string strInput, string strS)
        {
            string[] retStr = null;
            try
            {
                retStr = clsString.MySplit(strInput, strS);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retStr;
        }

        private static string UpdateNav(string strIn, int iItem, string strNew, string strSplit)
        {
            string retStr = strIn;

            string[] strArr = clsString.USplit(strIn + strSplit + strSplit + strSplit + strSplit + strSplit
                + strSplit + strSplit + strSplit + strSplit + strSplit, strSplit);

            int i = 0;

            for (i = 0; i < strArr.Length; i++)
            {

                if (i == iItem)
                {
                    retStr += strNew;
                }
                else
                {
                    retStr += strArr[i];
                }



            }

            return retStr;
        }

        /// <summary>
        /// Zero-pads by adding the number to 10 to the power intCount and keeping the last intCount
        /// digits: 7 with 3 gives 1000 + 7 = 1007 and then "007". Extra digits are cut from the
        /// left, so 12345 with 3 gives "345".
        /// </summary>
        public static string IntToString(int intInput, int intCount)
        {
            string retstr = "";
            long NoAdj = 1;
            try
            {
                for (int i = 0; i <= intCount - 1; i++)
                {
                    NoAdj = NoAdj * 10;
                }
                NoAdj = NoAdj + intInput;
                retstr = clsString.URight(NoAdj.ToString(), intCount);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retstr;
        }


        /// <summary>
        /// Cuts str1 into pieces of strcount characters joined by " - ", with no separator after
        /// the last piece. For "abcdefg" with "3" the loop runs for i = 0 and 1, since (7 - 1) / 3
        /// - 1 = 1, building "abc - def - ", and then the remaining "g" is appended. Text no longer
        /// than the count is returned as is. The count must parse as a positive integer, since zero
        /// divides by zero once the text is longer than it. The result is always a string despite
        /// the object return type.
        /// </summary>
        public static object WrapStr(string str1, string strcount)
        {
            int i = 0;
            string strR = "";
            int iL = Convert.ToInt32(strcount);
            if (str1.Length > iL)
            {
                for (i = 0; i <= (str1.Length - 1) / iL - 1; i++)
                {
                    strR += clsString.USubstring(str1, i * iL, iL);
                    strR += " - ";
                }
                strR += clsString.USubstring(str1, i * iL, str1.Length - i * iL);
            }
            else
            {
                strR = str1;
            }
            return strR;
        }

        /// <summary>
        /// Pads on the right by appending FChar once per missing character, so "ab", 5, "." gives
        /// "ab...". Text already at or beyond iCount is returned unchanged, and a multi-character
        /// FChar makes the result longer than iCount.
        /// </summary>
        public static string FillSpaces(string strIn, int iCount, string FChar)
        {
            string retstr;
            int i = 0;

            if (strIn.Length > iCount) return strIn;

            retstr = strIn;
            for (i = 0; i < iCount - strIn.Length; i++)
            {
                retstr += FChar;
            }

            return retstr;

        }

        /// <summary>
        /// Returns up to intCount characters that follow the first occurrence of strSearch, then
        /// removes single quotes and trims, so the result can be shorter than intCount:
        /// "id=12345;x" with "id=" and 3 returns "123". An absent marker, or any exception inside
        /// the try, yields "". A null strContent throws at the length check before the try.
        /// </summary>
        public static string GetSubString(string strContent, string strSearch, int intCount)
        {
            string retStr;
            int intIndex;

            if (intCount > strContent.Length) intCount = strContent.Length;

            retStr = "";
            try
            {
                intIndex = 0;
                intIndex = clsString.UInStr(strContent, strSearch);
                if (intIndex >= 0)
                {
                    retStr = clsString.USubstring(strContent, strSearch.Length + intIndex,
                        intCount);
                }
            }
            catch (Exception)
            {
                // ignore
            }
            retStr = retStr.Replace("'", "");
            return retStr.Trim();

        }

        /// <summary>
        /// Works like GetSubString, but also stops at the first strEnd found inside the slice. A
        /// blank or whitespace-only strEnd falls back to the caret.
        /// </summary>
        public static string GetSubStringA(string strContent, string strSearch, int intCount, string strEnd)
        {
            string retStr;
            int intIndex;
            int intEndIndex;

            if (intCount > strContent.Length) intCount = strContent.Length;
            if (strEnd.Trim() == "") strEnd = "^";

            retStr = "";
            try
            {
                // Appends intCount + 1 carets so the slice after the marker never runs short, and
                // with the default end marker it stops where the real text ends. The final Replace
                // removes these carets, along with any caret that was already in the text.
                int i = 0;
                for (i = 0; i <= intCount; i++)
                {
                    strContent += "^";
                }
                intIndex = 0;
                intEndIndex = 0;
                intIndex = clsString.UInStr(strContent, strSearch);
                // For "a=xy;b", "a=", 10, ";" the count is first clamped to 6 and the slice after
                // "a=" is "xy;b^^". The cut at the ";" at index 2 then leaves "xy".
                if (intIndex >= 0)
                {
                    retStr = clsString.USubstring(strContent, strSearch.Length + intIndex,
                        intCount);
                    intEndIndex = clsString.UInStr(retStr, strEnd);
                    if (intEndIndex >= 0)
                    {
                        retStr = clsString.Uleft(retStr, intEndIndex);
                    }

                }
            }
            catch (Exception)
            {
                // ignore
            }
            retStr = retStr.Replace("^", "");
            return retStr.Trim();

        }

        /// <summary>
        /// Picks one of three modes by which markers are empty, with intCount clamped to the
        /// content length and 0 meaning no length limit. A marker that is not found gives "", and
        /// both markers empty also gives "".
        /// </summary>
        public static string GetSubString(string strContent, string strSearch, int intCount, string strEnd)
        {
            string RetSubst;
            int intTempInter, intEndIndex;
            string strHalfCtnt, retStr;

            if (strContent.Length < intCount) intCount = strContent.Length;
            RetSubst = "";
            intTempInter = 0;
            intEndIndex = 0;
            if ((strSearch == "") && (strEnd == "")) return "";
            // Only an end marker: returns the text before its first occurrence, or just the last
            // intCount characters of that text, so "abc|d", "", 2, "|" gives "bc".
            if ((strSearch == "") && (strEnd != ""))
            {
                intEndIndex = strContent.IndexOf(strEnd);
                if (intEndIndex < 0) return "";
                if (intCount == 0)
                {
                    return clsString.USubstring(strContent, 0, intEndIndex);
                }
                else
                {
                    if (intCount > intEndIndex) intCount = intEndIndex;
                    return clsString.USubstring(strContent, intEndIndex - intCount,
                        intCount);
                }
            }
            else if ((strSearch != "") && (strEnd == ""))
            {
                // Only a start marker: returns everything after it, or at most intCount characters
                // of that.
                intTempInter = strContent.IndexOf(strSearch);
                if (intTempInter < 0) return "";
                if (intCount == 0)
                {
                    return clsString.USubstring(strContent, intTempInter + strSearch.Length,
                        strContent.Length - (intTempInter + strSearch.Length));
                }
                else
                {
                    return clsString.USubstring(strContent, intTempInter + strSearch.Length,
                        intCount);
                }
            }
            else
            {
                if ((strSearch != "") && (strEnd != ""))
                {
                    // Both markers: the end marker is searched only after the start marker, so
                    // "<a>hi</a>" with "<a>" and "</a>" returns "hi". An intCount above 0 then
                    // keeps only the first intCount characters.
                    intTempInter = strContent.IndexOf(strSearch);
                    if (intTempInter < 0) return "";
                    strHalfCtnt = clsString.USubstring(strContent, intTempInter + strSearch.Length,
                        strContent.Length - (intTempInter + strSearch.Length));
                    intEndIndex = strHalfCtnt.IndexOf(strEnd);
                    if (intEndIndex < 0) return "";
                    retStr = clsString.USubstring(strHalfCtnt, 0, intEndIndex);
                    if (intCount > 0) retStr = clsString.Uleft(retStr, intCount);
                    RetSubst = retStr;

                }
                return RetSubst;

            }
        }

        /// <summary>
        /// Builds an SQL condition fragment that begins with " and ". A value containing % gives a
        /// like test and any other value an = test, with embedded quotes doubled, so ("col", "a'b")
        /// gives " and col = 'a''b'". An empty value gives "" so the condition is left out.
        /// </summary>
        public static string GetSearchStr(string strCol, string strValue)
        {
            string retStr = "";
            if (strValue != "")
            {
                if (strValue.IndexOf("%") > -1)
                {
                    retStr = " and " + strCol.Trim() + @" like '" + strValue.Trim().Replace("'", "''") + @"'";
                }
                else
                {
                    retStr = " and " + strCol.Trim() + " = " + "'" + strValue.Trim().Replace("'", "''") + @"'";
                }
            }
            return retStr;
        }

        /// <summary>
        /// Trims the input and doubles each single quote for use inside a quoted SQL literal, so "
        /// a'b " becomes "a''b". A null input throws.
        /// </summary>
        public static string CString(string strInput)
        {
            string retstr = strInput;
            try
            {
                retstr = retstr.Trim();
                retstr = retstr.Replace("'", "''");
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retstr;
        }

        /// <summary>
        /// The loop does not stop at a match, so the last matching index wins: ["a","b","a"] with
        /// "a" gives 2, and no match gives -1.
        /// </summary>
        public static int GetIndexArr(string[] strArr, string strItem)
        {
            int retInt = -1;
            try
            {
                int i;

                for (i = 0; i < strArr.Length; i++)
                {
                    if (strItem == strArr[i])
                    {
                        retInt = i;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retInt;
        }

        /// <summary>
        /// Puts one space between every pair of characters, with none at the end: "abc" becomes "a
        /// b c", and "" stays "".
        /// </summary>
        public static string TitleAdj(string strText)
        {
            string strReturn = "";
            int i = 0;
            for (i = 0; i < strText.Length; i++)
            {
                if (i != strText.Length - 1) strReturn = strReturn + USubstring(strText, i, 1) + @" ";
                else strReturn += USubstring(strText, i, 1);
            }

            return strReturn;
        }

        /// <summary>
        /// Splits by a separator of any length, walking from j to the next separator and then
        /// jumping j past it. Empty items before or between separators are kept, but a separator at
        /// the very end adds no item, so "a,,b" gives ["a","","b"] and "a,," gives ["a",""]. A null
        /// or empty input or separator returns null.
        /// </summary>
        protected static string[] MySplit(string strinput, string sp)
        {
            string st = "";
            int pos = 0; int splen = 0; int oldpos = 0;
            string[] strarr = null;
            try
            {
                if (strinput == null || sp == null || strinput.Length == 0 || sp.Length == 0)
                    return null;

                System.Collections.ArrayList strar = new System.Collections.ArrayList();

                pos = strinput.Length;
                splen = sp.Length;
                for (int j = 0; j < pos; j++)
                {
                    oldpos = strinput.IndexOf(sp, j);
                    if (oldpos >= 0)
                    {
                        st = "";
                        st = clsString.USubstring(strinput, j, oldpos - j);
                        strar.Add(st);
                        // Setting j to the last character of the separator lets the loop's j++
                        // land on the first character after it.
                        j = oldpos + splen - 1;
                    }
                    else
                    {
                        string st1 = "";
                        st1 = strinput.Substring(j);
                        if (st1 != "")
                            strar.Add(st1);
                        break;
                    }
                }
                strar.TrimToSize();
                strarr = (string[])strar.ToArray(typeof(string));
                strar.Clear();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return strarr;
        }

        /// <summary>
        /// Writes each item as a caret, the item and a newline, then drops only the very first
        /// caret, so ["a","b"] becomes "a", newline, "^b", newline. An empty array gives "" and a
        /// null item throws.
        /// </summary>
        public static string ArrayToString(string[] strArr)
        {
            string strRet = "";
            int i = 0;
            for (i = 0; i < strArr.Length; i++)
            {
                strRet = strRet + "^" + strArr[i].ToString() + "\n";
            }
            if (strRet.Trim() != "") strRet = clsString.USubstring(strRet, 1, strRet.Length - 1);
            return strRet;
        }

        /// <summary>
        /// Uses the same format, but keeps only the items whose index lies in iStart..iEnd, both
        /// ends included.
        /// </summary>
        public static string ArrayToString(string[] strArr, int iStart, int iEnd)
        {
            string strRet = "";
            int i = 0;
            for (i = 0; i < strArr.Length; i++)
            {
                if (i >= iStart && i <= iEnd)
                    strRet = strRet + "^" + strArr[i].ToString() + "\n";
            }
            if (strRet.Trim() != "") strRet = clsString.USubstring(strRet, 1, strRet.Length - 1);
            return strRet;
        }

        /// <summary>
        /// Maps the first character to its distance above code 64, written as two digits: "A" (65)
        /// gives 1 and then "01", and "Z" gives "26". An empty string throws.
        /// </summary>
        public static string EnToNumber(string En)
        {
            string strReturn = "";
            char[] charArr = En.ToCharArray();
            char charMy = charArr[0];
            int intNo = Convert.ToInt32(charMy) - 64;
            strReturn = clsString.IntToString(intNo, 2);
            return strReturn;
        }

        /// <summary>
        /// Inverse of EnToNumber: "1" or "01" parse to 1, and 1 + 64 = 65 gives "A".
        /// </summary>
        public static string NumberToEn(string Number)
        {
            string strReturn = "";
            int intNo = int.Parse(Number) + 64;
            strReturn = ((char)intNo).ToString();
            return strReturn;
        }

        /// <summary>
        /// When the text names no font (no "font-family" or "face=", in any case), wraps it in a
        /// size 2 font tag with a fixed face. It then replaces one face name with another
        /// throughout, including inside the text supplied.
        /// </summary>
        public static string RichEditCtrlGetAdj(string TxtIn)
        {
            string strRet;
            strRet = TxtIn;
            if (!((strRet.ToLower().IndexOf("font-family") > -1) || (strRet.ToLower().IndexOf("face=") > -1)))
                strRet = "<font size=\"2\" face=\"宋体\">" + strRet + "</font>";

            strRet = strRet.Replace("方正姚体", "宋体");
            return strRet;
        }

        /// <summary>
        /// Strips a full XHTML page wrapper (doctype, html, head, body, meta and title tags) down
        /// to its inner markup. The forms followed by CRLF are removed first so their line breaks
        /// go with them, and the bare forms then catch the rest. Every double tab is removed last,
        /// after the patterns that start with tabs have been matched. Text between the title tags
        /// is kept.
        /// </summary>
        public static string RichEditCtrlSetAdj(string TxtIn)
        {
            string strRet;
            strRet = TxtIn;
            strRet = strRet.Replace("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">\r\n", "");
            strRet = strRet.Replace("<html>\r\n", "");
            strRet = strRet.Replace("\t<head>\r\n", "");
            strRet = strRet.Replace("\t</head>\r\n", "");
            strRet = strRet.Replace("\t<body>\r\n", "");
            strRet = strRet.Replace("</body>\r\n", "");
            strRet = strRet.Replace("</html>\r\n", "");
            strRet = strRet.Replace("\t\t<meta HTTP-EQUIV=\"Content-Type\" CONTENT=\"text/html; charset=utf-8\" />\r\n", "");
            strRet = strRet.Replace("<title>\r\n", "");
            strRet = strRet.Replace("\t\t</title>\r\n", "");
            strRet = strRet.Replace("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">", "");
            strRet = strRet.Replace("<html>", "");
            strRet = strRet.Replace("\t<head>", "");
            strRet = strRet.Replace("\t</head>", "");
            strRet = strRet.Replace("\t<body>", "");
            strRet = strRet.Replace("</body>", "");
            strRet = strRet.Replace("</html>", "");
            strRet = strRet.Replace("\t\t<meta HTTP-EQUIV=\"Content-Type\" CONTENT=\"text/html; charset=utf-8\" />", "");
            strRet = strRet.Replace("<title>", "");
            strRet = strRet.Replace("\t\t</title>", "");
            strRet = strRet.Replace("\t\t", "");
            return strRet;
        }


        /// <summary>
        /// Reads the code point at index and tests it against the CJK Unified Ideographs block. An
        /// empty input gives false, an index outside the string throws, and a surrogate pair, whose
        /// code point lies above that block, gives false.
        /// </summary>
        public static bool IsChineseLetter(string input, int index)
        {

            int code = 0;
            int chfrom = Convert.ToInt32("4e00", 16);    //范围（0x4e00~0x9fff）转换成int（chfrom~chend）
            int chend = Convert.ToInt32("9fff", 16);
            if (input != "")
            {
                code = char.ConvertToUtf32(input, index);    //获得字符串input中指定索引index处字符unicode编码

                if (code >= chfrom && code <= chend)
                {
                    return true;     //当code在中文范围内返回true
                }
                else
                {
                    return false;    //当code不在中文范围内返回false
                }
            }
            else return false;
        }
    }
}
