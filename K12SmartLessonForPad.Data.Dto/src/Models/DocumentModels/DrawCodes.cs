namespace K12SmartLessonForPad.Data.Dto.Models.DocumentModels
{
    /// <summary>
    /// ImageDraw.cmd codes, one set for all canvases: 0 curve, 1 box, 2 remove one stroke (id),
    /// 3 and 4 remove all, 5 line, 6 circle, 7 dashed line.
    /// </summary>
    public enum PadDrawType
    {
        Pen = 0,
        Rect = 1,
        De = 2,
        Redo = 3,
        ClearAll = 4,
        Line = 5,
        Circle = 6,
        DashedLine = 7
    }

    /// <summary>
    /// ImageDraw.cmd codes as the picture view names them (see PadDrawType).
    /// </summary>
    public enum ImageDrawCodeEnum
    {
        Draw = 0,
        EraseLine = 2,
        EraseAll = 3,
        ClearScreen = 4,
        Line = 5,
        Circle = 6,
        Dash = 7
    }

    /// <summary>
    /// ImageDraw.cmd codes the board records for undo and clear (see PadDrawType).
    /// </summary>
    public enum DocumentOperationType
    {
        /// <summary>
        /// Undo the last stroke.
        /// </summary>
        Redo = 2,
        DrawAllClear = 3
    }

    /// <summary>
    /// ImageZoom.cmd codes: 2 carries the rotation, 3 resets zoom and rotation, 4 also clears the
    /// strokes.
    /// </summary>
    public enum ImageZoomCodeEnum
    {
        Zoom = 0,
        Move = 1,
        Rotate = 2,
        Reset = 3,
        Clear = 4,
        Amplify = 5,
        Playback = 6
    }
}
