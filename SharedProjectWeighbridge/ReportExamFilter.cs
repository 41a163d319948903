/*
 * Date range with Take and Skip paging for exam reports; unlike FilterDbReportBase, these dates
 * are not clamped, so unset values stay default(DateTime).
 */
using LibCoreStandard.Share;

namespace SharedProjectWeighbridge;
public class ReportExamFilterBase
{
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
}

public class ReportExamFilter: ReportExamFilterBase
{
    /// <summary>
    /// برای پیچ 
    /// رکوردهای بعدی
    /// </summary>
    public int Take { get; set; } = 0;
    /// <summary>
    /// برای پیچ رکورد های قبلی
    /// </summary>
    public int Skip { get; set; } = 0;
}
