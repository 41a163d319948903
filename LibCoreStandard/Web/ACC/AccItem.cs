namespace LibCoreStandard.Web.ACC
{
    public class AccItem
    {
        /// <summary>
        /// نام قسمت
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// نام مستعار
        /// </summary>
        public string Alias { get; set; }


        /// <summary>
        /// وضعیت دسترسی
        /// </summary>
        public byte Status { get; set; }

        /// <summary>
        /// نام گروه
        /// </summary>
        public string TypeGroup { get; set; }
    }
}
