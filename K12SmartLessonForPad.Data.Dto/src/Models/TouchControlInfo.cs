using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// A touch control command from the pad (command "50"): the PC's pointer moves by X, Y pixels,
    /// then clicks as Type says.
    /// </summary>
    public class TouchControlInfo : IEventData
    {
        public TouchControlType Type { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
    }

    public enum TouchControlType
    {
        Move = 0,
        Click = 1,
        RightClick = 2,
        DoubleClick = 3
    }
}
