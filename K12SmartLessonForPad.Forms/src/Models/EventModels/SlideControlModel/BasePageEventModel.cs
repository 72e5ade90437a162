/*
 * Abstract base for page event models; the constructor records a PageType, which stays publicly
 * settable afterward.
 */
namespace K12SmartLessonForPad.Forms.Models.EventModels.SlideControlModel
{
    public abstract class BasePageEventModel
    {
        public BasePageEventModel(PageType pageType)
        {
            this.Type = pageType;
        }

        public PageType Type
        {
            get; set;
        }
    }
}
