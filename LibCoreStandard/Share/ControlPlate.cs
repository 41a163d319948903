/*
 * Extension methods for Iranian plate text, all built on PlateCorction. PlateCorction normalises
 * input to eight characters: two digits, a letter at index 2, then five digits, with '?' for any
 * unknown position. The other methods convert digits between Persian and ASCII, map the letter
 * through the Alefba table to a two-digit code or a Latin spelling, and encode plates as integers
 * and decode them back. They also compare plates by edit distance or by position, and render a
 * plate as HTML. ToEnglishNumberAndHarf, CodPlaetConvert, CodPlaetDConvert and PlaetSpase all run
 * their input through PlateCorction first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace LibCoreStandard.Share
{
    public static class ControlPlate
    {
        /// <summary>
        /// Each row maps a letter to the two-digit Code used inside integer plate codes and to a
        /// Latin spelling. Lookups take the first matching row, so a shared Code (14, 31, 50, 51)
        /// decodes to the first Harf listed, e.g. 14 gives "ژ".
        /// </summary>
        private static readonly List<Convertlist> Alefba = new List<Convertlist>()
        {
            new Convertlist(){Harf="ا",Code="01",English="A"},
            new Convertlist(){Harf="ب",Code="02",English="B"},
            new Convertlist(){Harf="پ",Code="03",English="P"},
            new Convertlist(){Harf="ت",Code="04",English="T"},
            new Convertlist(){Harf="ث",Code="05",English="S"},
            new Convertlist(){Harf="ج",Code="06",English="J"},
            new Convertlist(){Harf="چ",Code="07",English="Ch"},
            new Convertlist(){Harf="ح",Code="08",English="H"},
            new Convertlist(){Harf="خ",Code="09",English="Kh"},
            new Convertlist(){Harf="د",Code="10",English="D"},
            new Convertlist(){Harf="ذ",Code="11",English="Z"},
            new Convertlist(){Harf="ر",Code="12",English="R"},
            new Convertlist(){Harf="ز",Code="13",English="Z"},
            new Convertlist(){Harf="ژ",Code="14",English="Zh"},
            new Convertlist(){Harf="*",Code="14",English="Zh"},
            new Convertlist(){Harf="*",Code="14",English="Zh"},
            new Convertlist(){Harf="س",Code="15",English="S"},
            new Convertlist(){Harf="ش",Code="16",English="Sh"},
            new Convertlist(){Harf="ص",Code="17",English="S"},
            new Convertlist(){Harf="ض",Code="18",English="Z"},
            new Convertlist(){Harf="ط",Code="19",English="T"},
            new Convertlist(){Harf="ظ",Code="20",English="Z"},
            new Convertlist(){Harf="ع",Code="21",English="Aa"},
            new Convertlist(){Harf="غ",Code="22",English="Gh"},
            new Convertlist(){Harf="ف",Code="23",English="F"},
            new Convertlist(){Harf="ق",Code="24",English="Gh"},
            new Convertlist(){Harf="ک",Code="25",English="K"},
            new Convertlist(){Harf="گ",Code="26",English="G"},
            new Convertlist(){Harf="ل",Code="27",English="L"},
            new Convertlist(){Harf="م",Code="28",English="M"},
            new Convertlist(){Harf="ن",Code="29",English="N"},
            new Convertlist(){Harf="و",Code="30",English="V"},
            new Convertlist(){Harf="ه",Code="31",English="H"},
            new Convertlist(){Harf="ﻫ",Code="31",English="H"},
            new Convertlist(){Harf="ی",Code="32",English="Y"},
            new Convertlist(){Harf="S",Code="50",English="Zh"},
            new Convertlist(){Harf="s",Code="50",English="Zh"},
            new Convertlist(){Harf="D",Code="51",English="Zh"},
            new Convertlist(){Harf="d",Code="51",English="Zh"},
            new Convertlist(){Harf="Ta",Code="52",English="Ta"}
        };

        /// <summary>
        /// Always returns exactly eight characters and never throws. Null, empty input or any
        /// exception gives "????????". For example "12ب34567" passes through unchanged, and "ب123"
        /// becomes "??ب123??".
        /// </summary>
        public static string PlateCorction(this string textPlate)
        {
            try
            {
                if (string.IsNullOrEmpty(textPlate))
                {
                    return "????????";
                }
                // Persian digits and '؟' become ASCII first, and "الف" collapses to the single "ا"
                // so it counts as one letter in the scan below.
                textPlate = ToEnglishNumber(textPlate).Replace("الف", "ا");
                bool letterFound = false;
                int letterIndex = -1;
                StringBuilder tempTextPlate = new StringBuilder(textPlate);
                // Only the first character that is neither a digit nor '?' is kept as the letter,
                // and its index is recorded; every later one becomes '?' in the copy, e.g.
                // "12ب3ج4" → "12ب3?4".
                for (var i = 0; i < tempTextPlate.Length; i++)
                {
                    if (!short.TryParse(textPlate.Substring(i, 1), out _) && textPlate[i] != '?')
                    {
                        if (letterFound)
                        {
                            tempTextPlate[i] = '?';
                        }
                        else
                        {
                            letterIndex = i;
                            letterFound = true;
                        }
                    }
                }
                // Moves the letter to index 2. A letter at 0 or 1 gets '?' prepended, a letter at
                // 3 drops the first character ("123ب45678" → "23ب45678"), and a letter at 2 stays.
                // A letter at 4 or later is itself overwritten with '?' with no shift.
                switch (letterIndex)
                {
                    case 0:
                        textPlate = $"??{tempTextPlate}";
                        break;
                    case 1:
                        textPlate = $"?{tempTextPlate}";
                        break;
                    case 3:
                        textPlate = tempTextPlate.ToString().Substring(1);
                        break;
                    // With no letter, the character at index 2 is overwritten with '?', e.g.
                    // "1234567" → "12?4567". Text shorter than three characters just gets '?'
                    // appended.
                    case -1:
                        if (tempTextPlate.Length >= 3)
                        {
                            tempTextPlate[2] = '?';
                            textPlate = tempTextPlate.ToString();
                        }
                        else
                        {
                            textPlate = $"{tempTextPlate}?";
                        }
                        break;
                    case 2:
                        textPlate = tempTextPlate.ToString();
                        break;
                    default:
                        if (tempTextPlate.Length - 1 >= letterIndex)
                        {
                            tempTextPlate[letterIndex] = '?';
                        }
                        textPlate = tempTextPlate.ToString();
                        break;
                }
                var newPaet = string.Empty;
                // At index 2, '6' becomes 'و', '5' becomes 'د', '*' becomes 'ژ' and 'ه' becomes
                // 'ﻫ'. At every other index 'و' and 'د' turn back into '6' and '5'.
                for (var i = 0; i < textPlate.Length; i++)
                {
                    if (i == 2)
                    {
                        newPaet += textPlate.Substring(i, 1).Replace('6', 'و').Replace('5', 'د').Replace("الف", "ا")
                            .Replace("*", "ژ").Replace("ه", "ﻫ");
                        continue;
                    }
                    newPaet += textPlate.Substring(i, 1).Replace('و', '6').Replace('د', '5');
                }
                textPlate = newPaet;
                if (textPlate.Length < 8)
                {
                    for (int l = 0; textPlate.Length < 8; textPlate += "?", l++)
                    {
                    }
                }
                else if (textPlate.Length > 8)
                {
                    // An overlong result first drops a '1' at index 8, then at index 4, then at
                    // index 6, stopping once eight remain, and finally truncates to eight. For
                    // example "12ب345671" → "12ب34567".
                    if (textPlate.Substring(8, 1) == "1")
                    {
                        textPlate = textPlate.Remove(8, 1);
                    }

                    if (textPlate.Length != 8)
                    {
                        if (textPlate.Substring(4, 1) == "1")
                        {
                            textPlate = textPlate.Remove(4, 1);
                        }

                        if (textPlate.Length != 8)
                        {
                            if (textPlate.Substring(6, 1) == "1")
                            {
                                textPlate = textPlate.Remove(6, 1);
                            }

                            if (textPlate.Length != 8)
                            {
                                textPlate = textPlate.Remove(8);
                            }
                        }
                    }
                }

                // A trailing "1?" is completed to "10", e.g. "12ب3451" padded to "12ب3451?" ends
                // as "12ب34510".
                if (textPlate.Substring(7, 1) == "?" && textPlate.Substring(6, 1) == "1")
                {
                    textPlate = textPlate.Substring(0, 7) + "0";
                }
            }
            catch (Exception ex)
            {
                // The exception is swallowed, and the all-unknown plate is returned instead.
                textPlate = "????????";
            }

            return textPlate;
        }

        /// <summary>
        /// Null input throws NullReferenceException at the first Replace, which is why callers
        /// check for empty first.
        /// </summary>
        public static string ToEnglishNumber(this string input)
        {
            input = input.Replace("۰", "0");
            input = input.Replace("۱", "1");
            input = input.Replace("۲", "2");
            input = input.Replace("۳", "3");
            input = input.Replace("۴", "4");
            input = input.Replace("۵", "5");
            input = input.Replace("۶", "6");
            input = input.Replace("۷", "7");
            input = input.Replace("۸", "8");
            input = input.Replace("۹", "9");
            input = input.Replace("؟", "?");
            return input;
        }

        /// <summary>
        /// Digits only; '?' is left as it is.
        /// </summary>
        public static string ToFaNumber(this string input)
        {
            input = input.Replace("0", "۰");
            input = input.Replace("1", "۱");
            input = input.Replace("2", "۲");
            input = input.Replace("3", "۳");
            input = input.Replace("4", "۴");
            input = input.Replace("5", "۵");
            input = input.Replace("6", "۶");
            input = input.Replace("7", "۷");
            input = input.Replace("8", "۸");
            input = input.Replace("9", "۹");
            return input;
        }

        public static string ToEnglishNumber(this short input)
        {
            return input.ToString().Replace("۰", "0").Replace("۱", "1").Replace("۲", "2")
                .Replace("۳", "3").Replace("۴", "4").Replace("۵", "5").Replace("۶", "6")
                .Replace("۷", "7").Replace("۸", "8").Replace("۹", "9").Replace("؟", "?");
        }

        /// <summary>
        /// Each Persian digit found triggers a whole-string Replace, and a repeated digit just
        /// repeats a Replace that finds nothing more. Unlike ToEnglishNumber, '؟' is left
        /// unchanged.
        /// </summary>
        public static string ToEnNumber(this string input)
        {
            var conv = new Dictionary<char, char>()
            {
                {'۰', '0'},
                {'۱', '1'},
                {'۲', '2'},
                {'۳', '3'},
                {'۴', '4'},
                {'۵', '5'},
                {'۶', '6'},
                {'۷', '7'},
                {'۸', '8'},
                {'۹', '9'},
            };
            var original = input;
            for (int i = 0; i < original.Length; i++)
            {
                var s = original[i];
                if (conv.Any(c => c.Key == s))
                {
                    input = input.Replace(s, conv[s]);
                }
            }

            return input;
        }

        /// <summary>
        /// "N0" adds the current culture's group separators before the digits are converted, e.g.
        /// 1234567 → "۱,۲۳۴,۵۶۷" with a comma separator.
        /// </summary>
        public static string ToFaNumber(this long argo)
        {
            return argo.ToString("N0").ToFaNumber();
        }
        public static string ToFaNumber(this int argo)
        {
            return argo.ToString("N0").ToFaNumber();
        }

        /// <summary>
        /// Replaces the letter of the corrected plate with its Latin spelling, or "0" if the letter
        /// is '?' or not in Alefba: "12ب34567" → "12B34567". A two-letter spelling such as "Ch"
        /// makes the result nine characters long.
        /// </summary>
        public static string ToEnglishNumberAndHarf(this string input)
        {
            input = input.PlateCorction();
            var harf = input.Substring(2, 1);
            var alefbaItem = Alefba.FirstOrDefault(i => i.Harf == harf);
            input = input.Substring(0, 2) + (alefbaItem?.English ?? "0") + input.Substring(3);
            return input;
        }

        /// <summary>
        /// Does not call PlateCorction, so input must already be in the eight-character form. It
        /// needs exactly eight characters, no '?', a non-digit at index 2, digits everywhere else,
        /// and no zero at indexes 0, 1, 3, 4 or 5. For example "12ب34560" passes, but "02ب34567"
        /// fails.
        /// </summary>
        public static bool ControlPleat(this string plate)
        {
            if (string.IsNullOrEmpty(plate))
            {
                return false;
            }
            plate = plate.ToEnglishNumber();
            for (int i = 0; i < plate.Length; i++)
            {
                var chr = plate.Substring(i, 1);
                if (chr == "?")
                {
                    return false;
                }
                var isDigit = short.TryParse(chr, out var digit);
                if (i == 2)
                {
                    if (isDigit)
                    {
                        return false;
                    }
                    else
                    {
                        continue;
                    }
                }

                // digit is 0 both for a real zero and for a failed parse, so a non-digit below
                // index 6 is rejected here.
                if (i < 6 && digit == 0)
                {
                    return false;
                }
                if (!isDigit)
                {
                    return false;
                }
            }
            // The loop only tests characters that exist, so "12ب3456" passes every test and fails
            // only on this length check.
            return plate.Length == 8;
        }

        /// <summary>
        /// Builds a nine-digit string from the corrected plate, with the letter replaced by its
        /// Alefba Code ("99" if unknown), and parses it as an int. For example "12ب34567" →
        /// "12"+"02"+"34567" = 120234567. Nine digits always fit in an int, but leading zeros are
        /// lost.
        /// </summary>
        public static int CodPlaetConvert(this string plaet)
        {
            var pl = plaet.PlateCorction();
            pl = pl.ToEnglishNumber();

            string harf = pl.Substring(2, 1);
            var alefbaItem = Alefba.FirstOrDefault(i => i.Harf == harf);
            string bufer = string.Empty;

            int position = 0;
            foreach (var item in pl)
            {
                position++;
                if (position == 3)
                {
                    bufer += alefbaItem?.Code ?? "99";
                    continue;
                }
                // A failed parse leaves digit at 0, so a '?' contributes "0".
                long.TryParse(item.ToString(), out var digit);
                bufer += digit.ToString();
            }

            int.TryParse(bufer, out var result);
            return result;
        }

        /// <summary>
        /// Reads digits 0-1 as the first pair, 2-3 as the letter code and 4-8 as the rest; anything
        /// past the ninth digit is ignored. For example 120234567 → "12ب34567". Fewer than nine
        /// digits, as produced by plates starting with 0 or '?', gives "????????".
        /// </summary>
        public static string CodPlaetDConvert(this long codpl)
        {
            string data = codpl.ToString();
            if (data.Length < 9)
            {
                return "????????";
            }

            string str1 = data.Substring(0, 2);
            string str2 = data.Substring(4, 5);
            var code = data.Substring(2, 2);
            var alefbaItem = Alefba.FirstOrDefault(i => i.Code == code);
            return (str1 + (alefbaItem?.Harf ?? "?") + str2).PlateCorction();
        }

        public static string CodPlaetDConvert(this int codpl)
        {
            return CodPlaetDConvert((long)codpl);
        }

        public static string CodPlaetDConvertSpase(this long codpl)
        {
            return CodPlaetDConvert(codpl).PlaetSpase();
        }

        /// <summary>
        /// The letter is wrapped in LEFT-TO-RIGHT OVERRIDE (U+202D) and POP DIRECTIONAL FORMATTING
        /// (U+202C) so the digit groups keep their order around the right-to-left letter. The
        /// remaining six digits follow with no separator.
        /// </summary>
        public static string PlaetSpase(this string codpl)
        {
            string plaet = codpl.PlateCorction();
            if (plaet.Length < 8)
            {
                return "????????";
            }

            string one = plaet.Substring(0, 2);
            string two = plaet.Substring(3, 3);
            string three = plaet.Substring(6, 2);
            string char1 = plaet.Substring(2, 1);
            return one + '\u202D' + char1 + '\u202C' + two + three;
        }

        public static string PlaetSpaseRever(this string codpl)
        {
            // The two marks are mapped to '\0' and then every '\0' is removed, which also drops
            // any NUL already in the text; spaces are removed too.
            return codpl.Replace('\u202D', '\0').Replace('\u202C', '\0').Replace("\0", string.Empty).Replace(" ", string.Empty);
        }

        /// <summary>
        /// True when the edit distance is at most dif. Null or empty on either side gives false,
        /// even when both are empty. For example "120234567" against "120234568" is one
        /// substitution, so the default dif of 1 gives true.
        /// </summary>
        public static bool LevenshteinDistance(string s, string t, int dif = 1)
        {
            s = s ?? string.Empty;
            t = t ?? string.Empty;

            var n = s.Length;
            var m = t.Length;
            // حالت خاص
            if ((n == 0) || (m == 0)) return false;

            var d = new int[n + 1, m + 1];

            // Step 1
            if (n == 0)
                return false;

            if (m == 0)
                return false;

            // Step 2
            {
                // Row 0 and column 0 hold the cost of inserting or deleting everything so far:
                // d[i, 0] = i and d[0, j] = j.
                var i = 0;
                while (i <= n)
                {
                    d[i, 0] = i++;
                }
            }

            {
                var j = 0;
                while (j <= m)
                {
                    d[0, j] = j++;
                }
            }

            // Step 3
            for (int i = 1; i <= n; i++)
            {
                //Step 4
                for (var j = 1; j <= m; j++)
                {
                    // Step 5
                    var cost = (t[j - 1] == s[i - 1]) ? 0 : 1;

                    // Step 6
                    d[i, j] = Math.Min(
                        Math.Min(d[i - 1, j] + 1, d[i, j - 1] + 1),
                        d[i - 1, j - 1] + cost);
                }
            }
            // Step 7
            return d[n, m] <= dif;
        }

        /// <summary>
        /// Compares the decimal text, so plate codes from CodPlaetConvert can be matched with one
        /// digit wrong.
        /// </summary>
        public static bool LevenshteinDistance(long s, long t, int dif = 1)
        {
            return LevenshteinDistance(s.ToString(), t.ToString(), dif);
        }

        /// <summary>
        /// Calculate the difference between two strings
        /// using the Levenshtein distance algorithm
        /// <example>
        /// <code>int levenshteinDistance = LevenshteinDistance("cow", "cawn");</code>
        /// </example>
        /// </summary>
        /// <param name="s">String being compared for distance.</param>
        /// <param name="t">String being compared against other string.</param>
        /// <returns>The Levenshtein cost (distance) as int, where 0 equals identical.</returns>
        public static int LevenshteinDistance(string s, string t)
        {
            // Null counts as empty, and an empty side returns the other side's length.
            s = s ?? string.Empty;
            t = t ?? string.Empty;

            var n = s.Length;
            var m = t.Length;
            //test s is empty
            if (n == 0)
            {
                return m;
            }

            //test t is empty

            if (m == 0)
            {
                return n;
            }

            // d[i, j] is the distance between the first i characters of s and the first j of t.
            // Each cell takes the cheapest of deletion, insertion or substitution, which is free
            // on a match. For "cow" against "cawn", d[3, 4] = 2.
            var d = new int[n + 1, m + 1];

            // Step 1
            if (n == 0)
                return m;

            if (m == 0)
                return n;

            // Step 2
            {
                var i = 0;
                while (i <= n)
                {
                    d[i, 0] = i++;
                }
            }

            {
                var j = 0;
                while (j <= m)
                {
                    d[0, j] = j++;
                }
            }

            // Step 3
            for (var i = 1; i <= n; i++)
            {
                //Step 4
                for (var j = 1; j <= m; j++)
                {
                    // Step 5
                    var cost = (t[j - 1] == s[i - 1]) ? 0 : 1;

                    // Step 6
                    d[i, j] = Math.Min(
                        Math.Min(d[i - 1, j] + 1, d[i, j - 1] + 1),
                        d[i - 1, j - 1] + cost);
                }
            }

            // Step 7
            return d[n, m];
        }

        /// <summary>
        /// نسخه اصلاح شده از نزدیک متن برای پلاک های نیروی انتظامی
        /// </summary>
        public static int LikePlateTornetra(string s, string t)
        {
            s = s ?? string.Empty;
            t = t ?? string.Empty;

            int n = s.Length;
            int m = t.Length;
            if ((n == 0))
            {
                return m;
            }
            if (m == 0)
            {
                return n;
            }

            // The shorter string is padded on the right with '0', then positions are compared one
            // to one with no shifting. So "12ب345" against "12ب34567" is compared as "12ب34500"
            // and gives 2, while a trailing 0 in the longer string costs nothing.
            int diflnr = Math.Abs(m - n);
            if (m > n)
            {
                for (int i = 0; i < diflnr; i++)
                {
                    s += 0.ToString();
                }
            }
            else if (n > m)
            {
                for (int i = 0; i < diflnr; i++)
                {
                    t += 0.ToString();
                }
            }

            int dif = 0;
            for (int i = 0; i < s.Length; i++)
            {
                if (t[i] != s[i]) dif += (1);
            }

            return dif;
        }

        /// <summary>
        /// تبدیل متن پلاک ورودی به پلاک نیروی انتظامی
        /// </summary>
        /// <param name="plateString">متن پلاک</param>
        /// <param name="frameSize">سایز نمایشی</param>
        /// <returns>خروجی تصویر پلاک</returns>
        public static string MakePlateFrame(string plateString = "--------", string frameSize = "small")
        {
            // Digits become Persian first. Fewer than eight characters throws
            // IndexOutOfRangeException at the indexing below.
            plateString = plateString.ToFaNumber();
            // Indexes 3-5 fill p6, p5 and p4, index 2 fills p3, and indexes 0 and 1 fill p2 and
            // p1. Indexes 6 and 7 go to the separate last part as p7 and p8. The default
            // "--------" renders eight dashes.
            return $"<div class=\"plateFrame extraSpace {frameSize}\"><div class=\"pre\">I.R. IRAN</div><div class=\"middlePart\"><span class=\"secondPart\"><strong class=\"p6\">{plateString[3]}</strong><strong class=\"p5\">{plateString[4]}</strong><strong class=\"p4\">{plateString[5]}</strong></span><span class=\"alphaPart\"><strong class=\"p3\">{plateString[2]}</strong></span><span class=\"firstPart\"><strong class=\"p2\">{plateString[0]}</strong><strong class=\"p1\">{plateString[1]}</strong></span></div><div class=\"lastPart\"><span class=\"thirdPart\"><strong class=\"p7\">{plateString[6]}</strong><strong class=\"p8\">{plateString[7]}</strong></span></div></div>";
        }
    }

    /// <summary>
    /// One Alefba row: a letter, its two-digit code and its Latin spelling.
    /// </summary>
    class Convertlist
    {
        public string Harf { get; set; }
        public string Code { get; set; }
        public string English { get; set; }
    }
}
