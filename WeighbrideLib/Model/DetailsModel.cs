/*
 * What the details window shows of one weighing; it is the window's data context.
 */
namespace WeighbrideLib.Model
{
    public class DetailsModel
    {
        public long DocumentNumber { get; set; }
        public string DriverName { get; set; } = string.Empty;
        public string DriverNationalCode { get; set; } = string.Empty;
        public string PlateNumberBack { get; set; } = string.Empty;
        public string TypeOfVehicle { get; set; } = string.Empty;
        public string RemittanceNumber { get; set; } = string.Empty;
        public string TransitNumber { get; set; } = string.Empty;
        public string MobileNumber { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
    }
}
