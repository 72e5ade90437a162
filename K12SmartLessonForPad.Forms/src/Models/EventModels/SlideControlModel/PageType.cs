using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.Models.EventModels.SlideControlModel
{
    /// <summary>
    /// No explicit values are set, so PPT is 0 and IMAGE is 1. ImageDetail (2) is the
    /// drawing flag of a picture opened in its detail view (ImageDrawStatusChangedEventModel).
    /// </summary>
    public enum PageType
    {
        PPT,
        IMAGE,
        ImageDetail
    }
}
