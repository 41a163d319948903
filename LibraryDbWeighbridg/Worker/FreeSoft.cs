/*
 * Holds the free-edition notice text and a flag that always reports the demo edition.
 */
namespace LibraryDbWeighbridg.Worker
{
    public static class FreeSoft
    {
        public static readonly string MessDemo = @" نرم افزار شما رایگان است بدون محدودیت برای نسخه مجهز به دوربین پلاک خوان با ما تماس بگیرید  ";
        public static bool IsDemo { get { return true; } }
    }
}
