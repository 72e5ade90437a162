namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// A point of a pen stroke.
    /// </summary>
    public class SPoint
    {
        public SPoint(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float x { get; set; }
        public float y { get; set; }
    }
}
