using System.Windows.Media.Imaging;

namespace WpfControlLibraryLPR_WELNOFEN.ClassHellper
{
    /// <summary>
    /// نتیجه خواندن پلاک
    /// </summary>
    public class ResultPlateBase
    {
        public string StrPlate { get; set; }
        public double Confidence { get; set; }
    }

    /// <summary>
    /// نتیجه خواندن پلاک همراه با تصویر ذخیره شده و تصویر پلاک
    /// </summary>
    public class ResultPlate : ResultPlateBase
    {
        public string CarPathImg { get; set; }
        public BitmapSource Platerect { get; set; }
    }
}
