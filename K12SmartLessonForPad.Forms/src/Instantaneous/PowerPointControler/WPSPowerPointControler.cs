/*
 * Runs a presentation for remote control through a COM class created by CLSID, using the WPS
 * interop types. OpenPowerPoint opens the file, starts a looping show, exports slide images,
 * starts a background poller and moves to the position cached for the file. The poller and the
 * navigation methods share slideIndex: navigation writes the new index after each move, and the
 * poller publishes a paged event only when the show's index differs from the last value written.
 * Previous and go-to moves are recorded with 0 and next moves with 1, and GoToSlideIndex replays
 * the record on open.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Utility;

namespace K12SmartLessonForPad.Forms.Instantaneous.PowerPointControler
{
    public class WPSPowerPointControler : IPowerPointControler
    {
        private string _fileName = string.Empty;

        private static readonly object _lockObject = new object();

        private PowerPoint.Application ppApp;

        private PowerPoint.Presentation objPres;

        private PowerPoint.Slides slides;

        /// <summary>
        /// Null until PlayPPT runs; the poller checks for null before using it.
        /// </summary>
        private PowerPoint.SlideShowView OSlideShowView;

        private int slideIndex;

        private int slidescount;

        private bool _isGoFrame;

        /// <summary>
        /// Keeps the poller running; ClosePowerPoint clears it.
        /// </summary>
        private bool _isOpen;

        public string FileName => _fileName;

        public int CurrentIndex
        {
            get
            {
                try
                {
                    return OSlideShowView.Slide.SlideIndex;
                }
                catch (Exception)
                {
                    return 1;
                }
            }
        }

        public virtual int OpenPowerPoint(PowerPointControlInfo requestModel, string filePath, int number = 1)
        {
            _fileName = Path.GetFileName(filePath);
            ppApp = (PowerPoint.Application)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("91493441-5A91-11CF-8700-00AA0060263B")));
            PowerPoint.Presentations presentations = ppApp.Presentations;
            // The arguments are ReadOnly true, Untitled false and WithWindow true.
            objPres = presentations.Open(filePath, PowerPoint.MsoTriState.msoTrue, PowerPoint.MsoTriState.msoFalse, PowerPoint.MsoTriState.msoTrue);
            SetClickSlideDisable(objPres);
            // Unlike the call above, this assignment is not wrapped, so a failure here reaches the
            // caller.
            objPres.Slides.Range().SlideShowTransition.AdvanceOnClick = PowerPoint.MsoTriState.msoFalse;
            PlayPPT();
            PPTToImageHelper.ConvertByWPSCom(objPres.Slides, Path.GetFileName(filePath));
            _isOpen = true;
            // Polls every 500 ms, so a page turned directly in the show is published up to half a
            // second later.
            Task.Factory.StartNew(() =>
            {
                while (_isOpen)
                {
                    try
                    {
                        if (OSlideShowView != null && slideIndex != OSlideShowView.Slide.SlideIndex)
                        {
                            slideIndex = OSlideShowView.Slide.SlideIndex;
                            EventBusManager.Instance.Publish(new PowerPointScreenPagedEventModel(slideIndex, FileName));
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only this message text is taken to mean the show is gone: a closed event
                        // is published and polling stops. Other errors are ignored and polling
                        // continues.
                        if (ex.Message.Contains("Object does not exist"))
                        {
                            EventBusManager.Instance.Publish(new PowerPointScreenClosedEventModel());
                            break;
                        }
                    }
                    Thread.Sleep(500);
                }
            });
            return GoToSlideIndex(requestModel, _fileName);
        }

        private void PlayPPT()
        {
            slides = objPres.Slides;
            slidescount = slides.Count;
            PowerPoint.SlideShowSettings slideShowSettings = objPres.SlideShowSettings;
            // The show loops until stopped, so moving past the last slide returns to the first
            // instead of ending.
            slideShowSettings.LoopUntilStopped = PowerPoint.MsoTriState.msoTrue;
            slideShowSettings.StartingSlide = 1;
            slideShowSettings.EndingSlide = slides.Count;
            slideShowSettings.Run();
            // Captured after Run, since the slideshow window exists only once the show is running.
            OSlideShowView = objPres.SlideShowWindow.View;
        }

        public virtual int PreviousSlide(PowerPointControlInfo requestModel)
        {
            if (ppApp != null)
            {
                OSlideShowView.Previous();
                CachePPTSildesFrame.AddPPTSildesFrame(_fileName, OSlideShowView.Slide.SlideIndex, 0);
                // If the poller has not already seen this move, writing slideIndex here keeps it
                // from publishing the move.
                slideIndex = OSlideShowView.Slide.SlideIndex;
                return OSlideShowView.Slide.SlideIndex;
            }
            return 0;
        }

        public virtual int NextSlide(PowerPointControlInfo requestModel)
        {
            if (ppApp != null)
            {
                // Next can play an animation step instead of changing slide. Each step is recorded
                // with 1 so that GoToSlideIndex can replay it.
                OSlideShowView.Next();
                if (!_isGoFrame)
                {
                    CachePPTSildesFrame.AddPPTSildesFrame(_fileName, OSlideShowView.Slide.SlideIndex, 1);
                }
                slideIndex = OSlideShowView.Slide.SlideIndex;
                return OSlideShowView.Slide.SlideIndex;
            }
            return 0;
        }

        public virtual int GoToSlide(PowerPointControlInfo requestModel, int number)
        {
            int num = 0;
            if (ppApp != null)
            {
                // The second argument resets the slide's animation state on arrival.
                OSlideShowView.GotoSlide(number, PowerPoint.MsoTriState.msoTrue);
                OSlideShowView.GotoSlide(number, PowerPoint.MsoTriState.msoTrue);
                num = number;
                // The requested number is recorded and returned, not the index read back from the
                // view; 0 is returned when nothing is open.
                CachePPTSildesFrame.AddPPTSildesFrame(_fileName, num, 0);
                return num;
            }
            return num;
        }

        public virtual void ClosePowerPoint()
        {
            // Save, Close and Quit share one try, so the first failure skips the rest.
            try
            {
                _isOpen = false;
                objPres.Save();
                objPres.Close();
                ppApp.Quit();
            }
            catch (Exception)
            {
            }
            try
            {
                // A second Close for the case where the block above failed before reaching it; its
                // errors are ignored.
                objPres.Close();
            }
            catch (Exception)
            {
            }
            ProcessKiller.KillProcess();
            ProcessKiller.KillWPSPPTProcess();
            // KillPPT ends every process named POWERPNT on the machine, not only one started here.
            KillPPT();
        }

        /// <summary>
        /// With a cached record, jumps to its slide and repeats NextSlide for its step count, with
        /// _isGoFrame set so the steps are not recorded again. For example, slide 3 with 2 steps
        /// returns 3. Without a record, returns 1 and leaves the show on its first slide.
        /// </summary>
        private int GoToSlideIndex(PowerPointControlInfo requestModel, string fileName)
        {
            CachePPTSildesDetail pPTSildesFrame = CachePPTSildesFrame.GetPPTSildesFrame(fileName);
            if (pPTSildesFrame != null)
            {
                Console.WriteLine("CurrentSlideIndex:" + pPTSildesFrame.CurrentSlideIndex);
                GoToSlide(requestModel, pPTSildesFrame.CurrentSlideIndex);
                for (int i = 0; i < pPTSildesFrame.NextFrameCount; i++)
                {
                    _isGoFrame = true;
                    NextSlide(requestModel);
                    Thread.Sleep(10);
                }
                _isGoFrame = false;
                Console.WriteLine("End GoToSlideIndex");
                return pPTSildesFrame.CurrentSlideIndex;
            }
            return 1;
        }

        public void SetApplication(object o)
        {
        }

        private void KillPPT()
        {
            try
            {
                Process[] processesByName = Process.GetProcessesByName("POWERPNT");
                if (processesByName.Count() > 0)
                {
                    Process[] array = processesByName;
                    foreach (Process process in array)
                    {
                        // One try covers the whole loop, so a failed Kill stops the remaining
                        // kills and the error is swallowed.
                        process.Kill();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void SetClickSlideDisable(PowerPoint.Presentation objPres)
        {
            try
            {
                objPres.Slides.Range().SlideShowTransition.AdvanceOnClick = PowerPoint.MsoTriState.msoFalse;
            }
            catch (Exception)
            {
            }
        }
    }
}
