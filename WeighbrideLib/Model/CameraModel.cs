/*
 * A camera chosen in the settings; the settings window shows its name.
 */
namespace WeighbrideLib.Model
{
    public class CameraModel
    {
        public string CameraName { get; set; } = string.Empty;
    }
}
