/*
 * Holds one truck weighing as a single flat record: full and empty weights, driver and plate,
 * cargo, store, sender and receiver, remittance and transit details, and the id of the user who
 * recorded it. Because it implements several interfaces, the same object can be passed wherever
 * one of those narrower views is expected. All checks come from data annotations. Both weights and
 * the remittance weight must lie between 100 and 100000 inclusive, so the default of 0 fails.
 * Required strings start as string.Empty, so they are never null, but they fail validation until
 * they are filled.
 */
using System.ComponentModel.DataAnnotations;

namespace SharedProjectWeighbridge;

/// <summary>
/// this class for use entity framew
/// </summary>
public class WeighbridgeRowBase : IShareWeighBaseALl, IVehicleTraffic, IOnlyEmptytUs, IOnlyFillUs, IUsAllFill
{
    /// <summary>
    /// شماره بارنامه
    /// </summary>
    public long DucomentNumber { get; set; }


    /// <summary>
    /// رکورد یوزری که عملیات را ثبت کرده است
    /// </summary>
    public short FkIdUser { get; set; }

    #region fill and empty

    /// <summary>
    /// وزن پر کشنده
    /// </summary>
    [Range(100, 100000, ErrorMessage = "وزن  پر بین 100 تا 100000 مجاز است")]
    public int FullWeight { get; set; }

    /// <summary>
    /// وزن خالی کشنده
    /// </summary>
    [Range(100, 100000, ErrorMessage = "وزن  پر بین 100 تا 100000 مجاز است ")]

    public int EmptyWeight { get; set; }

    #endregion
    /// <summary>
    /// نام راننده
    /// </summary>
    [Required(ErrorMessage = " نام راننده اجباری")]
    [MaxLength(100, ErrorMessage = "حداکثر طول رشته  100 کاراکتر")]
    public string NameDriver { get; set; } = string.Empty;
    /// <summary>
    /// کد ملی راننده
    /// </summary>
    [MaxLength(15, ErrorMessage = "حداکثر طول رشته کد ملی 15 کاراکتر")]
    public string NationalCodeDriver { get; set; } = string.Empty;
    /// <summary>
    /// شماره پلاک
    /// </summary>
    [Required(ErrorMessage = " فیلداجباری")]
    [MaxLength(10, ErrorMessage = "حداکثر طول رشته شماره پلاک 10 کاراکتر")]
    public string PlateNumber { get; set; } = string.Empty;
    /// <summary>
    /// شماره پلاک ریموک
    /// </summary>
    [MaxLength(10, ErrorMessage = "حداکثر طول رشته شماره پلاک 10 کاراکتر")]
    public string PlateNumberBack { get; set; } = string.Empty;
    /// <summary>
    /// نوع خودرو
    /// </summary>
    [MaxLength(100, ErrorMessage = "حداکثر طول رشته نوع خودرو 100 کاراکتر")]
    public string TypeCargoVehicle { get; set; } = string.Empty;
    /// <summary>
    /// توضیحات
    /// </summary>
    public string Discripton { get; set; } = string.Empty;


    #region Sender And Receiving

    /// <summary>
    /// کالا
    /// </summary>
    [Required(ErrorMessage = " نام محصول اجباری")]
    [MaxLength(100, ErrorMessage = "حداکثر طول رشته نام محصول 100 کاراکتر")]
    public string ProdouctName { get; set; } = string.Empty;

    /// <summary>
    /// نام انبار
    /// </summary>
    [Required(ErrorMessage = " نام انبار اجباری")]
    [MaxLength(100, ErrorMessage = "حداکثر طول رشته انبار 100 کاراکتر")]
    public string Store { get; set; } = string.Empty;


    /// <summary>
    /// شماره حواله
    /// </summary>
    [MaxLength(100, ErrorMessage = "حداکثر طول رشته شماره حواله 100 کاراکتر")]
    public string RemittanceNumber { get; set; } = string.Empty;
    /// <summary>
    /// ارسال کننده
    /// </summary>
    [Required(ErrorMessage = " ارسال کننده اجباری")]
    [MaxLength(100, ErrorMessage = "حداکثر طول رشته ارسال کننده 100 کاراکتر")]
    public string SenderName { get; set; } = string.Empty;
    /// <summary>
    /// دریافت کننده
    /// </summary>
    [Required(ErrorMessage = " دریافت کننده اجباری")]
    [MaxLength(100, ErrorMessage = "حداکثر طول رشته دریافت کننده 100 کاراکتر")]
    public string ReceiverName { get; set; } = string.Empty;

    /// <summary>
    /// وزن مندرج بر حواله
    /// </summary>
    [Range(100, 100000, ErrorMessage = "وزن خالص بارنامه بین 100 تا 100000 مجاز است")]
    public int NetWeightRemittance { get; set; }

    #endregion



    #region Transit
    /// <summary>
    /// شماره ترانزیت
    /// </summary>
    [MaxLength(100, ErrorMessage = "حداکثر طول رشته شماره ترانزیت 100 کاراکتر")]
    public string TransitNumber { get; set; } = string.Empty;

    /// <summary>
    /// Mony has no validation attribute, so any int passes, including zero and negative values.
    /// Like the transit number and mobile number beside it, it can be left at its default.
    /// </summary>
    public int Mony { get; set; }
    /// <summary>
    /// شماره تماس
    /// </summary>
    [MaxLength(50, ErrorMessage = "حداکثر طول رشته  شماره تماس 50 کاراکتر")]
    public string MobileNumber { get; set; } = string.Empty;
    #endregion
}
