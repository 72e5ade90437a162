// Stand-in for the WPS presentation interop types (namespace PowerPoint; host, not served) that
// K12SmartLessonForPad.Forms uses: written from this project's callers only, and compiled into that
// assembly like the other Office stand-ins here. The WPS presentation program is created through COM
// by its CLSID, which Mono does not have, so these are the interfaces of the host as the callers use
// them and nothing in the program implements them. (The WPS helper, 011, has its own, in
// stubs/WPS.)
namespace PowerPoint
{
    public enum MsoTriState
    {
        msoTrue = -1,
        msoFalse = 0
    }

    public interface Application
    {
        Presentations Presentations { get; }
        void Quit();
    }

    public interface Presentations
    {
        Presentation Open(string FileName, MsoTriState ReadOnly, MsoTriState Untitled, MsoTriState WithWindow);
    }

    public interface Presentation
    {
        Slides Slides { get; }
        SlideShowSettings SlideShowSettings { get; }
        SlideShowWindow SlideShowWindow { get; }
        void Save();
        void Close();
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

    public interface SlideShowSettings
    {
        MsoTriState LoopUntilStopped { get; set; }
        int StartingSlide { get; set; }
        int EndingSlide { get; set; }
        SlideShowWindow Run();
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
        void GotoSlide(int Index, MsoTriState ResetSlide);
    }
}
