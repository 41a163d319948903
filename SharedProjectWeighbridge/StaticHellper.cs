/*
 * Shared constants and extension methods: the weight bounds used by the Range attributes, a date
 * floor, Persian labels for document types and roles, and Persian-calendar date formatting.
 */
using System.Globalization;



namespace SharedProjectWeighbridge;

internal static class StaticHellper
{
    public const int MinWeight = 100;
    public const int MaxWeight = 100000;
    /// <summary>
    /// Setters across the models raise any earlier date to this value.
    /// </summary>
    public static readonly DateTime PirsianSuportDateTime = new(622,03,22);
   
    public static string TransDocType(this WeighType argo) => argo switch
    {
        WeighType.Loading => "بارگیری",
        WeighType.UnLoading => "تخلیه",
        WeighType.TowWay => "دوطرفه",
        _=> "عدم شناسایی نوع"
    };

    public static string TranslateUserType(this UserRole argo) => argo switch
    {
        UserRole.Admin => "مدیر",
        UserRole.Deputy => "معاون",
        UserRole.Submit => "باسکول",
        UserRole.Expert => "کنترل کیفیت",
        UserRole.Report => "گزارش گیر",

        _=>"عدم شناسایی نوع"
    };

    public static string FaDate(this DateTime argo)
    {
        PersianCalendar pc = new PersianCalendar();
        // No zero padding is applied: 9:05 prints as 9:5, and a one-digit month or day stays one
        // digit.
        return $"{pc.GetYear(argo)}/{pc.GetMonth(argo)}/{pc.GetDayOfMonth(argo)} {argo.Hour}:{argo.Minute}";

    }






}
