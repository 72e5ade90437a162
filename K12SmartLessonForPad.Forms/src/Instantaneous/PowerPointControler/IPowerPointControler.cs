/*
 * Contract for a slide-show controller that opens a presentation at a chosen slide, moves between
 * slides on request and reports the open file and the current slide. Each opening or navigation
 * call takes the request model and returns an int.
 */
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Forms.Models.EventModels.SlideControlModel;

namespace K12SmartLessonForPad.Forms.Instantaneous.PowerPointControler
{
    public interface IPowerPointControler
    {
        string FileName { get; }

        int CurrentIndex { get; }

        int OpenPowerPoint(PowerPointControlInfo requestModel, string filePath, int number = 1);

        int NextSlide(PowerPointControlInfo requestModel);

        int PreviousSlide(PowerPointControlInfo requestModel);

        int GoToSlide(PowerPointControlInfo requestModel, int number);

        void ClosePowerPoint();

        void SetApplication(object o);
    }
}
