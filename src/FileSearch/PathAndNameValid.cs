using System;

namespace SearchAddIns.FileSearch
{
    public class PathAndNameValid
    {
        public static string ReplaceFileName(string str)
        {
            char[] temp = System.IO.Path.GetInvalidFileNameChars();
            foreach (char c  in temp)
            {
                str = str.Replace(c,'-');
            }
            return str;
        }
    }
}
