/*
 * Driver and vehicle fields, the same set entered on weigh records, as an interface and a plain
 * implementation whose strings start null because they have no initializers.
 */
namespace SharedProjectWeighbridge;

public interface IVehicleTraffic
{
    string NameDriver { get; set; }
    string NationalCodeDriver { get; set; }
    string TypeCargoVehicle { get; set; }
    string PlateNumber { get; set; }
    string PlateNumberBack { get; set; }
    string TransitNumber { get; set; }
}

public class VehicleTraffic : IVehicleTraffic
{
    public string NameDriver { get; set; }
    public string NationalCodeDriver { get; set; }
    public string TypeCargoVehicle { get; set; }
    public string PlateNumber { get; set; }
    public string PlateNumberBack { get; set; }
    public string TransitNumber { get; set; }
}
