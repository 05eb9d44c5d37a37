/*
 * Prepares Arabic text by running each line through ArabicFixerTool.FixLine on its own and joining
 * the results with the platform newline. The two options are written to static fields of
 * ArabicFixerTool before any fixing, so they stay in effect for later FixLine calls.
 */
using System;
using UnityEngine;


namespace PELNEZA.Translation.ArabicSupport
{
    public class ArabicFixer
    {
        public static string Fix(string str)
        {
            // Defaults are tashkeel hidden and Hindu numbers on.
            return Fix(str, false, true);
        }

        public static string Fix(string str, bool showTashkeel, bool useHinduNumbers)
        {
            ArabicFixerTool.showTashkeel = showTashkeel;
            ArabicFixerTool.useHinduNumbers = useHinduNumbers;
            // CRLF and bare \n become the platform newline so each line is fixed on its own;
            // results are rejoined with Environment.NewLine.
            if (str.Contains("\n"))
            {
                str = str.Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
            }

            // Text with no newline is fixed as one line and not split.
            if (!str.Contains(Environment.NewLine))
            {
                return ArabicFixerTool.FixLine(str);
            }

            string[] separator = new string[] { Environment.NewLine };
            string[] lines = str.Split(separator, StringSplitOptions.None);
            if ((lines.Length == 0) || (lines.Length == 1))
            {
                return ArabicFixerTool.FixLine(str);
            }
            // Example: "a\nb" splits into ["a","b"] and returns FixLine("a") + newline +
            // FixLine("b"); StringSplitOptions.None keeps empty lines, so blank lines survive.
            string fixedText = ArabicFixerTool.FixLine(lines[0]);
            int index = 1;
            if (lines.Length > 1)
            {
                while (index < lines.Length)
                {
                    fixedText = fixedText + Environment.NewLine + ArabicFixerTool.FixLine(lines[index]);
                    index++;
                }
            }
            return fixedText;
        }
    }
}
