/*
 * The entries that PlatCityList searches: one per two-digit region code of Iranian plates (LastPL),
 * with its province (OstanName) and the province's centre (NameCity). CodMapChart numbers the 31
 * provinces 1 to 31 in alphabetical order, so all codes of one province share it. Harf is not set:
 * no entry here is narrowed to a town by the plate letter.
 */
using LibCoreStandard.ObjHelper;
using System.Collections.Generic;

namespace LibCoreStandard.Share
{
    public static partial class PlatCityList
    {
        /// <summary>
        /// The static constructor runs once, before any static member of PlatCityList is first
        /// used, so ListPlatCity is filled before any lookup reads it. If it threw, every later use
        /// of the type would throw TypeInitializationException.
        /// </summary>
        static PlatCityList()
        {
            // Holds 76 entries with Id 1 to 76 in ascending LastPL order, and each LastPL appears
            // once. Codes absent from the list, such as 26, 50, 70 or 90, find no entry. Every
            // CodMapChart value from 1 to 31 occurs, so each province has at least one code.
            // Tehran (8) has twelve codes: 10, 11, 20, 22, 33, 40, 44, 55, 66, 77, 88 and 99.
            // Provinces such as Qom (16), Ilam (98) and Zanjan (87) have a single code.
            ListPlatCity = new List<PlateCity>
            {
                new PlateCity { Id = 1, LastPL = 10, CodMapChart = 8, NameCity = "تهران", OstanName = "تهران" },
                new PlateCity { Id = 2, LastPL = 11, CodMapChart = 8, NameCity = "تهران", OstanName = "تهران" },
                new PlateCity { Id = 3, LastPL = 12, CodMapChart = 11, NameCity = "مشهد", OstanName = "خراسان رضوی" },
                new PlateCity { Id = 4, LastPL = 13, CodMapChart = 4, NameCity = "اصفهان", OstanName = "اصفهان" },
                new PlateCity { Id = 5, LastPL = 14, CodMapChart = 13, NameCity = "اهواز", OstanName = "خوزستان" },
                new PlateCity { Id = 6, LastPL = 15, CodMapChart = 1, NameCity = "تبریز", OstanName = "آذربایجان شرقی" },
                new PlateCity { Id = 7, LastPL = 16, CodMapChart = 19, NameCity = "قم", OstanName = "قم" },
                new PlateCity { Id = 8, LastPL = 17, CodMapChart = 2, NameCity = "ارومیه", OstanName = "آذربایجان غربی" },
                new PlateCity { Id = 9, LastPL = 18, CodMapChart = 30, NameCity = "همدان", OstanName = "همدان" },
                new PlateCity { Id = 10, LastPL = 19, CodMapChart = 22, NameCity = "کرمانشاه", OstanName = "کرمانشاه" },
                new PlateCity { Id = 11, LastPL = 20, CodMapChart = 8, NameCity = "تهران", OstanName = "تهران" },
                new PlateCity { Id = 12, LastPL = 21, CodMapChart = 5, NameCity = "کرج", OstanName = "البرز" },
                new PlateCity { Id = 13, LastPL = 22, CodMapChart = 8, NameCity = "تهران", OstanName = "تهران" },
                new PlateCity { Id = 14, LastPL = 23, CodMapChart = 4, NameCity = "اصفهان", OstanName = "اصفهان" },
                new PlateCity { Id = 15, LastPL = 24, CodMapChart = 13, NameCity = "اهواز", OstanName = "خوزستان" },
                new PlateCity { Id = 16, LastPL = 25, CodMapChart = 1, NameCity = "تبریز", OstanName = "آذربایجان شرقی" },
                new PlateCity { Id = 17, LastPL = 27, CodMapChart = 2, NameCity = "ارومیه", OstanName = "آذربایجان غربی" },
                new PlateCity { Id = 18, LastPL = 30, CodMapChart = 5, NameCity = "کرج", OstanName = "البرز" },
                new PlateCity { Id = 19, LastPL = 31, CodMapChart = 26, NameCity = "خرم آباد", OstanName = "لرستان" },
                new PlateCity { Id = 20, LastPL = 32, CodMapChart = 12, NameCity = "بجنورد", OstanName = "خراسان شمالی" },
                new PlateCity { Id = 21, LastPL = 33, CodMapChart = 8, NameCity = "تهران", OstanName = "تهران" },
                new PlateCity { Id = 22, LastPL = 34, CodMapChart = 13, NameCity = "اهواز", OstanName = "خوزستان" },
                new PlateCity { Id = 23, LastPL = 35, CodMapChart = 1, NameCity = "تبریز", OstanName = "آذربایجان شرقی" },
                new PlateCity { Id = 24, LastPL = 36, CodMapChart = 11, NameCity = "مشهد", OstanName = "خراسان رضوی" },
                new PlateCity { Id = 25, LastPL = 37, CodMapChart = 2, NameCity = "ارومیه", OstanName = "آذربایجان غربی" },
                new PlateCity { Id = 26, LastPL = 40, CodMapChart = 8, NameCity = "تهران", OstanName = "تهران" },
                new PlateCity { Id = 27, LastPL = 41, CodMapChart = 26, NameCity = "خرم آباد", OstanName = "لرستان" },
                new PlateCity { Id = 28, LastPL = 42, CodMapChart = 11, NameCity = "مشهد", OstanName = "خراسان رضوی" },
                new PlateCity { Id = 29, LastPL = 43, CodMapChart = 4, NameCity = "اصفهان", OstanName = "اصفهان" },
                new PlateCity { Id = 30, LastPL = 44, CodMapChart = 8, NameCity = "تهران", OstanName = "تهران" },
                new PlateCity { Id = 31, LastPL = 45, CodMapChart = 21, NameCity = "کرمان", OstanName = "کرمان" },
                new PlateCity { Id = 32, LastPL = 46, CodMapChart = 25, NameCity = "رشت", OstanName = "گیلان" },
                new PlateCity { Id = 33, LastPL = 47, CodMapChart = 28, NameCity = "اراک", OstanName = "مرکزی" },
                new PlateCity { Id = 34, LastPL = 48, CodMapChart = 7, NameCity = "بوشهر", OstanName = "بوشهر" },
                new PlateCity { Id = 35, LastPL = 49, CodMapChart = 23, NameCity = "یاسوج", OstanName = "کهگیلویه و بویراحمد" },
                new PlateCity { Id = 36, LastPL = 51, CodMapChart = 20, NameCity = "سنندج", OstanName = "کردستان" },
                new PlateCity { Id = 37, LastPL = 52, CodMapChart = 10, NameCity = "بیرجند", OstanName = "خراسان جنوبی" },
                new PlateCity { Id = 38, LastPL = 53, CodMapChart = 4, NameCity = "اصفهان", OstanName = "اصفهان" },
                new PlateCity { Id = 39, LastPL = 54, CodMapChart = 31, NameCity = "یزد", OstanName = "یزد" },
                new PlateCity { Id = 40, LastPL = 55, CodMapChart = 8, NameCity = "تهران", OstanName = "تهران" },
                new PlateCity { Id = 41, LastPL = 56, CodMapChart = 25, NameCity = "رشت", OstanName = "گیلان" },
                new PlateCity { Id = 42, LastPL = 58, CodMapChart = 7, NameCity = "بوشهر", OstanName = "بوشهر" },
                new PlateCity { Id = 43, LastPL = 59, CodMapChart = 24, NameCity = "گرگان", OstanName = "گلستان" },
                new PlateCity { Id = 44, LastPL = 61, CodMapChart = 20, NameCity = "سنندج", OstanName = "کردستان" },
                new PlateCity { Id = 45, LastPL = 62, CodMapChart = 27, NameCity = "ساری", OstanName = "مازندران" },
                new PlateCity { Id = 46, LastPL = 63, CodMapChart = 17, NameCity = "شیراز", OstanName = "فارس" },
                new PlateCity { Id = 47, LastPL = 64, CodMapChart = 31, NameCity = "یزد", OstanName = "یزد" },
                new PlateCity { Id = 48, LastPL = 65, CodMapChart = 21, NameCity = "کرمان", OstanName = "کرمان" },
                new PlateCity { Id = 49, LastPL = 66, CodMapChart = 8, NameCity = "تهران", OstanName = "تهران" },
                new PlateCity { Id = 50, LastPL = 67, CodMapChart = 4, NameCity = "اصفهان", OstanName = "اصفهان" },
                new PlateCity { Id = 51, LastPL = 68, CodMapChart = 5, NameCity = "کرج", OstanName = "البرز" },
                new PlateCity { Id = 52, LastPL = 69, CodMapChart = 24, NameCity = "گرگان", OstanName = "گلستان" },
                new PlateCity { Id = 53, LastPL = 71, CodMapChart = 9, NameCity = "شهرکرد", OstanName = "چهارمحال و بختیاری" },
                new PlateCity { Id = 54, LastPL = 72, CodMapChart = 27, NameCity = "ساری", OstanName = "مازندران" },
                new PlateCity { Id = 55, LastPL = 73, CodMapChart = 17, NameCity = "شیراز", OstanName = "فارس" },
                new PlateCity { Id = 56, LastPL = 74, CodMapChart = 11, NameCity = "مشهد", OstanName = "خراسان رضوی" },
                new PlateCity { Id = 57, LastPL = 75, CodMapChart = 21, NameCity = "کرمان", OstanName = "کرمان" },
                new PlateCity { Id = 58, LastPL = 76, CodMapChart = 25, NameCity = "رشت", OstanName = "گیلان" },
                new PlateCity { Id = 59, LastPL = 77, CodMapChart = 8, NameCity = "تهران", OstanName = "تهران" },
                new PlateCity { Id = 60, LastPL = 78, CodMapChart = 5, NameCity = "کرج", OstanName = "البرز" },
                new PlateCity { Id = 61, LastPL = 79, CodMapChart = 18, NameCity = "قزوین", OstanName = "قزوین" },
                new PlateCity { Id = 62, LastPL = 81, CodMapChart = 9, NameCity = "شهرکرد", OstanName = "چهارمحال و بختیاری" },
                new PlateCity { Id = 63, LastPL = 82, CodMapChart = 27, NameCity = "ساری", OstanName = "مازندران" },
                new PlateCity { Id = 64, LastPL = 83, CodMapChart = 17, NameCity = "شیراز", OstanName = "فارس" },
                new PlateCity { Id = 65, LastPL = 84, CodMapChart = 29, NameCity = "بندرعباس", OstanName = "هرمزگان" },
                new PlateCity { Id = 66, LastPL = 85, CodMapChart = 16, NameCity = "زاهدان", OstanName = "سیستان و بلوچستان" },
                new PlateCity { Id = 67, LastPL = 86, CodMapChart = 15, NameCity = "سمنان", OstanName = "سمنان" },
                new PlateCity { Id = 68, LastPL = 87, CodMapChart = 14, NameCity = "زنجان", OstanName = "زنجان" },
                new PlateCity { Id = 69, LastPL = 88, CodMapChart = 8, NameCity = "تهران", OstanName = "تهران" },
                new PlateCity { Id = 70, LastPL = 91, CodMapChart = 3, NameCity = "اردبیل", OstanName = "اردبیل" },
                new PlateCity { Id = 71, LastPL = 92, CodMapChart = 27, NameCity = "ساری", OstanName = "مازندران" },
                new PlateCity { Id = 72, LastPL = 93, CodMapChart = 17, NameCity = "شیراز", OstanName = "فارس" },
                new PlateCity { Id = 73, LastPL = 94, CodMapChart = 29, NameCity = "بندرعباس", OstanName = "هرمزگان" },
                new PlateCity { Id = 74, LastPL = 95, CodMapChart = 16, NameCity = "زاهدان", OstanName = "سیستان و بلوچستان" },
                new PlateCity { Id = 75, LastPL = 98, CodMapChart = 6, NameCity = "ایلام", OstanName = "ایلام" },
                new PlateCity { Id = 76, LastPL = 99, CodMapChart = 8, NameCity = "تهران", OstanName = "تهران" },
            };
        }
    }
}
