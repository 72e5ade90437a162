namespace K12SmartLessonForPad.Forms.SuperSocket.CacheManagers
{
    /// <summary>
    /// The cmd of a writing-pad message ("65") from the teacher, read by WritingPadCommandHandler.
    /// The PC sends cmd 4 back on "65" when an exhibition has ended (the writing-pad managers).
    /// </summary>
    public enum WritingPadCommandEnum
    {
        /// <summary>上大屏 (WritingPadExhibitionModel)</summary>
        Exhibition = 1,
        /// <summary>轨迹回放 (WritingPadTrackExhibitionModel)</summary>
        ExhibitionTrack = 2,
        /// <summary>轨迹播放控制 (WritingPadTrackExhibitionControlModel)</summary>
        TrackExhibitionControl = 3
    }
}
