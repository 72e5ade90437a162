namespace K12SmartLessonForPad.Data.Dto.Models.ConnectModels
{
    /// <summary>
    /// The result part shared by the connection replies.
    /// </summary>
    public class BaseInfo
    {
        public ResultType Result { get; set; }
    }
}
