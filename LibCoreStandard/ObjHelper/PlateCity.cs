namespace LibCoreStandard.ObjHelper
{
    /// <summary>
    /// یک کد منطقه پلاک با شهر و استان آن
    /// </summary>
    public class PlateCity
    {
        public short Id { get; set; }
        public string Harf { get; set; }
        public byte LastPL { get; set; }
        public short CodMapChart { get; set; }
        public string NameCity { get; set; }
        public string OstanName { get; set; }
    }
}
