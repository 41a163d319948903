/*
 * Matches an eight-character plate against the shared PlateCity list by the number in its last two
 * characters, and sometimes also by a letter segment. The matching entry gives an id, a map chart
 * code, or a city name with the province name as a fallback. Every lookup scans ListPlatCity in
 * list order, so the first matching entry wins.
 */
using LibCoreStandard.ObjHelper;
using System.Collections.Generic;
using System.Linq;

namespace LibCoreStandard.Share
{
    public static partial class PlatCityList
    {
        public static readonly List<PlateCity> ListPlatCity;

        /// <summary>
        /// Returns 0 when no entry has both this Harf and this LastPL.
        /// </summary>
        public static short FindIdAsPlate(string harf, byte lastPl)
        {
            var plateCity = ListPlatCity.Find(i => i.Harf == harf && i.LastPL == lastPl);
            if (plateCity != null)
                return plateCity.Id;
            else
                return 0;
        }

        public static short FindIdAsPlate(this string plate)
        {
            byte lastPl;
            if (string.IsNullOrEmpty(plate))
                return 0;

            if (plate.Length != 8)
                return 0;

            // Characters 6 and 7 give LastPL; for example, "12A34567" gives 67 and harf "A". A
            // non-numeric pair returns 0.
            if (!byte.TryParse(plate.Substring(6, 2), out lastPl))
                return 0;

            string harf = plate.Substring(2, 1);

            var plateCity = ListPlatCity.Find(i => i.Harf == harf && i.LastPL == lastPl);
            if (plateCity != null)
                return plateCity.Id;
            else
                return 0;
        }

        public static short FindCodMapChartPlate(this string plate)
        {
            byte lastPl;
            if (string.IsNullOrEmpty(plate))
                return 0;

            if (plate.Length != 8)
                return 0;

            if (!byte.TryParse(plate.Substring(6, 2), out lastPl))
                return 0;

            // Only LastPL is compared, so the first entry with that number supplies the code.
            var plateCity = ListPlatCity.Find(i => i.LastPL == lastPl);
            if (plateCity != null)
                return plateCity.CodMapChart;
            else
                return 0;
        }

        public static string FindNameCityChartPlate(this string plate)
        {
            byte lastPl;
           

            if (string.IsNullOrEmpty(plate))
                return "ناشناس";

            if (plate.Length != 8)
                return "ناشناس";
           
            if (!byte.TryParse(plate.Substring(6, 2), out lastPl))
                return "ناشناس";

            var matches = ListPlatCity.Where(i => i.LastPL == lastPl);
            if(!matches.Any())
                return "ناشناس";

            // Harf is compared with the letter at index 2, as in FindIdAsPlate.
            var res = matches.FirstOrDefault(i=>i.Harf == plate.Substring(2,1));
            if (res != null)
                return res.NameCity;

            // The set is known to be non-empty here, so FirstOrDefault returns an entry.
            return matches.FirstOrDefault().OstanName;
        }

        public static short FindCodMapChartPlate(this byte lastPl)
        {
           
            var plateCity = ListPlatCity.Find(i => i.LastPL == lastPl);
            if (plateCity != null)
                return plateCity.CodMapChart;
            else
                return 0;
        }
    }
}
