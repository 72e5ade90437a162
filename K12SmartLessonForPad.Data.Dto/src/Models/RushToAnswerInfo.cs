using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// A rush-to-answer command from the pad (command "57"). Flag: "S" the teacher starts a round
    /// for Number students, "A" the student Kid rushes, "E" the teacher ends the round, "C" closes
    /// the screen. The PC sends "S" to the pads when the countdown ends and "E" with the Kids that
    /// won, in order.
    /// </summary>
    public class RushToAnswerInfo : IEventData
    {
        public string ClassKey { get; set; }
        public string Flag { get; set; }
        public string Kid { get; set; }
        public int Number { get; set; }
        public string Kids { get; set; }
    }
}
