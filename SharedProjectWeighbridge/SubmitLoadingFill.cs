/*
 * Full-weight entry for a loading record, with product, store, remittance, sender and receiver;
 * IOnlyFillUs names the product and store members.
 */
using System.ComponentModel.DataAnnotations;

namespace SharedProjectWeighbridge;

public interface IOnlyFillUs
{
    string ProdouctName { get; set; }
    string Store { get; set; }
}




    public  class SubmitLoadingFill: ISubmitLoadingFill
    {

        public Guid Id { get; set; }

    /// <summary>
    /// Accepts 100 to 100000 inclusive, so the default of 0 fails validation.
    /// </summary>
    [Range(StaticHellper.MinWeight, StaticHellper.MaxWeight, ErrorMessage = "وزن پر بین 100 تا 100000 مجاز است ")]
    public int FullWeight { get; set; }

    /// <summary>
    /// ProdouctName and Store have no initializer, so they start null, which Required rejects just
    /// as it rejects an empty string.
    /// </summary>
    [Required(ErrorMessage = "  نام محصول اجباری")]
    [MaxLength(100, ErrorMessage = "حداکثر طول رشته  100 کاراکتر")]
    public string ProdouctName { get; set; }

    [MaxLength(100, ErrorMessage = "حداکثر طول رشته انبار 100 کاراکتر")]
    [Required(ErrorMessage = " نام انبار اجباری")]
    public string Store { get; set; }

    [MaxLength(100, ErrorMessage = "حداکثر طول رشته شماره حواله 100 کاراکتر")]
    public string RemittanceNumber { get; set; } = string.Empty;

    [Required(ErrorMessage = " ارسال کننده اجباری")]
    [MaxLength(100, ErrorMessage = "حداکثر طول رشته ارسال کننده 100 کاراکتر")]
    public string SenderName { get; set; } = string.Empty;

    [Required(ErrorMessage = " دریافت کننده اجباری")]
    [MaxLength(100, ErrorMessage = "حداکثر طول رشته دریافت کننده 100 کاراکتر")]
    public string ReceiverName { get; set; } = string.Empty;

    public int Mony { get; set; }


}
