using System.Runtime.Serialization;

namespace WeighbrideLib.Model
{
    /// <summary>
    /// نوع عملکرد ما با این پلاک
    /// </summary>
    public enum PlateAccType : byte
    {
        /// <summary>
        /// هیچ گونه عملکردی با این پلاک نداریم
        /// </summary>
        [EnumMember(Value = "بدون اقدام")]
        NoAction = 0,
        /// <summary>
        /// پلاک بلاک شده است
        /// </summary>
        [EnumMember(Value = "لیست سیاه")]
        Block = 1,
        /// <summary>
        /// فقط این پلاک اجازه تردد دارد
        /// </summary>
        [EnumMember(Value = "لیست سفید")]
        Allow = 2
    }
}
