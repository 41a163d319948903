/*
 * Editable weigh record: the base fields plus the document type and the login and logout times.
 * Both times start at StaticHellper.PirsianSuportDateTime and are clamped to it, so neither ever
 * holds an earlier date.
 */
using System.ComponentModel.DataAnnotations;


namespace SharedProjectWeighbridge;

public class WeighbridgeRowEdit: WeighbridgeRowBase
{
    public  WeighType TypeDocument { get; set; } 

    private DateTime _loginDate = StaticHellper.PirsianSuportDateTime;
    public DateTime LoginDate
    {
        get => _loginDate;
        set => _loginDate = (value < StaticHellper.PirsianSuportDateTime) ? StaticHellper.PirsianSuportDateTime : value;
    }

    private DateTime _logoutDate = StaticHellper.PirsianSuportDateTime;
    public DateTime LogOutDate 
    {
        get => _logoutDate;
        set => _logoutDate = (value < StaticHellper.PirsianSuportDateTime) ? StaticHellper.PirsianSuportDateTime : value;
    }


}
