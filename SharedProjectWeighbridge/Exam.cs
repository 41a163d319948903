/*
 * Holds one quality-control result: the ExamBase fields plus a database-generated key and the exam
 * time. ExamNormal grades a result starting from 1, so a default of 0 matches no member.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SharedProjectWeighbridge;

public enum ExamNormal
{
    Normal = 1,
    Low = 2,
    High = 3,
}
public class Exam:ExamBase
{
    [Key]
    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]

    public int Id { get; set; }
    public DateTime DateExame { get; set; }
}
