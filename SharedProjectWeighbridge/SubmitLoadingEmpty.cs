/*
 * Empty-weight entry for a loading record. SubmitLoadingEmpty carries the entered weight, the
 * document number, and the driver, vehicle and plate fields, each with validation.
 * LoadingEmptyReport adds an id and a login time clamped to StaticHellper.PirsianSuportDateTime.
 * It also derives display values: the time elapsed since login, a Persian-calendar date, and plate
 * parts cut from PlateNumber and PlateNumberBack at fixed positions.
 */
using LibCoreStandard.Share;
using System.ComponentModel.DataAnnotations;


namespace SharedProjectWeighbridge;

public interface IOnlyEmptytUs
{
    int EmptyWeight { get; set; }
}


public class SubmitLoadingEmpty : ISubmitLoadingEmpty
{
    /// <summary>
    /// شماره بارنامه
    /// </summary>
    public Int64 DucomentNumber { get; set; }

    public short FkIdUser { get; set; }

    /// <summary>
    /// Validation accepts 100 to 100000 inclusive (the StaticHellper bounds), so an unset weight of
    /// 0 fails.
    /// </summary>
    [Range(StaticHellper.MinWeight, StaticHellper.MaxWeight, ErrorMessage = "وزن خالی بین 100 تا 100000 مجاز است ")]
    public int EmptyWeight { get; set; }

    [Required(ErrorMessage = " نام راننده اجباری")]
    [MaxLength(100, ErrorMessage = "حداکثر طول رشته  100 کاراکتر")]
    public string NameDriver { get; set; } = string.Empty;

    [MaxLength(15, ErrorMessage = "حداکثر طول رشته کد ملی 15 کاراکتر")]
    public string NationalCodeDriver { get; set; } = string.Empty;

    [MaxLength(100, ErrorMessage = "حداکثر طول رشته نوع خودرو 100 کاراکتر")]
    public string TypeCargoVehicle { get; set; } = string.Empty;

    /// <summary>
    /// Required rejects an empty string, so the string.Empty default must be replaced before the
    /// model validates.
    /// </summary>
    [Required(ErrorMessage = " فیلداجباری")]
    [MaxLength(10, ErrorMessage = "حداکثر طول رشته شماره پلاک 10 کاراکتر")]
    public string PlateNumber { get; set; } = string.Empty;

    [MaxLength(10, ErrorMessage = "حداکثر طول رشته شماره پلاک 10 کاراکتر")]
    public string PlateNumberBack { get; set; } =string.Empty;

    [MaxLength(100, ErrorMessage = "حداکثر طول رشته شماره ترانزیت 100 کاراکتر")]
    public string TransitNumber { get; set; } = string.Empty;

    public string Discripton { get; set; } =string.Empty;

    [MaxLength(50, ErrorMessage = "حداکثر طول رشته  شماره تماس 50 کاراکتر")]
    public string MobileNumber { get; set; } =string.Empty;




}

public class LoadingEmptyReport : SubmitLoadingEmpty
{
    public Guid Id { get; set; }

    private DateTime _loginDate = StaticHellper.PirsianSuportDateTime;
    public DateTime LoginDate 
    {
        get => _loginDate;
        set => _loginDate = (value < StaticHellper.PirsianSuportDateTime) ? StaticHellper.PirsianSuportDateTime : value;
    }
    /// <summary>
    /// Absolute span between now and LoginDate, formatted as days.hours:minutes; a login 1 day, 3
    /// hours and 5 minutes ago gives 01.03:05.
    /// </summary>
    public string DurationLoginLogOut => ((DateTime.Now - LoginDate).Duration()).ToString("dd\\.hh\\:mm");

    /// <summary>
    /// Fixed label, the same one TransDocType returns for WeighType.Loading.
    /// </summary>
    public string TranslateTypeDoc => "بارگیری";

    public string LoginDateFa => StaticHellper.FaDate(LoginDate);

    /// <summary>
    /// Splits PlateNumber by position into chars 0–1, char 2, chars 3–5 and chars 6–7, each passed
    /// to ControlPlate.ToFaNumber. A part falls back to zeros unless Length exceeds 2, 3 or 6, or
    /// reaches 8, respectively, so 12345678 gives 12, 3, 456 and 78.
    /// </summary>
    public string P1 => PlateNumber.Length > 2 ? ControlPlate.ToFaNumber(PlateNumber.Substring(0, 2)) : "00";
    public string P2 => PlateNumber.Length > 3 ? ControlPlate.ToFaNumber(PlateNumber.Substring(2, 1)) : "0";
    public string P3 => PlateNumber.Length > 6 ? ControlPlate.ToFaNumber(PlateNumber.Substring(3, 3)) : "000";
    public string P4 => PlateNumber.Length >= 8 ? ControlPlate.ToFaNumber(PlateNumber.Substring(6, 2)) : "00";



    /// <summary>
    /// Same positions and fallbacks applied to PlateNumberBack.
    /// </summary>
    public string P1B => PlateNumberBack.Length > 2 ? ControlPlate.ToFaNumber(PlateNumberBack.Substring(0, 2)) : "00";
    public string P2B => PlateNumberBack.Length > 3 ? ControlPlate.ToFaNumber(PlateNumberBack.Substring(2, 1)) : "0";
    public string P3B => PlateNumberBack.Length > 6 ? ControlPlate.ToFaNumber(PlateNumberBack.Substring(3, 3)) : "000";
    public string P4B => PlateNumberBack.Length >= 8 ? ControlPlate.ToFaNumber(PlateNumberBack.Substring(6, 2)) : "00";
    [MaxLength(254)]
    public string ExportDis { get; set; } = string.Empty;
    public bool? ExportExamTokFrejectNnotset { get; set; }=null;
}
