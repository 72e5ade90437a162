/*
 * Generic message and reply shapes. PadBasicModel carries a cmd, and its generic form adds a data
 * payload. PlatformInfoModel has code and msg, with or without data, and PlatformUpdateInfoModel
 * holds update metadata.
 */
namespace K12SmartLessonForPad.Forms.Models
{
    public class PadBasicModel
    {
        public PadBasicModel()
        {
            // Defaults cmd to -100 rather than 0. The generic constructor runs this first and then
            // overwrites cmd with its argument.
            cmd = -100;
        }
        public int cmd { get; set; }
    }
    /// <summary>
    /// T is constrained to reference types, so data may be null.
    /// </summary>
    public class PadBasicModel<T> : PadBasicModel where T : class
    {
        public PadBasicModel(int cmd, T data)
        {
            this.cmd = cmd;
            this.data = data;
        }

        public T data { get; set; }
    }

    public class EmptyModel
    {
    }


    public class PlatformInfoModel<T>
    {
        public T data { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
    }

    public class PlatformInfoModel
    {
        public int code { get; set; }
        public string msg { get; set; }
    }

    /// <summary>
    /// 平台类的的数据结构
    /// </summary>
    public class PlatformUpdateInfoModel
    {
        public int app_id { get; set; }
        public string type_name { get; set; }
        public string sub_type_name { get; set; }
        public string version { get; set; }
        public string description { get; set; }
        public int number { get; set; }
        public int mandatory { get; set; }
        public string thum { get; set; }
        public string download { get; set; }
    }
}
