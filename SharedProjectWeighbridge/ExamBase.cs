/*
 * Fields shared by exam records: the submitting user, the measured value, and links to an exam
 * form and a weigh record.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SharedProjectWeighbridge;

public class ExamBase
{
    public short FkIdUser { get; set; }
    public float ValueExame { get; set; }
    public int FkIdExamFrome { get; set; }
    public Guid FkIdWeigh { get; set; }
}
