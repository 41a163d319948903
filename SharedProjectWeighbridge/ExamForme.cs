/*
 * Defines an exam form with a name, a unit and the inclusive range MinValue to MaxValue that
 * ExamReport grades values against; ExamForme adds the database-generated key.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SharedProjectWeighbridge;
public class ExamFormeBase
{
    [Required(ErrorMessage = "نام کنترل و کیفیت اجباری")]
    [MaxLength(100, ErrorMessage = "حداکثر طول مجاز نام کنترل و کیفیت 100")]
    public string NameExam { get; set; } = string.Empty;
    /// <summary>
    /// Nothing here checks that MinValue does not exceed MaxValue.
    /// </summary>
    public float MinValue { get; set; }
    public float MaxValue { get; set; }
    [Required(ErrorMessage = "واحد کنترل و کیفیت را وارد کنید")]
    public string Unit { get; set; } = string.Empty;
}
public class ExamForme : ExamFormeBase
{
    [Key]
    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]

    public int Id { get; set; }
}
