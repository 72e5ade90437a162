/*
 * Runs a presentation in Microsoft PowerPoint through COM for remote control. It opens the file,
 * starts the show, exports slide images and then moves to the position cached for that file. The
 * slide field holds the current slide and is re-read after moves. Previous and go-to moves are
 * recorded in CachePPTSildesFrame with 0 and next moves with 1, and GoToSlideIndex replays that
 * record on open. PowerPoint's own slide-change and close events are forwarded to the event bus.
 */
using System;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Utility;

namespace K12SmartLessonForPad.Forms.Instantaneous.PowerPointControler
{
    public class OfficePowerPointControler : IPowerPointControler
    {
        private Microsoft.Office.Interop.PowerPoint.Application pptApplication;

        private Microsoft.Office.Interop.PowerPoint.Presentation presentation;

        private Microsoft.Office.Interop.PowerPoint.Slides slides;

        private Microsoft.Office.Interop.PowerPoint.Slide slide;

        private int slidescount;

        private int slideIndex;

        private string _fileName;

        /// <summary>
        /// True while GoToSlideIndex replays steps, so that NextSlide does not record them a second
        /// time.
        /// </summary>
        private bool _isGoFrame;

        public string FileName => _fileName;

        /// <summary>
        /// Falls back to 1 when slide is null or the COM call fails, for example after PowerPoint
        /// has exited.
        /// </summary>
        public int CurrentIndex
        {
            get
            {
                try
                {
                    return slide.SlideIndex;
                }
                catch (Exception)
                {
                    return 1;
                }
            }
        }

        private void PptApplication_PresentationClose(Microsoft.Office.Interop.PowerPoint.Presentation Pres)
        {
            EventBusManager.Instance.Publish(new PowerPointScreenClosedEventModel());
        }

        private void PptApplication_SlideShowNextSlide(Microsoft.Office.Interop.PowerPoint.SlideShowWindow Wn)
        {
            EventBusManager.Instance.Publish(new PowerPointScreenPagedEventModel(Wn.View.Slide.SlideIndex, FileName));
        }

        /// <summary>
        /// Starts PowerPoint through COM, opens the file read-only with clicks turned off, runs the
        /// show, exports the slide images and goes to the cached position; returns that slide, or 1.
        /// </summary>
        public virtual int OpenPowerPoint(PowerPointControlInfo requestModel, string filePath, int number = 1)
        {
            _fileName = System.IO.Path.GetFileName(filePath);
            // throwOnError is true, so on a machine where PowerPoint is not registered this line
            // throws.
            pptApplication = (Microsoft.Office.Interop.PowerPoint.Application)Activator.CreateInstance(Type.GetTypeFromProgID("PowerPoint.Application", true));
            pptApplication.PresentationClose += PptApplication_PresentationClose;
            pptApplication.SlideShowNextSlide += PptApplication_SlideShowNextSlide;
            // The arguments are ReadOnly true, Untitled false and WithWindow true.
            presentation = pptApplication.Presentations.Open(filePath, Microsoft.Office.Core.MsoTriState.msoTrue, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoTrue);
            SetClickSlideDisable(presentation);
            slides = presentation.Slides;
            slidescount = slides.Count;
            presentation.SlideShowSettings.Run();
            // SlideShowWindows is 1-based; window 1 is the show just started.
            slide = pptApplication.SlideShowWindows[1].View.Slide;
            PPTToImageHelper.ConvertByOfficeCom(slides, _fileName);
            return GoToSlideIndex(requestModel, _fileName);
        }

        public virtual int PreviousSlide(PowerPointControlInfo requestModel)
        {
            if (pptApplication != null)
            {
                // On slide 1, slideIndex becomes 0, so the show is not moved and 1 is recorded and
                // returned.
                slideIndex = slide.SlideIndex - 1;
                if (slideIndex > 0)
                {
                    pptApplication.SlideShowWindows[1].View.Previous();
                    slide = pptApplication.SlideShowWindows[1].View.Slide;
                }
                CachePPTSildesFrame.AddPPTSildesFrame(_fileName, slide.SlideIndex, 0);
                return slide.SlideIndex;
            }
            return 0;
        }

        public virtual int NextSlide(PowerPointControlInfo requestModel)
        {
            if (pptApplication != null)
            {
                slideIndex = slide.SlideIndex;
                // Both branches advance the show, but slide is re-read only when its index is
                // within slidescount. Next can play an animation step instead of changing slide,
                // which is why each call is recorded for replay.
                if (slideIndex > slidescount)
                {
                    pptApplication.SlideShowWindows[1].View.Next();
                }
                else
                {
                    pptApplication.SlideShowWindows[1].View.Next();
                    slide = pptApplication.SlideShowWindows[1].View.Slide;
                }
                if (!_isGoFrame)
                {
                    CachePPTSildesFrame.AddPPTSildesFrame(_fileName, slide.SlideIndex, 1);
                }
                return slide.SlideIndex;
            }
            return 0;
        }

        public virtual int GoToSlide(PowerPointControlInfo requestModel, int number)
        {
            if (pptApplication != null)
            {
                // Slides is 1-based; a number outside 1..slidescount makes this COM call throw
                // before the show moves.
                slide = slides[number];
                pptApplication.SlideShowWindows[1].View.GotoSlide(number);
                slide = pptApplication.SlideShowWindows[1].View.Slide;
                CachePPTSildesFrame.AddPPTSildesFrame(_fileName, slide.SlideIndex, 0);
            }
            // Returns the requested number even when no application is open.
            return number;
        }

        public virtual void ClosePowerPoint()
        {
            // Closing is left entirely to ProcessKiller; nothing is closed or quit through COM
            // here.
            ProcessKiller.KillProcess();
        }

        /// <summary>
        /// With a cached record, jumps to its slide and then repeats NextSlide for its step count.
        /// For example, slide 4 with 2 steps gives GoToSlide(4) and then two NextSlide calls 10 ms
        /// apart, and returns 4 even if those steps reached slide 5. Without a record, the show
        /// stays where it started and 1 is returned.
        /// </summary>
        private int GoToSlideIndex(PowerPointControlInfo requestModel, string fileName)
        {
            CachePPTSildesDetail pPTSildesFrame = CachePPTSildesFrame.GetPPTSildesFrame(fileName);
            if (pPTSildesFrame != null)
            {
                GoToSlide(requestModel, pPTSildesFrame.CurrentSlideIndex);
                for (int i = 0; i < pPTSildesFrame.NextFrameCount; i++)
                {
                    _isGoFrame = true;
                    NextSlide(requestModel);
                    System.Threading.Thread.Sleep(10);
                }
                _isGoFrame = false;
                return pPTSildesFrame.CurrentSlideIndex;
            }
            return 1;
        }

        public void SetApplication(object o)
        {
        }

        /// <summary>
        /// Any error is ignored, and the show then runs with click advance left as the file sets
        /// it.
        /// </summary>
        private void SetClickSlideDisable(Microsoft.Office.Interop.PowerPoint.Presentation objPres)
        {
            try
            {
                objPres.Slides.Range().SlideShowTransition.AdvanceOnClick = Microsoft.Office.Core.MsoTriState.msoFalse;
            }
            catch (Exception)
            {
            }
        }
    }
}
