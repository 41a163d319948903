/*
 * Password strength scale from Blank (0) to VeryStrong (5), each value serialized through
 * EnumMember as a text label.
 */
using System.Runtime.Serialization;

namespace LibCoreStandard.Share
{
    /// <summary>
    /// Higher values mean stronger passwords, so scores compare numerically.
    /// </summary>
    public enum PasswordScore : byte
    {
        [EnumMember(Value = "پسورد خالی")]
        Blank = 0,
        [EnumMember(Value = "پسورد خیلی ضعیف")]
        VeryWeak = 1,
        [EnumMember(Value = "پسورد ضعیف")]
        Weak = 2,
        [EnumMember(Value = "پسورد متوسط")]
        Medium = 3,
        [EnumMember(Value = "پسورد قوی")]
        Strong = 4,
        [EnumMember(Value = "پسورد عالی")]
        VeryStrong = 5,
    }
}
