namespace K12SmartLessonForPad.Data.Dto.Models.WritePadModels
{
    /// <summary>
    /// Questions handed out to the writing pads ("63"): inline in qJson (a JSON array of
    /// QuestionModel) or in the uploaded file fileName. classType 6 is a long-answer sheet, which
    /// is not marked.
    /// </summary>
    public class DistributeQuestionModel
    {
        public string fileName { get; set; }
        public int classType { get; set; }
        public string qJson { get; set; }
    }
}
