/*
 * Persian labels for enums the windows show: a user role (the labels StaticHellper already holds)
 * and an exam result's grade.
 */
using SharedProjectWeighbridge;

namespace WeighbrideLib.Helper
{
    public static class EnumTranslator
    {
        public static string GetDisplayName(UserRole userRole) => StaticHellper.TranslateUserType(userRole);

        public static string TransExamineType(ExamNormal examNormal) => examNormal switch
        {
            ExamNormal.Normal => "نرمال",
            ExamNormal.Low => "پایین",
            ExamNormal.High => "بالا",
            _ => "عدم شناسایی نوع"
        };
    }
}
