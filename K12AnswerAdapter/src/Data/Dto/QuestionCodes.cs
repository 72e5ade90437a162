namespace K12AnswerAdapter.Data.Dto
{
    /// <summary>
    /// classType of a question sheet handed out (DistributeQuestionModel.classType): 6 is a
    /// long-answer sheet, which is not graded.
    /// </summary>
    public enum ClassType
    {
        LongAnswer = 6
    }

    /// <summary>
    /// The right mark of an answer: NotAuto (2), the trace and written-calculation answers, which
    /// the server grades from the files sent.
    /// </summary>
    public enum RightOrWrongStatus
    {
        NotAuto = 2
    }
}
