// Stand-in for the Microsoft PowerPoint interop types (host, not served): written from this project's
// callers only. Compiled into K12SmartLessonForPad.Forms beside its own PowerPoint and Office.Core
// declarations, which carry [TypeIdentifier] and so cannot be used from another assembly. PowerPoint
// is reached only through COM, which Mono does not have, so these are the interfaces of the host as
// the callers use them and nothing in the program implements them.
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface Application
    {
        SlideShowWindows SlideShowWindows { get; }
        Presentations Presentations { get; }
        event EApplication_PresentationCloseEventHandler PresentationClose;
        event EApplication_SlideShowNextSlideEventHandler SlideShowNextSlide;
    }

    public delegate void EApplication_SlideShowNextSlideEventHandler(SlideShowWindow Wn);

    public interface Presentations
    {
        Presentation Open(string FileName, MsoTriState ReadOnly, MsoTriState Untitled, MsoTriState WithWindow);
    }

    public interface SlideShowSettings
    {
        SlideShowWindow Run();
    }

    public interface SlideShowWindows
    {
        SlideShowWindow this[int index] { get; }
    }

    public interface Presentation
    {
        Slides Slides { get; }
        SlideShowSettings SlideShowSettings { get; }
    }

    public interface Slides
    {
        int Count { get; }
        Slide this[object Index] { get; }
        SlideRange Range();
    }

    public interface _Slide
    {
        int SlideIndex { get; }
        void Export(string FileName, string FilterName);
    }

    public interface Slide : _Slide { }

    public interface SlideRange
    {
        SlideShowTransition SlideShowTransition { get; }
    }

    public interface SlideShowTransition
    {
        MsoTriState AdvanceOnClick { get; set; }
    }

    public interface SlideShowWindow
    {
        SlideShowView View { get; }
    }

    public interface SlideShowView
    {
        Slide Slide { get; }
        void Next();
        void Previous();
        void GotoSlide(int Index);
    }

    public interface Selection { }
}
