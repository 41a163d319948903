/*
 * Exam result for display: the form's name and unit, the submitting user's name, a grade and a
 * Persian-calendar date string.
 */
using LibCoreStandard.Share;
using System.ComponentModel.DataAnnotations;

namespace SharedProjectWeighbridge;
public interface IExamReport
{
    public string NameExame { get; set; }
    public string NameUserSubmit { get; set; }
    public ExamNormal NormalVaue { get; set; }
    public string Unit { get; set; }
    public int Id { get; set; }
    public float ValueExame { get; set; }
    public DateTime DateExame { get; set; }
    public string DateFa { get; }

}

public class ExamReport : Exam, IExamReport
{
    public string NameExame { get; set; } = string.Empty;

    public string NameUserSubmit { get; set; } = string.Empty;
    /// <summary>
    /// The parameterless constructor leaves NormalVaue at 0, which is no ExamNormal member.
    /// </summary>
    public ExamReport()
    {

    }

    /// <summary>
    /// Grades valueExam against the form: above MaxValue is High, below MinValue is Low, and
    /// anything inside the inclusive range is Normal. With Min 2 and Max 5, 5 is Normal, 5.1 is
    /// High and 1.9 is Low.
    /// </summary>
    public ExamReport(ExamFormeBase argo, float valueExam, string nameUser)
    {
        if (valueExam > argo.MaxValue)
        {
            this.NormalVaue = ExamNormal.High;
        }
        else if (valueExam < argo.MinValue)
        {
            this.NormalVaue = ExamNormal.Low;
        }
        else
        {
           this.NormalVaue =  ExamNormal.Normal;
        }

        this.ValueExame = valueExam;
        this.Unit = argo.Unit;
        this.NameExame = argo.NameExam;
        this.NameUserSubmit = nameUser;
    }

    public ExamNormal NormalVaue { get; set; }
    public string Unit { get; set; }
    public string DateFa => StaticHellper.FaDate(DateExame);
}
