namespace K12SmartLessonForPad.Forms.Models
{
    /// <summary>
    /// 平台返回的model
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class PlatformInfoModel<T>
    {
        /// <summary>
        /// Property names serve as JSON keys, so renaming them changes the serialized form.
        /// </summary>
        public T data { get; set; }

        public int code { get; set; }

        public string msg { get; set; }
    }
    /// <summary>
    /// 平台升级协议类
    /// </summary>
    public class PlatformUpdateInfoModel
    {
        public int app_id { get; set; }

        public string type_name { get; set; }

        public string sub_type_name { get; set; }

        public string version { get; set; }

        public string description { get; set; }

        public int number { get; set; }

        /// <summary>
        /// Kept as an int, not a bool.
        /// </summary>
        public int mandatory { get; set; }

        public string thum { get; set; }

        public string download { get; set; }
    }
}
