/*
 * Report filter for weigh records: a date range clamped to a floor, optional criteria that default
 * to null, and Take and Skip for paging.
 */
using System.ComponentModel.DataAnnotations;

namespace SharedProjectWeighbridge;
public class FilterDbReportBase
{
    public DateTime StartDate
    {
        get => _startDate;
        // Any earlier value, such as default(DateTime) in year 1, is replaced by
        // StaticHellper.PirsianSuportDateTime, so these dates never fall below that floor.
        set => _startDate = (value < StaticHellper.PirsianSuportDateTime) ? StaticHellper.PirsianSuportDateTime : value;
    }
    public DateTime EndDate
    {
        get => _endDate;
        set => _endDate = (value < StaticHellper.PirsianSuportDateTime) ? StaticHellper.PirsianSuportDateTime : value;
    }
    public WeighType? TypeDocument { get; set; } = null;
    [MaxLength(100, ErrorMessage = "حداکثر طول رشته  100 کاراکتر")]

    public string? TypeCargoVehicle { get; set; } = null;
    [MaxLength(10, ErrorMessage = "حداکثر طول رشته  10 کاراکتر")]

    public string? PlateNumber { get; set; } = null;
    [MaxLength(100, ErrorMessage = "حداکثر طول رشته  100 کاراکتر")]

    public string? ProdouctName { get; set; } = null;
    public string? Store { get; set; } = null;
    public string? SenderName { get; set; } = null;
    public string? ReceiverName { get; set; } = null;

    /// <summary>
    /// Both fields start at the floor, so an unset range has StartDate equal to EndDate.
    /// </summary>
    private DateTime _startDate = StaticHellper.PirsianSuportDateTime;
    private DateTime _endDate = StaticHellper.PirsianSuportDateTime;
}

public class FilterDbReport:FilterDbReportBase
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
