/*
 * Replaces each character that the platform forbids in file names with a hyphen, so a/b becomes
 * a-b.
 */
using System;

namespace SearchAddIns.FileSearch
{
    public class PathAndNameValid
    {
        public static string ReplaceFileName(string str)
        {
            char[] invalidChars = System.IO.Path.GetInvalidFileNameChars();
            foreach (char c  in invalidChars)
            {
                str = str.Replace(c,'-');
            }
            return str;
        }
    }
}
