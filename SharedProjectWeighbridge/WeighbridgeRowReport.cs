/*
 * Read-only display values over a stored weigh record; the duration, net weight and logout date
 * switch on TaskEnd, alongside Persian date text and plate parts.
 */
using LibCoreStandard.Share;
using System.ComponentModel.DataAnnotations;

namespace SharedProjectWeighbridge;

public class WeighbridgeRowReport : WeighbridgeRow
{
    public string DurationLoginLogOut
    {
        get
        {
                // Open records count from LoginDate to now, while finished ones use the span
                // between login and logout, absolute in both cases.
                TimeSpan duration = !TaskEnd ? (DateTime.Now - LoginDate).Duration() : (LoginDate - LogOutDate).Duration();
            return duration.ToString("dd\\.hh\\:mm");
        }
    }

    public string TranslateTypeDoc => TypeDocument.TransDocType();
    /// <summary>
    /// Zero until TaskEnd is set; a full weight of 30000 and an empty weight of 12000 give 18000.
    /// </summary>
    public int NetWeight => TaskEnd ? FullWeight - EmptyWeight : 0;
    public string LoginDateFa => StaticHellper.FaDate(LoginDate);
    public string LogOutDateFa => TaskEnd ? StaticHellper.FaDate(LogOutDate) : "در انتظار";

    public string P1 => PlateNumber.Length > 2 ? ControlPlate.ToFaNumber(PlateNumber.Substring(0, 2)) : "00";
    public string P2 => PlateNumber.Length > 3 ? ControlPlate.ToFaNumber(PlateNumber.Substring(2, 1)) : "0";
    public string P3 => PlateNumber.Length > 6 ? ControlPlate.ToFaNumber(PlateNumber.Substring(3, 3)) : "000";
    public string P4 => PlateNumber.Length >= 8 ? ControlPlate.ToFaNumber(PlateNumber.Substring(6, 2)) : "00";



    public string P1B => PlateNumberBack.Length > 2 ? ControlPlate.ToFaNumber(PlateNumberBack.Substring(0, 2)) : "00";
    public string P2B => PlateNumberBack.Length > 3 ? ControlPlate.ToFaNumber(PlateNumberBack.Substring(2, 1)) : "0";
    public string P3B => PlateNumberBack.Length > 6 ? ControlPlate.ToFaNumber(PlateNumberBack.Substring(3, 3)) : "000";
    public string P4B => PlateNumberBack.Length >= 8 ? ControlPlate.ToFaNumber(PlateNumberBack.Substring(6, 2)) : "00";

    /// <summary>
    /// Only for unloading records: the measured net weight minus the remittance net weight, so
    /// 18000 − 17500 gives 500; other types give 0.
    /// </summary>
    public int DifNetWeight =>
        (TypeDocument == WeighType.UnLoading) ? NetWeight - NetWeightRemittance : 0;

    /// <summary>
    /// new hides WeighbridgeRow's member, so code holding the object as a WeighbridgeRow reads and
    /// writes a separate value.
    /// </summary>
    [MaxLength(254)]
    public new string ExportDis { get; set; } = string.Empty;

    public new bool? ExportExamTokFrejectNnotset { get; set; } = null;
}
