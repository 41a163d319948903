/*
 * Checks the Persian labels from EnumTranslator: GetDisplayName for the five UserRole values
 * listed, and TransExamineType for the three ExamNormal grades plus its fallback for a value
 * outside the enum.
 */
using SharedProjectWeighbridge;
using WeighbrideLib.Helper;

namespace Weighbridge.Tests;

public class EnumTranslatorTests
{
    [Theory]
    [InlineData(UserRole.Admin, "مدیر")]
    [InlineData(UserRole.Deputy, "معاون")]
    [InlineData(UserRole.Submit, "باسکول")]
    [InlineData(UserRole.Expert, "کنترل کیفیت")]
    [InlineData(UserRole.Report, "گزارش گیر")]
    public void GetDisplayNameGivesEachRoleItsLabel(UserRole role, string label)
    {
        Assert.Equal(label, EnumTranslator.GetDisplayName(role));
    }

    [Theory]
    [InlineData(ExamNormal.Normal, "نرمال")]
    [InlineData(ExamNormal.Low, "پایین")]
    [InlineData(ExamNormal.High, "بالا")]
    // A new ExamReport leaves its grade at 0, which is no ExamNormal member.
    [InlineData((ExamNormal)0, "عدم شناسایی نوع")]
    public void TransExamineTypeGivesEachGradeItsLabel(ExamNormal grade, string label)
    {
        // Labels are compared exactly, so any change to their wording in EnumTranslator fails
        // these rows.
        Assert.Equal(label, EnumTranslator.TransExamineType(grade));
    }
}
