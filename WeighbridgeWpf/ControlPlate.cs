/*
 * String extension methods for Iranian licence plates in an eight-character form: two digits, a
 * letter at index 2, then five digits. PlateCorction is the hub: it repairs raw camera text into
 * that shape, with '?' for unknown characters, and the encoding, formatting and English-letter
 * methods all call it first. CodPlaetConvert turns a plate into a nine-digit number by replacing
 * the letter with its two-digit code from Alefba, and CodPlaetDConvert reverses this. The
 * remaining methods validate a repaired plate, add or strip the direction marks used for display,
 * and measure how far apart two plates are.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WeighbrideLib.Helper;

namespace WeighbridgeWpf
{
    public static class ControlPlate
    {
        /// <summary>
        /// Never throws: empty input and any exception during repair both give "????????".
        /// </summary>
        public static string PlateCorction(this string textPlate)
        {
            try
            {
                if (string.IsNullOrEmpty(textPlate))
                    return "????????";

                textPlate = textPlate.ToEnglishNumber().Replace("الف", "ا");

                // Only the first non-digit is treated as the plate letter; every later non-digit
                // is overwritten with '?'. A '?' is an unknown character and is never taken as
                // the letter.
                bool letterFound = false;
                int letterIndex = -1;
                var tempTextPlate = new System.Text.StringBuilder(textPlate);
                for (int i = 0; i < tempTextPlate.Length; i++)
                {
                    if (!short.TryParse(textPlate.Substring(i, 1), out _) && textPlate[i] != '?')
                    {
                        if (letterFound)
                            tempTextPlate[i] = '?';
                        else
                        {
                            letterIndex = i;
                            letterFound = true;
                        }

                    }
                }
                // Shifts the text so the letter lands at index 2. For example "ب123456" gets "??"
                // in front, "1ب234567" gets one '?', "123ب45678" loses its first character, and a
                // letter found at index 4 or later is replaced by '?'.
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
                    case 2:
                        break;
                    case -1:
                        // No letter was found, so the character at index 2 is overwritten with '?'
                        // to mark an unknown letter.
                        if (tempTextPlate.Length >= 3)
                        {
                            tempTextPlate[2] = '?';
                            textPlate = tempTextPlate.ToString();
                        }
                        else
                            textPlate = $"{tempTextPlate}?";
                        break;
                    default:
                        if (tempTextPlate.Length - 1 >= letterIndex)
                            tempTextPlate[letterIndex] = '?';
                        textPlate = tempTextPlate.ToString();
                        break;
                }

                var newPaet = string.Empty;
                for (int i = 0; i < textPlate.Length; i++)
                {
                    // At the letter position, the digits 6 and 5 become و and د, '*' becomes ژ,
                    // and ه becomes its presentation form ﻫ. In digit positions, و and د go back
                    // to 6 and 5.
                    if (i == 2)
                    {
                        newPaet += textPlate.Substring(i, 1)
                            .Replace('6', 'و')
                            .Replace('5', 'د')
                            .Replace("الف", "ا")
                            .Replace("*", "ژ")
                            .Replace("ه", "ﻫ");
                    }
                    else
                    {
                        newPaet += textPlate.Substring(i, 1).Replace('و', '6').Replace('د', '5');
                    }
                }
                textPlate = newPaet;

                // Short text is padded with '?'.
                if (textPlate.Length < 8)
                {
                    for (int i = 0; textPlate.Length < 8; textPlate += "?", i++) ;
                }
                else if (textPlate.Length > 8)
                {
                    if (textPlate.Substring(8, 1) == "1")
                        { textPlate = textPlate.Remove(8, 1); }
                    if (textPlate.Length != 8)
                    {
                        if (textPlate.Substring(4, 1) == "1")
                        { textPlate = textPlate.Remove(4, 1); }
                        if (textPlate.Length != 8)
                        {
                            if (textPlate.Substring(6, 1) == "1")
                            { textPlate = textPlate.Remove(6, 1); }
                            if (textPlate.Length != 8)
                            { textPlate = textPlate.Remove(8); }
                        }
                    }
                }
                // An unknown last digit after a '1' is set to '0', so "12ب3451?" becomes
                // "12ب34510".
                if (textPlate.Substring(7, 1) == "?" && textPlate.Substring(6, 1) == "1") { textPlate = textPlate.Substring(0, 7) + "0"; }

            }
            catch
            {
                textPlate = "????????";
            }
            return textPlate;
        }

        /// <summary>
        /// Converts Persian digits and the Persian question mark to ASCII; all other characters are
        /// kept.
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
        /// The reverse for display; '?' is left unchanged.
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
            return input.ToString().Replace("۰", "0")
                .Replace("۱", "1")
            .Replace("۲", "2")
            .Replace("۳", "3")
            .Replace("۴", "4")
            .Replace("۵", "5")
            .Replace("۶", "6")
            .Replace("۷", "7")
            .Replace("۸", "8")
            .Replace("۹", "9")
            .Replace("؟", "?");
        }

        /// <summary>
        /// Maps each plate letter to a two-digit Code for numeric encoding and to an English
        /// spelling. Some entries share a code, such as ژ and '*', or ه and ﻫ. Decoding by code
        /// therefore returns the first entry listed, and PlateCorction then turns ه into ﻫ.
        /// </summary>
        readonly static List<Convertlist> Alefba = new()
        {
            new (){Harf="ا",Code="00",English="A"},
            new (){Harf="ب",Code="01",English="B"},
            new (){Harf="پ",Code="02",English="P"},
            new (){Harf="ت",Code="03",English="T"},
            new (){Harf="ث",Code="04",English="S"},
            new (){Harf="ج",Code="05",English="J"},
            new (){Harf="چ",Code="06",English="Ch"},
            new (){Harf="ح",Code="07",English="H"},
            new (){Harf="خ",Code="08",English="Kh"},
            new (){Harf="د",Code="09",English="D"},
            new (){Harf="ذ",Code="10",English="Z"},
            new (){Harf="ر",Code="11",English="R"},
            new (){Harf="ز",Code="12",English="Z"},
            new (){Harf="ژ",Code="13",English="Zh"},
            new (){Harf="*",Code="13",English="Zh"},
            new (){Harf="*",Code="13",English="Zh"},
            new (){Harf="س",Code="14",English="S"},
            new (){Harf="ش",Code="15",English="Sh"},
            new (){Harf="ص",Code="16",English="S"},
            new (){Harf="ض",Code="17",English="Z"},
            new (){Harf="ط",Code="18",English="T"},
            new (){Harf="ظ",Code="19",English="Z"},
            new (){Harf="ع",Code="20",English="Aa"},
            new (){Harf="غ",Code="21",English="Gh"},
            new (){Harf="ف",Code="22",English="F"},
            new (){Harf="ق",Code="23",English="Gh"},
            new (){Harf="ک",Code="24",English="K"},
            new (){Harf="گ",Code="25",English="G"},
            new (){Harf="ل",Code="26",English="L"},
            new (){Harf="م",Code="27",English="M"},
            new (){Harf="ن",Code="28",English="N"},
            new (){Harf="و",Code="29",English="V"},
            new (){Harf="ه",Code="30",English="H"},
            new (){Harf="ﻫ",Code="30",English="H"},
            new (){Harf="ی",Code="31",English="Y"},
            new (){Harf="S",Code="50",English="Zh"},
            new (){Harf="s",Code="50",English="Zh"},
            new (){Harf="D",Code="51",English="Zh"},
            new (){Harf="d",Code="51",English="Zh"},

        };

        /// <summary>
        /// Replaces the repaired letter with its English spelling, so the result may be nine
        /// characters long, as with "Ch". If the letter is '?', there is no table entry, so the letter
        /// becomes '0'.
        /// </summary>
        public static string ToEnglishNumberAndHarf(this string input)
        {
            input = PlateCorction(input);
            string harf = input.Substring(2, 1);
            var alefbaItem = Alefba.FirstOrDefault(i => i.Harf == harf);
            input = input.Substring(0, 2) + (alefbaItem?.English ?? "0") + input.Substring(3);
            return input;
        }
        /// <summary>
        /// Expects already repaired text. It is true only for exactly eight characters, a non-digit
        /// at index 2, digits everywhere else, no '?', and no '0' at indexes 0, 1, 3, 4 or 5. For
        /// example "12ب34567" passes and "10ب34567" fails.
        /// </summary>
        public static bool ControlPleat(this string plate)
        {
            if (string.IsNullOrEmpty(plate))
                return false;

            plate = plate.ToEnglishNumber();

            for (int i = 0; i < plate.Length; i++)
            {
                var chr = plate.Substring(i, 1);
                if (chr == "?")
                {
                    return false;
                }
                bool isDigit = short.TryParse(chr, out short digit);

                if (i == 2)
                {
                    if (isDigit)
                    {
                        return false;
                    }
                }
                else
                {
                    if (i < 6 && digit == 0)
                        return false;

                    if (!isDigit)
                    {
                        return false;
                    }
                }
            }

            return plate.Length == 8;
        }

        public static long CodPlaetConvert(this string plaet)
        {
            var pl = PlateCorction(plaet);
            pl = pl.ToEnglishNumber();
            var harf = pl.Substring(2, 1);

            var alefbaItem = Alefba.FirstOrDefault(i => i.Harf == harf);
            string codplaet = string.Empty;
            int position = 0;
            // Builds two digits, then the letter code, then five digits. For example "12ب34567"
            // gives "12" + "01" + "34567", which is 120134567. A '?' in a digit position becomes
            // 0, and an unknown letter becomes "99", which no letter has.
            foreach (var item in pl)
            {
                position++;
                if (position == 3)
                    codplaet += alefbaItem?.Code ?? "99";
                else
                {
                    long.TryParse(item.ToString(), out long digit);
                    codplaet += digit.ToString();
                }
            }
            // A leading zero in the plate is lost in the number, so such a code has only eight
            // digits, and CodPlaetDConvert answers it with "????????".
            long.TryParse(codplaet, out long result);
            return result;
        }

        /// <summary>
        /// Reads digits 0 to 1 as the first part, 2 to 3 as the letter code and 4 to 8 as the rest.
        /// For example 120134567 gives "12", "01" as ب, and "34567", which is "12ب34567". An
        /// unknown code gives '?'.
        /// </summary>
        public static string CodPlaetDConvert(this long codpl)
        {
            var data = codpl.ToString();
            if (data.Length < 9)
                return "????????";
            var one = data.Substring(0, 2);
            var three = data.Substring(4, 5);
            string code = data.Substring(2, 2);
            var alefbaItem = Alefba.FirstOrDefault(i => i.Code == code);
            return PlateCorction(one + (alefbaItem?.Harf ?? "?") + three);
        }

        public static string CodPlaetDConvertSpase(this long codpl)
        {
            return CodPlaetDConvert(codpl).PlaetSpase();
        }

        /// <summary>
        /// Wraps the letter in U+202D and U+202C, the left-to-right override and pop marks, so
        /// right-to-left text shows it in place between the digits. For example "12ب34567" becomes
        /// "12", a mark, "ب", a mark, then "34567".
        /// </summary>
        public static string PlaetSpase(this string codpl)
        {
            var data = PlateCorction(codpl);
            if (data.Length < 8)
                return "????????";

            var one = data.Substring(0, 2);
            var two = data.Substring(3, 3);
            var three = data.Substring(6, 2);
            var char1 = data.Substring(2, 1);
            return one + "\u202D" + char1 + "\u202C" + two + three;
            
        }

        /// <summary>
        /// Removes the two direction marks and all spaces, so the result can be passed to the other
        /// methods again.
        /// </summary>
        public static string PlaetSpaseRever(this string codpl)
        {
            return codpl.Replace('\u202D', '\0').Replace('\u202C', '\0').Replace("\0", string.Empty).Replace(" ", string.Empty);
        }


        /// <summary>
        /// Returns the map chart code PlatCityList holds for this region code. It returns 0 for
        /// values outside 10 to 99 or when no entry matches.
        /// </summary>
        public static byte MapCod(this byte endPleat)
        {
            if (endPleat < 10 || endPleat > 99)
                return 0;
            return (byte)LibCoreStandard.Share.PlatCityList.FindCodMapChartPlate(endPleat);
        }

        /// <summary>
        /// Standard dynamic-programming edit distance, where each insert, delete or substitute
        /// costs 1, compared against dif. An empty side always gives false, even when both are
        /// empty.
        /// </summary>
        public static bool LevenshteinDistance(string s, string t, int dif = 1)
        {
            s = s ?? string.Empty;
            t = t ?? string.Empty;

            int n = s.Length;
            int m = t.Length;

            if (s.Length == 0 || t.Length == 0)
                return false;

            int[,] d = new int[n + 1, m + 1];

            if (n == 0) { return false; }

            if (m == 0) { return false; }

            for (int i = 0; i <= n; d[i, 0] = i++) ;

            for (int j = 0; j <= m; d[0, j] = j++) ;

            for (int i = 1; i <= n; i++)
            {
                for (int j = 1; j <= m; j++)
                {
                    var cost = (t[j - 1] == s[i - 1]) ?0 : 1;
                    d[i, j] = Math.Min(Math.Min(d[i - 1, j] + 1, d[i, j - 1] + 1), d[i - 1, j - 1] + cost);
                }
            }

            return d[n, m] <= dif;
        }     
        
        /// <summary>
        /// Compares the decimal text of two encoded plates. A letter change can cost one or two
        /// digits: codes 01 and 02 differ by 1, but 01 and 10 differ by 2.
        /// </summary>
        public static bool LevenshteinDistance(long s, long t, int dif = 1)
        {      
            return LevenshteinDistance(s.ToString(), t.ToString(), dif);
        }
        /// <summary>
        /// Returns the raw edit distance; if one side is empty, the result is the other side's
        /// length. For example "12ب34567" and "12ب3456" give 1.
        /// </summary>
        public static int LevenshteinDistance(string s, string t)
        {
            s = s ?? string.Empty;
            t = t ?? string.Empty;

            int n = s.Length;
            int m = t.Length;

            if (n == 0) { return m; }

            if (m == 0) { return n; }

            int[,] d = new int[n + 1, m + 1];

            if (n == 0) { return m; }

            if (m == 0) { return n; }

            for (int i = 0; i <= n; d[i, 0] = i++) ;

            for (int j = 0; j <= m; d[0, j] = j++) ;

            for (int i = 1; i <= n; i++)
            {
                for (int j = 1; j <= m; j++)
                {
                    var cost = (t[j - 1] == s[i - 1]) ? 0 : 1;
                    d[i, j] = Math.Min(Math.Min(d[i - 1, j] + 1, d[i, j - 1] + 1), d[i - 1, j - 1] + cost);
                }
            }

            return d[n, m];
        }

        /// <summary>
        /// بررسي تعداد عدد متفاوت پلاک ها
        /// در پلاک ۸ رقمي اعداد بيش از يك مقدار تفاوت در محل يگان تنمديده بنابراين جمع
        /// رقم تفاوت حروف و تفاوت اعداد هرگز بيش از يك نيست
        /// به همين دليل اين الگوريتم کمي تغيير کرد
        /// </summary>
        /// <param name="s"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static int LikePlateTornetra(string s, string t)
        {
            s = s ?? string.Empty;
            t = t ?? string.Empty;

            int n = s.Length;
            int m = t.Length;

            if (n == 0) { return m; }

            if (m == 0) { return n; }

            var dif = Math.Abs(m-n);

            if (m > n)
            {
                for (int i = 0; i < dif; i++)
                {
                    s += "0";
                }
            }
            else if (n>m)
            {
                for (int i = 0; i < dif; i++)
                {
                    t += "0";
                }
            }

            var countChar = 0;
            var index = 0;
            foreach (var item in s)
            {
                if (t[index]!=item)
                {
                    countChar++;
                }
                index++;
            }
            
            return countChar;
        }

    }

    /// <summary>
    /// One row of Alefba. Code is the two-digit string placed into encoded plate numbers.
    /// </summary>
    class Convertlist
    {
        public string Harf { get; set; }
        public string Code { get; set; }
        public string English { get; set; }
    }
}
