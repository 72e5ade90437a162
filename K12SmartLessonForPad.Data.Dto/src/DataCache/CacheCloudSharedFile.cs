/*
 * Keeps the files shared in the cloud classroom, grouped per class, in one static list.
 */
namespace K12SmartLessonForPad.Data.Dto.DataCache
{
    using System.Collections.Generic;
    using System.Linq;

    public class CacheCloudSharedFile
    {
        /// <summary>
        /// Totals the URLs across all classes; each entry's urls list must be non-null, because Sum
        /// reads its Count.
        /// </summary>
        public static int SharedCount => List.Sum(p => p.urls.Count);
        public static List<ShareInfo> List { get; set; } = new List<ShareInfo>();

        public class ShareInfo
        {
            public string classKey { get; set; }
            public string className { get; set; }
            public List<string> urls { get; set; }
        }
    }
}
