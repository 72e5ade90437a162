using K12SmartLessonForPad.Data.Dto.Models.DocumentModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Models.EventModels.SlideControlModel;
using System.Collections.Generic;

namespace K12SmartLessonForPad.Forms.Models.EventModels
{
    public class AnnotationRestoreEventModel : IEventData
    {
        /// <summary>
        /// The Points list is stored by reference. Changes the sender makes after publishing are
        /// seen by subscribers.
        /// </summary>
        public AnnotationRestoreEventModel(string fileName, Constants.DocumentType type, int page, List<DocumentImageDrawModel> points)
        {
            FileName = fileName;
            Page = page;
            Points = points;
            DocumentType = type;
        }

        public string FileName { get; set; }

        public int Page { get; set; }

        public List<DocumentImageDrawModel> Points { get; set; }

        public Constants.DocumentType DocumentType { get; set; }
    }

    public class DocumentConvertToImageEventModel : IEventData
    {
        /// <summary>
        /// Index is reported against TotalCount for progress. Nothing here keeps Index within
        /// 0..TotalCount.
        /// </summary>
        public DocumentConvertToImageEventModel(int index, int totalCount, Models.EventModels.SlideControlModel.PageType pageType, string fullName)
        {
            Index = index;
            TotalCount = totalCount;
            PageType = pageType;
            FullName = fullName;
        }

        public int TotalCount { get; set; }

        public int Index { get; set; }

        /// <summary>
        /// Document类型
        /// </summary>
        public Models.EventModels.SlideControlModel.PageType PageType { get; set; }

        public string FullName { get; set; }
    }
}
