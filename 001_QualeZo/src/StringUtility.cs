/*
 * Static string helpers that split on a set of separator characters, truncate with an ellipsis,
 * break a path into directory, name and extension, and capitalise a first letter. Of the ref
 * parameters, only SubstringString writes back to the caller's variable.
 */
using System;
using System.Collections.Generic;

namespace QualeZo
{
    public class StringUtility
    {
        /// <summary>
        /// Each character of strKey is a separate separator, so "a,b;c" with ",;" gives [a, b, c].
        /// Adjacent separators yield empty entries.
        /// </summary>
        public static void SplitString(ref string str, string strKey, out List<string> lst)
        {
            lst = new List<string>();

            string tempString = str;
            char[] cArr = strKey.ToCharArray();

            string[] strings = tempString.Split(cArr);

            for (int i = 0; i < strings.Length; i++)
            {
                lst.Add(strings[i]);
            }
        }

        public static string SubstringString(ref string str, int length)
        {
            // A null string, or one shorter than length, is returned unchanged. Otherwise both the
            // caller's variable and the result become the first length characters plus "...", so
            // "abcdef" with 4 gives "abcd...".
            if(str == null || str.Length < length)
            {
                return str;
            }

            str = str.Substring(0, length);
            str += "...";

            return str;
        }

        /// <summary>
        /// 解析路径，文件名
        /// 注：strPathFileName支持字符串：
        ///   1. path1/path2/FileName
        ///   2. FileName
        ///   3. path1/path2/
        ///   4. ../../FileName
        ///   5. .ExtName
        /// </summary>
        /// <param name="strPathFileName">绝对路径名或者相对路径名</param>
        /// <param name="strPath">路径path1/path2</param>
        /// <param name="strFileName">文件名：FileName.ExtName</param>
        /// <param name="strFileNameNoExt">文件名： FileName</param>
        /// <param name="strExt">扩展名： ExtName</param>
        public static void ParseFileName(ref string strPathFileName
                                         , out string strPath
                                         , out string strFileName
                                         , out string strFileNameNoExt
                                         , out string strExt)
        {
            strFileNameNoExt = "";
            strFileName = "";
            strPath = "";
            strExt = "";

            string str = strPathFileName.Replace("\\", "/");

            int pos = str.LastIndexOf(".");
            // A dot that only appears in the directory part does not start an extension.
            if (pos >= 0 && pos < str.LastIndexOf("/"))
            {
                pos = -1;
            }
            // Only the last dot counts here, so "a/b/c.d.txt" gives ext "txt", path "a/b", name
            // "c.d" and file name "c.d.txt".
            if (pos > 0)
            {
                strExt = str.Substring(pos + 1, str.Length - pos - 1);

                str = str.Substring(0, pos);

                pos = str.LastIndexOf("/");
                if (pos >= 0)
                {
                    // This path is taken from the slash-normalised string, so "a\b\c.txt" gives
                    // "a/b".
                    strPath = str.Substring(0, pos);
                    strFileNameNoExt = str.Substring(pos + 1);
                }
                else
                {
                    strFileNameNoExt = str;
                }

                strFileName = strFileNameNoExt + "." + strExt;
            }
            else if (pos == 0)
            {
                // A dot at index 0 such as ".meta" gives ext "meta" and empty name and path. A
                // lone "." leaves every output empty.
                if (str.Length > (pos + 1))
                {
                    if (str[pos + 1] == '/')
                    {
                        strPath = strPathFileName;
                    }
                    else
                    {
                        strExt = str.Substring(pos + 1, str.Length - pos - 1);
                    }
                }
            }
            else if (pos == -1)
            {
                // With no dot in the file name, the whole input is the path, taken before slash normalisation and
                // keeping any trailing "/".
                strPath = strPathFileName;
            }
        }

        /// <summary>
        /// Returns null for null or empty input. Otherwise only the first character is upper-cased,
        /// so "name" becomes "Name".
        /// </summary>
        private static string GetFirstUpperStr(string s)
        {
            if (!string.IsNullOrEmpty(s))
            {
                if (s.Length > 1)
                    return char.ToUpper(s[0]) + s.Substring(1);
                else
                    return char.ToUpper(s[0]).ToString();
            }
            return null;
        }
    }
}
