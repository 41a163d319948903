using LibCoreStandard.Share;

namespace WpfControlLibraryLPR_WELNOFEN.ClassHellper
{
    public static class HelpercL
    {
        /// <summary>
        /// آدرس فایل برای ذخیره تصویر دوربین در آرشیو
        /// </summary>
        public static string SaveImgePhat(byte cam) => new ArshiveFile().GiveOnlyPhatFullAdress("jpg", "Cam" + cam);
    }
}
