/*
 * One weighing as the printed receipts and the all-documents report see it; the property names are
 * the field names of the .mrt templates.
 */
namespace WeighbrideLib.Model
{
    /// <summary>
    /// Number fields start at 0 and text fields at empty, so no field is null after construction.
    /// </summary>
    public class StimulReportModel
    {
        public int اختلاف_تناژ_بارنامه { get; set; }
        public string انبار { get; set; } = string.Empty;
        /// <summary>
        /// Entry and exit times are strings, so whoever fills the row decides their format; the
        /// template receives only text.
        /// </summary>
        public string زمان_خروج { get; set; } = string.Empty;
        public string زمان_ورود { get; set; } = string.Empty;
        public string توضیح_کارشناس { get; set; } = string.Empty;
        public string توضیحات { get; set; } = string.Empty;
        /// <summary>
        /// These eight plate fields split the front and back plates into the parts of the
        /// eight-character form: the first two digits, the letter, the next three digits and the
        /// last two digits.
        /// </summary>
        public string حرف_پلاک_جلو { get; set; } = string.Empty;
        public string حرف_پلاک_عقب { get; set; } = string.Empty;
        public string دو_رقم_اول_پلاک_جلو { get; set; } = string.Empty;
        public string دو_رقم_آخر_پلاک_جلو { get; set; } = string.Empty;
        public string دو_رقم_آخر_پلاک_عقب { get; set; } = string.Empty;
        public string دو_رقم_اول_پلاک_عقب { get; set; } = string.Empty;
        public string سه_رقم_سوم_پلاک_جلو { get; set; } = string.Empty;
        public string سه_رقم_سوم_پلاک_عقب { get; set; } = string.Empty;
        public string شماره_ترانزیت { get; set; } = string.Empty;
        public string شماره_حواله { get; set; } = string.Empty;
        /// <summary>
        /// A long, matching the Int64 DucomentNumber of the weigh record.
        /// </summary>
        public long شماره_سند { get; set; }
        public string فرستنده { get; set; } = string.Empty;
        /// <summary>
        /// An int, like the Mony field of WeighbridgeRowBase.
        /// </summary>
        public int مبلغ_باسکول { get; set; }
        public string مدت_زمان_انجام { get; set; } = string.Empty;
        public string نام_راننده { get; set; } = string.Empty;
        public string نام_محصول { get; set; } = string.Empty;
        public string نظر_کارشناس { get; set; } = string.Empty;
        public string نوع_سند { get; set; } = string.Empty;
        /// <summary>
        /// The weights are ints, the same type as FullWeight, EmptyWeight and NetWeightRemittance
        /// in WeighbridgeRowBase.
        /// </summary>
        public int وزن_خالص { get; set; }
        public int وزن_خالص_بارنامه { get; set; }
        public int وزن_خالی { get; set; }
        public int وزن_پر { get; set; }
        public string کدملی { get; set; } = string.Empty;
        public string گیرنده { get; set; } = string.Empty;
        public string شماره_موبایل { get; set; } = string.Empty;
        public string نوع_خودرو { get; set; } = string.Empty;
    }
}
