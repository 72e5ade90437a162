using System.Collections.Generic;
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// A USB-disk command from the pad ("53"): the folder Path to list, empty for the disks. The
    /// reply is the same model with Result and the Files found.
    /// </summary>
    public class FlashDiskInfo : IEventData
    {
        public string Path { get; set; }
        public ResultType Result { get; set; }
        public List<FlashDiskFileInfo> Files { get; set; }
    }

    public class FlashDiskFileInfo
    {
        public string Name { get; set; }
        public string FullName { get; set; }
        public bool IsDirectory { get; set; }
        public long Length { get; set; }
    }
}
