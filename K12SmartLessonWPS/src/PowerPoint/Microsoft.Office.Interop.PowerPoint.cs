/*
 * Declares the part of the PowerPoint automation object model this program calls: the MsoTriState
 * values, opening presentations, slide-show settings, the running show's window and view, and the
 * slide collection. TypeIdentifier attributes make each local type equivalent to the interop type
 * with the same identity, and the GUIDs and DispIds bind each member to its COM interface, so
 * those ids must not change. Optional parameters keep their defaults here: Open defaults to a
 * writable, titled, windowed presentation, and GotoSlide passes ResetSlide msoTrue. WPSHelper goes
 * through Presentations.Open, SlideShowSettings.Run, SlideShowWindow.View, then SlideShowView
 * paging.
 */
namespace PowerPoint {
    /// <summary>
    /// 枚举三态类型.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("44720440-94bf-4940-926d-4f38fecf2a48", "PowerPoint.MsoTriState")]
    public enum MsoTriState {
        
        /// <remarks/>
        msoTrue = -1,
        
        /// <remarks/>
        msoFalse = 0,
        
        /// <remarks/>
        msoCTrue = 1,
        
        /// <remarks/>
        msoTriStateToggle = -3,
        
        /// <remarks/>
        msoTriStateMixed = -2,
    }
    
    /// <remarks/>
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.GuidAttribute("91493462-5A91-11CF-8700-00AA0060263B")]
    [System.Reflection.DefaultMemberAttribute("Item")]
    public interface Presentations : Collection {
        
        /// <remarks/>
        [System.Runtime.InteropServices.DispIdAttribute(2005)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        PowerPoint.Presentation Open([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FileName, [System.Runtime.InteropServices.InAttribute()] PowerPoint.MsoTriState ReadOnly= PowerPoint.MsoTriState.msoFalse, [System.Runtime.InteropServices.InAttribute()] PowerPoint.MsoTriState Untitled= PowerPoint.MsoTriState.msoFalse, [System.Runtime.InteropServices.InAttribute()] PowerPoint.MsoTriState WithWindow= PowerPoint.MsoTriState.msoTrue);
    }
    
    /// <remarks/>
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.GuidAttribute("9149345A-5A91-11CF-8700-00AA0060263B")]
    public interface SlideShowSettings {
        
        /// <remarks/>
        [System.Runtime.InteropServices.DispIdAttribute(2005)]
        int StartingSlide {
            // Each accessor repeats the property's DispId 2005, so get and set reach the same COM
            // member; PlayPPT writes 1 here, the first slide.
            [System.Runtime.InteropServices.DispIdAttribute(2005)]
            get;
            // The value is marshaled in only; slide numbers are 1-based, as PlayPPT's range from 1
            // to Slides.Count shows.
            [param: System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.DispIdAttribute(2005)]
            set;
        }
        
        /// <remarks/>
        [System.Runtime.InteropServices.DispIdAttribute(2006)]
        int EndingSlide {
            // DispId 2006 on both accessors; PlayPPT sets it to Slides.Count so the show ends at
            // the last slide.
            [System.Runtime.InteropServices.DispIdAttribute(2006)]
            get;
            [param: System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.DispIdAttribute(2006)]
            set;
        }
        
        /// <remarks/>
        [System.Runtime.InteropServices.DispIdAttribute(2008)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        PowerPoint.SlideShowWindow Run();
        
        /// <remarks/>
        [System.Runtime.InteropServices.DispIdAttribute(2009)]
        PowerPoint.MsoTriState LoopUntilStopped {
            // Read and written as a tri-state; PlayPPT passes msoTrue so the show starts over
            // after the last slide instead of ending.
            [System.Runtime.InteropServices.DispIdAttribute(2009)]
            get;
            [param: System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.DispIdAttribute(2009)]
            set;
        }
    }
    
    /// <remarks/>
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.GuidAttribute("91493459-5A91-11CF-8700-00AA0060263B")]
    public interface SlideShowView {
        
        /// <remarks/>
        [System.Runtime.InteropServices.DispIdAttribute(2004)]
        PowerPoint.Slide Slide {
            // Slide currently on screen in the running show; the paging methods and SendPageBack
            // read its SlideIndex after each move.
            [System.Runtime.InteropServices.DispIdAttribute(2004)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
        
        /// <remarks/>
        [System.Runtime.InteropServices.DispIdAttribute(2019)]
        void Next();
        
        /// <remarks/>
        [System.Runtime.InteropServices.DispIdAttribute(2020)]
        void Previous();
        
        /// <remarks/>
        [System.Runtime.InteropServices.DispIdAttribute(2021)]
        void GotoSlide([System.Runtime.InteropServices.InAttribute()] int Index, [System.Runtime.InteropServices.InAttribute()] PowerPoint.MsoTriState ResetSlide= PowerPoint.MsoTriState.msoTrue);
    }
    
    /// <remarks/>
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.GuidAttribute("91493453-5A91-11CF-8700-00AA0060263B")]
    public interface SlideShowWindow {
        
        /// <remarks/>
        [System.Runtime.InteropServices.DispIdAttribute(2003)]
        PowerPoint.SlideShowView View {
            // PlayPPT reads this through the presentation's SlideShowWindow after Run and keeps it
            // as OSlideShowView for all later paging.
            [System.Runtime.InteropServices.DispIdAttribute(2003)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
    }
    
    /// <remarks/>
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.GuidAttribute("91493469-5A91-11CF-8700-00AA0060263B")]
    public interface Slides : Collection {
        
        /// <remarks/>
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        int Count {
            // Number of slides, read by PlayPPT as the show's last slide and by CovertToImages as
            // the export upper bound.
            [System.Runtime.InteropServices.DispIdAttribute(11)]
            get;
        }
        
        /// <remarks/>
        [System.Runtime.InteropServices.DispIdAttribute(0)]
        PowerPoint.Slide this[[System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object Index] {
            // Index is marshaled as a VARIANT (UnmanagedType.Struct), so it takes an object;
            // CovertToImages passes boxed slide numbers from its start point up to Count.
            [System.Runtime.InteropServices.DispIdAttribute(0)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
    }
}
