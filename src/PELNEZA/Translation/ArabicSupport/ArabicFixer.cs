using System;
using UnityEngine;


namespace PELNEZA.Translation.ArabicSupport
{
    public class ArabicFixer
    {
        public static string Fix(string str)
        {
            return Fix(str, false, true);
        }

        public static string Fix(string str, bool showTashkeel, bool useHinduNumbers)
        {
            // These options are static on ArabicFixerTool, so they persist into later FixLine
            // calls from any caller.
            ArabicFixerTool.showTashkeel = showTashkeel;
            ArabicFixerTool.useHinduNumbers = useHinduNumbers;
            // CRLF and bare \n become the platform newline so each line is fixed on its own;
            // results are rejoined with Environment.NewLine.
            if (str.Contains("\n"))
            {
                str = str.Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
            }

            if (!str.Contains(Environment.NewLine))
            {
                return ArabicFixerTool.FixLine(str);
            }

            string[] separator = new string[] { Environment.NewLine };
            string[] strArray2 = str.Split(separator, StringSplitOptions.None);
            if ((strArray2.Length == 0) || (strArray2.Length == 1))
            {
                return ArabicFixerTool.FixLine(str);
            }
            string str2 = ArabicFixerTool.FixLine(strArray2[0]);
            int index = 1;
            if (strArray2.Length > 1)
            {
                while (index < strArray2.Length)
                {
                    str2 = str2 + Environment.NewLine + ArabicFixerTool.FixLine(strArray2[index]);
                    index++;
                }
            }
            return str2;
        }
    }
}
