using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// A random-answer command from the pad (command "51"). Flag: "S" the teacher starts the draw
    /// for Number students, "E" the teacher stops it, "C" closes the screen. The PC sends "E" to the
    /// teacher with the Kids picked.
    /// </summary>
    public class RandomAnwserInfo : IEventData
    {
        public string Flag { get; set; }
        public int Number { get; set; }
        public string Kids { get; set; }
    }
}
