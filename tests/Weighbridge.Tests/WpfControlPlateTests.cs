using WeighbridgeWpf;

namespace Weighbridge.Tests;

/// <summary>
/// The program's own plate helpers (004's ControlPlate, compiled in here since the WPF project
/// can't run on this machine), which its plate boxes and windows call.
/// </summary>
public class WpfControlPlateTests
{
    [Theory]
    [InlineData("12ب3456", "12ب3456?")]
    [InlineData("12ب3", "12ب3????")]
    [InlineData("1?ب23456", "1?ب23456")]
    public void PlateCorctionRepairsCameraText(string raw, string plate)
    {
        Assert.Equal(plate, raw.PlateCorction());
    }

    [Fact]
    public void CodPlaetConvertKeepsAnUnknownLetterAndRefusesAShortCode()
    {
        Assert.Equal("12ب34567", "12ب34567".CodPlaetConvert().CodPlaetDConvert());
        Assert.Equal("12?34567", "12?34567".CodPlaetConvert().CodPlaetDConvert());
        Assert.Equal("????????", "02ب34567".CodPlaetConvert().CodPlaetDConvert());
    }
}
