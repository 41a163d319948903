/*
 * Fields every weigh record carries: document number, remittance net weight, submitting user, full
 * and empty weights, driver, vehicle, plates, cargo parties and an amount. Validation attributes
 * define the accepted input: weights between StaticHellper.MinWeight and MaxWeight inclusive,
 * required names and length caps.
 */
using System.ComponentModel.DataAnnotations;



namespace SharedProjectWeighbridge;

public class WeighbridgeRowBase : IShareWeighBaseALl, IVehicleTraffic, IOnlyEmptytUs, IOnlyFillUs, IUsAllFill
{
    /// <summary>
    /// NetWeightRemittance below has no Range check here, unlike in SubmitUnLoadingFill, so 0
    /// passes validation.
    /// </summary>
    public Int64 DucomentNumber { get; set; }
    /// <summary>
    /// وزن خالص بارنامه
    /// </summary>
    public int NetWeightRemittance { get; set; }

    /// <summary>
    /// شناسه کاربر ثبت کننده 
    /// </summary>
    public short FkIdUser { get; set; }

    /// <summary>
    /// Both weights must lie between 100 and 100000 when validated, so a default of 0 fails;
    /// nothing here requires FullWeight to exceed EmptyWeight.
    /// </summary>
    [Range(StaticHellper.MinWeight,StaticHellper.MaxWeight ,ErrorMessage ="وزن پر بین 100 تا 100000 مجاز است ")]

    public int FullWeight { get; set; }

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
    /// Required and capped at 10 characters; the report splits only the first 8 into display parts.
    /// </summary>
    [Required(ErrorMessage = " فیلداجباری")]
    [MaxLength(10, ErrorMessage = "حداکثر طول رشته شماره پلاک 10 کاراکتر")]
    public string PlateNumber { get; set; }  =string.Empty;

    [MaxLength(10, ErrorMessage = "حداکثر طول رشته شماره پلاک 10 کاراکتر")]
    public string PlateNumberBack {get;set;} = string.Empty;

    [MaxLength(100, ErrorMessage = "حداکثر طول رشته شماره ترانزیت 100 کاراکتر")]
    public string TransitNumber { get; set; } = string.Empty;

    public string Discripton { get; set; } =string.Empty;

    /// <summary>
    /// Required strings start as string.Empty, which Required rejects, so they must be filled for
    /// validation to pass.
    /// </summary>
    [Required(ErrorMessage = " نام محصول اجباری")]
    [MaxLength(100, ErrorMessage = "حداکثر طول رشته نام محصول 100 کاراکتر")]
    public string ProdouctName { get; set; } = string.Empty;

    [Required(ErrorMessage = " نام انبار اجباری")]
    [MaxLength(100, ErrorMessage = "حداکثر طول رشته انبار 100 کاراکتر")]
    public string Store { get; set; } = string.Empty;

    [MaxLength(100, ErrorMessage = "حداکثر طول رشته شماره حواله 100 کاراکتر")]
    public string RemittanceNumber { get; set; } =string.Empty;

    [Required(ErrorMessage = " ارسال کننده اجباری")]
    [MaxLength(100, ErrorMessage = "حداکثر طول رشته ارسال کننده 100 کاراکتر")]
    public string SenderName { get; set; } =string.Empty;

    [Required(ErrorMessage = " دریافت کننده اجباری")]
    [MaxLength(100, ErrorMessage = "حداکثر طول رشته دریافت کننده 100 کاراکتر")]
    public string ReceiverName { get; set; } =string.Empty;

    [MaxLength(50, ErrorMessage = "حداکثر طول رشته  شماره تماس 50 کاراکتر")]

    public string MobileNumber { get; set; } =string.Empty;
        public int Mony { get; set; }
}
