/*
 * One row of the printed exam report; the property names are the field names of ExamReport.mrt.
 */
namespace WeighbrideLib.Model
{
    public class StimulExamReportModel
    {
        public string نام_آزمایش { get; set; } = string.Empty;
        public float مقدار_آزمایش { get; set; }
        public string وضعیت_آزمایش { get; set; } = string.Empty;
        public string زمان_آزمایش { get; set; } = string.Empty;
        public string نام_کاربر_ثبت_کننده { get; set; } = string.Empty;
    }
}
