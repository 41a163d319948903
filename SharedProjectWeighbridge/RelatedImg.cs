/*
 * Image records tied to a weigh record by its Guid. RelatedImgBase holds a stored address, a name
 * of up to 50 characters and an AutoAdd flag, and RelatedImg adds the key. RelatedImgAdd carries
 * the image itself as raw bytes.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SharedProjectWeighbridge;

public class RelatedImgBase
{
    public Guid FkIdWeigh { get; set; }
    public string AdrPic { get; set; }

    [Required]
    [MaxLength(50)]

    public string Name { get; set; }
    public bool AutoAdd { get; set; }
}
public class RelatedImg : RelatedImgBase
{
    [Key]
    public Guid Id { get; set; }
}

public class RelatedImgReport : RelatedImg
{ }

public class RelatedImgAdd
{
    public Guid IdWeigh { get; set; }

    public byte[] Pic { get; set; }

   
    [Required(ErrorMessage = "نام تصوبر اجباری")]
    [MaxLength(50,ErrorMessage ="طول رشته نام تصویر حداکثر 50 کاراکتر")]
    public string Name { get; set; }
    public bool AutoAdd { get; set; }


}
