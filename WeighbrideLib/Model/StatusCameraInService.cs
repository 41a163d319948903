namespace WeighbrideLib.Model
{
    /// <summary>
    /// نمایانگر وضعیت کنونی دوربین
    /// </summary>
    public enum StatusCameraInService : int
    {
        /// <summary>
        /// ما هنوز اطلاعاتی در مورد دوربین نداریم
        /// </summary>
        NotInitialize = 0,
        /// <summary>
        /// قبلا مقداردهی شده است
        /// </summary>
        Initialize = 1,
        /// <summary>
        /// درب مورد نظر ثبت نشده است
        /// دوربین وصل نمیشود
        /// </summary>
        UnregisteredCamera,
        /// <summary>
        /// مجوز از سمت سازنده دوربین منقضی شده است 
        /// دوربین وصل نمیشود
        /// </summary>
        licenseIsNotValid,
        /// <summary>
        /// دوربین ثبت شده است اما ارتباط با سرویس الان برقرار نمیباشد
        /// </summary>
        ReConectCamera,
        /// <summary>
        /// ما ارتباط لایو را داریم و همچنین شماره درب هم صحیح است
        /// در صورتی که وضعیت سراسری نادرست باشد می توان از مشخصات دوربین در لایو چک کرد
        /// </summary>
        ConectCamera = 0x05,

        /// <summary>
        /// درخواست تلاش مجدد ارتباط
        /// </summary>
        RequestRequest = 0xFe
    }
}
