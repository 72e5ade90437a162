/*
 * Response shapes for the platform. BasePlatformModel pairs a typed data payload with msg and
 * status, and EmptyPlatformModel has no members. CloudActivateSuccessModel lists school,
 * classroom, region and binding details, with both dates kept as strings.
 */
namespace K12SmartLessonForPad.Forms.Models.PlatformModels
{
    /// <summary>
    /// Pad获取云平台Token
    /// </summary>
    public class BasePlatformModel<T>
    {
        public T data { get; set; }
        public string msg { get; set; }
        public int status { get; set; }
    }

    public class EmptyPlatformModel
    {
    }

    public class CloudActivateSuccessModel
    {
        public string SchoolCode { get; set; }
        public string SchoolName { get; set; }
        public int ClassRoomID { get; set; }
        public string ClassRoomName { get; set; }
        public string RegionID { get; set; }
        public string RegionName { get; set; }
        public string BindingDate { get; set; }
        public string ExpiredDate { get; set; }
    }
}
