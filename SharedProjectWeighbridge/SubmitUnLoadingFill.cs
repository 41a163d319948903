/*
 * SubmitUnLoadingFill is the full-weight entry of an unloading record. It carries the weights, the
 * remittance net weight, the driver, vehicle and plates, and the cargo parties, with range,
 * required and length checks. UnLoadingReport extends it with an id and a login time clamped to
 * StaticHellper.PirsianSuportDateTime. It also adds display values: the duration from LoginDate to
 * now, a Persian-calendar date and plate parts cut at fixed positions.
 */
using LibCoreStandard.Share;
using System.ComponentModel.DataAnnotations;


namespace SharedProjectWeighbridge;


public class SubmitUnLoadingFill: ISubmitUnLoadingFill
{
    public short FkIdUser { get; set; }

        [Range(StaticHellper.MinWeight,StaticHellper.MaxWeight,ErrorMessage ="وزن پر بین 100 تا 100000 مجاز است")]
        public int FullWeight { get; set; }

        /// <summary>
        /// The remittance net weight has the same 100–100000 range as the measured weights, so 0
        /// fails validation.
        /// </summary>
        [Range(StaticHellper.MinWeight, StaticHellper.MaxWeight, ErrorMessage = "وزن خالص بارنامه بین 100 تا 100000 مجاز است")]
        public int NetWeightRemittance { get; set; }

        public Int64 DucomentNumber { get; set; }

        [Required(ErrorMessage = " نام راننده اجباری")]
        [MaxLength(100, ErrorMessage = "حداکثر طول رشته  100 کاراکتر")]
        public string NameDriver { get; set; } = string.Empty;

        [MaxLength(15, ErrorMessage = "حداکثر طول رشته کد ملی 15 کاراکتر")]
        public string NationalCodeDriver { get; set; } = string.Empty;

        [MaxLength(100, ErrorMessage = "حداکثر طول رشته نوع خودرو 100 کاراکتر")]
        public string TypeCargoVehicle { get; set; } = string.Empty;

        /// <summary>
        /// At most 10 characters; UnLoadingReport reads only the first 8 when splitting the plate
        /// into parts.
        /// </summary>
        [Required(ErrorMessage = " فیلداجباری")]
        [MaxLength(10, ErrorMessage = "حداکثر طول رشته شماره پلاک 10 کاراکتر")]
        public string PlateNumber { get; set; } = string.Empty;

        [MaxLength(10, ErrorMessage = "حداکثر طول رشته شماره پلاک 10 کاراکتر")]
        public string PlateNumberBack { get; set; } = string.Empty;

        [MaxLength(100, ErrorMessage = "حداکثر طول رشته شماره ترانزیت 100 کاراکتر")]
        public string TransitNumber { get; set; } = string.Empty;

        public string Discripton { get; set; } = string.Empty;

        /// <summary>
        /// Required fields start as string.Empty, which Required rejects, so each must be filled
        /// before validation passes.
        /// </summary>
        [Required(ErrorMessage = " نام محصول اجباری")]
        [MaxLength(100, ErrorMessage = "حداکثر طول رشته نام محصول 100 کاراکتر")]
        public string ProdouctName { get; set; } = string.Empty;

        [Required(ErrorMessage = " نام انبار اجباری")]
        [MaxLength(100, ErrorMessage = "حداکثر طول رشته انبار 100 کاراکتر")]
        public string Store { get; set; } = string.Empty;

        [MaxLength(100, ErrorMessage = "حداکثر طول رشته شماره حواله 100 کاراکتر")]
        public string RemittanceNumber { get; set; } = string.Empty;

        [Required(ErrorMessage = " ارسال کننده اجباری")]
        [MaxLength(100, ErrorMessage = "حداکثر طول رشته ارسال کننده 100 کاراکتر")]
        public string SenderName { get; set; } = string.Empty;

        [Required(ErrorMessage = " دریافت کننده اجباری")]
        [MaxLength(100, ErrorMessage = "حداکثر طول رشته دریافت کننده 100 کاراکتر")]
        public string ReceiverName { get; set; } = string.Empty;

        [MaxLength(50, ErrorMessage = "حداکثر طول رشته  شماره تماس 50 کاراکتر")]
        public string MobileNumber { get; set; } = string.Empty;
}

public class UnLoadingReport : SubmitUnLoadingFill
    {
        public Guid Id { get; set; }

    /// <summary>
    /// Starts at the floor, so an unset LoginDate is never below it; the setter raises earlier
    /// values, such as default(DateTime), to that floor.
    /// </summary>
    private DateTime _loginDate = StaticHellper.PirsianSuportDateTime;
    public DateTime LoginDate 
    {
        get => _loginDate;
        set => _loginDate = (value < StaticHellper.PirsianSuportDateTime) ? StaticHellper.PirsianSuportDateTime : value;
    }

    /// <summary>
    /// Measures from LoginDate to the current local time as an absolute value and formats it as
    /// days.hours:minutes, so 2 hours 30 minutes gives 00.02:30.
    /// </summary>
    public string DurationLoginLogOut => ((DateTime.Now - LoginDate).Duration()).ToString("dd\\.hh\\:mm");

    /// <summary>
    /// Fixed label, not derived from any document type.
    /// </summary>
    public string TranslateTypeDoc => "تخلیه بار";

        public string LoginDateFa => StaticHellper.FaDate(LoginDate);

        /// <summary>
        /// Plate parts by position: chars 0–1 need Length above 2, char 2 above 3, chars 3–5 above
        /// 6, and chars 6–7 at least 8; otherwise the part is zeros. Each taken part goes through
        /// ControlPlate.ToFaNumber, so the 7-character plate 1234567 gives 12, 3, 456 and 00.
        /// </summary>
        public string P1 => PlateNumber.Length > 2 ? ControlPlate.ToFaNumber(PlateNumber.Substring(0, 2)) : "00";
        public string P2 => PlateNumber.Length > 3 ? ControlPlate.ToFaNumber(PlateNumber.Substring(2, 1)) : "0";
        public string P3 => PlateNumber.Length > 6 ? ControlPlate.ToFaNumber(PlateNumber.Substring(3, 3)) : "000";
        public string P4 => PlateNumber.Length >= 8 ? ControlPlate.ToFaNumber(PlateNumber.Substring(6, 2)) : "00";



        /// <summary>
        /// Same positions and fallbacks for PlateNumberBack; its empty default yields 00, 0, 000
        /// and 00.
        /// </summary>
        public string P1B => PlateNumberBack.Length > 2 ? ControlPlate.ToFaNumber(PlateNumberBack.Substring(0, 2)) : "00";
        public string P2B => PlateNumberBack.Length > 3 ? ControlPlate.ToFaNumber(PlateNumberBack.Substring(2, 1)) : "0";
        public string P3B => PlateNumberBack.Length > 6 ? ControlPlate.ToFaNumber(PlateNumberBack.Substring(3, 3)) : "000";
        public string P4B => PlateNumberBack.Length >= 8 ? ControlPlate.ToFaNumber(PlateNumberBack.Substring(6, 2)) : "00";
    [MaxLength(254)]
    public string ExportDis { get; set; } = string.Empty;
    public bool? ExportExamTokFrejectNnotset { get; set; } = null;
}
