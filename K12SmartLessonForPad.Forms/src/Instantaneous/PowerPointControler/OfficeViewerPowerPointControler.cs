/*
 * Drives a running PowerPoint slide show through late-bound calls on an application object passed
 * to SetApplication, and records page moves per file in CachePPTSildesFrame. OpenPowerPoint must
 * run after SetApplication: it captures the active presentation, its slides and the current slide,
 * turns off advance-on-click, then restores any cached position for the file. The paging methods
 * move the first slide show window and write the resulting slide index to the cache.
 * GoToSlideIndex reads that cache back by going to the stored slide and calling NextSlide the
 * stored number of times. Page events of type PPT are routed to the paging methods.
 */
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Instantaneous.PowerPointControler;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Models.EventModels.SlideControlModel;
using System;
using System.IO;

namespace K12SmartLessonForPad.Forms.Instantaneous.PowerPointControler
{
    public class OfficeViewerPowerPointControler: IPowerPointControler, IEventHandler<PowerPointViewerScreenPagedEventModel>    
    {
        /// <summary>
        /// Stays null until SetApplication runs; while it is null, the paging methods skip all
        /// slide calls.
        /// </summary>
        private dynamic pptApplication;

        private dynamic presentation;
        private dynamic slides;
        private dynamic slide;
        private int slidescount;
        private int slideIndex;
        private string _fileName = null;
        /// <summary>
        /// Set while GoToSlideIndex replays cached Next steps, so that NextSlide does not write the
        /// cache during the replay.
        /// </summary>
        private bool _isGoFrame = false;
        /// <summary>
        /// Captured in OpenPowerPoint and read only by the screen-paged event handler.
        /// </summary>
        private dynamic OSlideShowView;
        public OfficeViewerPowerPointControler()
        {
            // Only the screen-paged event is subscribed here.
            EventBusManager.Instance.Subscribe<PowerPointViewerScreenPagedEventModel>(this);
        }
        public string FileName 
        { 
            get
            {
                return _fileName;
            } 
        }
        public int CurrentIndex
        {
            get
            {
                try
                {
                    // Returns 1 when slide is still null or the call on it throws.
                    return slide.SlideIndex;
                }
                catch (Exception)
                {
                    return 1;
                }
            }
        }

        /// <summary>
        /// 打开并切换到指定编号
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="number"></param>
        /// <returns></returns>
        public virtual int OpenPowerPoint(PowerPointControlInfo requestModel, string filePath, int number = 1)
        {
            LoggerManager.LogInstance.Info("OpenPowerPoint");
            LoggerManager.LogInstance.Info(pptApplication);
            _fileName = Path.GetFileName(filePath);

           
            // A null pptApplication makes this dynamic access throw, so SetApplication must come
            // first.
            presentation = pptApplication.ActivePresentation;
            slides = presentation.Slides;
            slidescount = slides.Count;
                    try
                    {
                        // Uses the slide selected in the editing window; when that lookup throws,
                        // the current slide of the first slide show window is used instead.
                        slide = slides[pptApplication.ActiveWindow.Selection.SlideRange.SlideNumber];
                    }
                    catch
                    {
                        slide = pptApplication.SlideShowWindows[1].View.Slide;
                    }
                    // With click-advance off, slides move only through the calls in this class.
                    SetClickSlideDisable();
                    OSlideShowView = presentation.SlideShowWindow.View;
            // The returned index comes from the cache, or is 1 when the file has no cached entry.
            return GoToSlideIndex(requestModel,_fileName);
        }

        /// <summary>
        /// 上一页
        /// </summary>
        /// <returns></returns>
        public virtual int PreviousSlide(PowerPointControlInfo requestModel)
        {
            if (pptApplication != null)
            {
                // Example: on slide 3, slideIndex is 2, so the view steps back and slide becomes
                // 2. On slide 1, slideIndex is 0, nothing moves, and slide 1 is still written to
                // the cache.
                slideIndex = slide.SlideIndex - 1;
                if (slideIndex >= 1)
                {
                    pptApplication.SlideShowWindows[1].View.Previous();
                    slide = pptApplication.SlideShowWindows[1].View.Slide;
                }
                // Passes 0 as the last argument, where NextSlide passes 1.
                CachePPTSildesFrame.AddPPTSildesFrame(_fileName, slide.SlideIndex , 0);
                return slide.SlideIndex;
            }
            return 0;
        }
        /// <summary>
        /// 下一页
        /// </summary>
        /// <returns></returns>
        public virtual int NextSlide(PowerPointControlInfo requestModel)
        {
            if (pptApplication != null)
            {
                slideIndex = slide.SlideIndex;
                
                    // On the last slide, Next is still sent, but slide is not re-read, so the
                    // returned index stays at slidescount.
                    if (slideIndex >= slidescount)
                    {
                        pptApplication.SlideShowWindows[1].View.Next();
                       
                    }
                    else
                    {
                        pptApplication.SlideShowWindows[1].View.Next();
                       
                        // Re-read because the index after Next comes from the view and not from
                        // the old slide.
                        slide = pptApplication.SlideShowWindows[1].View.Slide;
                    }
                    // While GoToSlideIndex is replaying, the cache is not written.
                    if (!_isGoFrame)
                    {
                        
                        CachePPTSildesFrame.AddPPTSildesFrame(_fileName, slide.SlideIndex, 1);
                    }
                
               
                
                return slide.SlideIndex;
            }
            return 0;
        }

