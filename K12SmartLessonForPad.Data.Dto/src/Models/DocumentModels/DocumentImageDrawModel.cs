namespace K12SmartLessonForPad.Data.Dto.Models.DocumentModels
{
    /// <summary>
    /// A stroke kept for a document page, with the rotation code (0 none, 1 = 270, 2 = 180, 3 = 90)
    /// the page had when it was drawn.
    /// </summary>
    public class DocumentImageDrawModel : ImageDraw
    {
        public DocumentImageDrawModel(ImageDraw draw, int rotation)
        {
            cmd = draw.cmd;
            Color = draw.Color;
            flag = draw.flag;
            id = draw.id;
            points = draw.points;
            width = draw.width;
            this.rotation = rotation;
        }

        public int rotation { get; set; }
    }
}
