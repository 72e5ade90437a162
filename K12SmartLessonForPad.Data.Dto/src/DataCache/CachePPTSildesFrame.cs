/*
 * Tracks, per presentation file, the current slide and a running count that goes up or down while
 * the slide stays the same. AddPPTSildesFrame creates an entry on the first call and adjusts it
 * through UpdataSildeDetail on later calls. GetPPTSildesFrame hands out a copy, so a caller cannot
 * change the cache. CacheSlidesFrameCount separately stores a slide index and slide count per
 * file, replaced on each add.
 */
namespace K12SmartLessonForPad.Data.Dto.DataCache
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class CachePPTSildesFrame
    {
        private static Dictionary<string, CachePPTSildesDetail> SildesCacheDic = new Dictionary<string, CachePPTSildesDetail>();
        private static readonly object _lock = new object();

        public static void AddPPTSildesFrame(string filename, int sildeIndex, int type)
        {
            lock (_lock)
            {
                if (SildesCacheDic.ContainsKey(filename))
                {
                    UpdataSildeDetail(SildesCacheDic[filename], sildeIndex, type);
                    return;
                }
                // The first call for a file ignores type: the count starts at zero on the given
                // slide.
                SildesCacheDic[filename] = new CachePPTSildesDetail
                {
                    FileName = filename,
                    CurrentSlideIndex = sildeIndex,
                    NextFrameCount = 0
                };
            }
        }

        public static CachePPTSildesDetail GetPPTSildesFrame(string fileName)
        {
            if (SildesCacheDic.Keys.Contains(fileName))
            {
                // A new object is returned, so changes made by the caller do not reach the cached
                // entry.
                return new CachePPTSildesDetail
                {
                    CurrentSlideIndex = SildesCacheDic[fileName].CurrentSlideIndex,
                    FileName = SildesCacheDic[fileName].FileName,
                    NextFrameCount = SildesCacheDic[fileName].NextFrameCount
                };
            }
            // A file never added returns null.
            return null;
        }

        private static void UpdataSildeDetail(CachePPTSildesDetail detail, int slideIndex, int type)
        {
            // Example: an entry on slide 3 with count 2. A call (3, 1) makes it 3, then (3, 0)
            // makes it 2 again, and (4, 1) resets the count to 0 with slide 4. Any type other than
            // 1 subtracts.
            if (detail.CurrentSlideIndex == slideIndex)
            {
                if (type == 1)
                {
                    detail.NextFrameCount++;
                    Console.WriteLine("count +1");
                }
                else
                {
                    detail.NextFrameCount--;
                    Console.WriteLine("count -1");
                }
            }
            else
            {
                detail.NextFrameCount = 0;
                Console.WriteLine("count set 0");
            }
            detail.CurrentSlideIndex = slideIndex;
            Console.WriteLine($"CurrentSlideIndex{detail.CurrentSlideIndex}");
            Console.WriteLine($"slideIndex{slideIndex}");
        }

        public static void ClearCache()
        {
            // Drops every file's entry; the next add for a file starts again from count zero.
            SildesCacheDic.Clear();
        }
    }
    public class CachePPTSildesDetail
    {
        public string FileName { get; set; }

        public int CurrentSlideIndex { get; set; }

        public int NextFrameCount { get; set; }
    }


    public class CacheSlidesFrameCount
    {
        private static Dictionary<string, PPTSildesFrameInfo> slideFrameDic = new Dictionary<string, PPTSildesFrameInfo> { };
        private static object _lock = new object();

        public static void AddSlidesFrame(string filename, PPTSildesFrameInfo slideInfo)
        {
            // Stores the caller's object itself, overwriting any earlier entry for the file.
            slideFrameDic[filename] = slideInfo;
        }

        public static PPTSildesFrameInfo GetSlidesFrame(string fileName)
        {
            // Returns null for a file never stored.
            return !slideFrameDic.Keys.Contains(fileName) ? null : slideFrameDic[fileName];
        }
    }
    public class PPTSildesFrameInfo
    {
        public int SlideIndex { get; set; }
        public int SlideCount { get; set; }
    }
}