        /// <summary>
        /// 指定页
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public virtual int GoToSlide(PowerPointControlInfo requestModel, int number)
        {
            if (pptApplication != null)
            {
                // An out-of-range number makes this indexer call throw before the view moves.
                slide = slides[number];
                pptApplication.SlideShowWindows[1].View.GotoSlide(number);
                slide = pptApplication.SlideShowWindows[1].View.Slide;
                CachePPTSildesFrame.AddPPTSildesFrame(_fileName, slide.SlideIndex, 0);
            }
            // Returns the requested number even when pptApplication is null and nothing moved.
            return number;
        }
        
        /// <summary>
        /// 关闭：
        /// 实际关闭直接杀死进程比较合理
        /// </summary>
        public virtual void ClosePowerPoint()
        {
           
            // None of the stored references are cleared here.
            ProcessKiller.KillProcess();
        }
        private int GoToSlideIndex(PowerPointControlInfo requestModel, string fileName)
        {
            // Example: a cached entry with CurrentSlideIndex 4 and NextFrameCount 2 leads to
            // GotoSlide(4), then two Next steps 10 ms apart, and returns 4.
            var sildesFrame = CachePPTSildesFrame.GetPPTSildesFrame(fileName);
            if (sildesFrame != null)
            {
                GoToSlide(requestModel, sildesFrame.CurrentSlideIndex);
                for (int i = 0; i < sildesFrame.NextFrameCount; i++)
                {
                    _isGoFrame = true;
                    NextSlide(requestModel);
                    System.Threading.Thread.Sleep(10);
                }
                _isGoFrame = false;
                return sildesFrame.CurrentSlideIndex;
            }
            return 1;
        }

        //设置application为了能直接调用PPT的方法
        public void SetApplication(object o)
        {
            if (o == null)
            {
                LoggerManager.LogInstance.Info("Application对象是个空的");
            }
            else
            {
                LoggerManager.LogInstance.Info(o.GetType());
            }
            // Stored even when null; the null case is only logged.
            pptApplication = o;
        }

        private void SetClickSlideDisable() {
            try
            {
                // Sets the flag to 0 on every slide at once; any failure is ignored, and clicks
                // then stay enabled.
                presentation.Slides.Range().SlideShowTransition.AdvanceOnClick = 0;
            }
            catch (Exception)
            {
            }            
        }

        public PowerPointViewerScreenPagedEventModel EventHandle(PowerPointViewerScreenPagedEventModel evt)
        {
            // Reports the slide shown in the view saved by OpenPowerPoint; before OpenPowerPoint
            // runs, that view is null and this throws.
            EventBusManager.Instance.Publish(new PowerPointScreenPagedEventModel(OSlideShowView.Slide.SlideIndex, FileName));
            return evt;
        }

        public NextPageEventModel EventHandle(NextPageEventModel evt)
        {
            // Only PPT page events move the slides; other types pass through unchanged. A null
            // request model is passed on.
            if (evt.Type != PageType.PPT) return evt;
            evt.Page = NextSlide(null);
            return evt;
        }

        public PageEventModel EventHandle(PageEventModel evt)
        {
            // evt.Page is the requested target and is replaced by the number GoToSlide returns.
            if (evt.Type != PageType.PPT) return evt;
            evt.Page = GoToSlide(null, evt.Page);
            return evt;
        }

        public PreviousPageEventModel EventHandle(PreviousPageEventModel evt)
        {
            // evt.Page is replaced by the slide index after stepping back, or by 0 when no
            // application is set.
            if (evt.Type != PageType.PPT) return evt;
            evt.Page = PreviousSlide(null);
            return evt;
        }
    }
}
