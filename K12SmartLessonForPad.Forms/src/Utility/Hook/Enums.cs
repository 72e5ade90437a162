using System;
using System.Runtime.CompilerServices;

namespace K12SmartLessonForPad.Forms.Utility.Hook
{
    /// <summary> Mouse Button values for MouseButton event argument </summary>
    public enum MouseButton
    {
        /// <summary>
        /// Each value is a single bit (2, 8, 32), so buttons can be tested with bitwise AND.
        /// </summary>
        Left = 2,
        Right = 8,
        Middle = 32
    }

    /// <summary> Standard Keyboard Shortcuts Enum provided for convenience </summary>
    public enum StandardShortcut
    {
        /// <summary>
        /// No explicit values are set: Copy is 0 through Print at 8. Reordering the members changes
        /// their numbers.
        /// </summary>
        Copy,       // CTRL + C
        Cut,        // CTRL + X
        Paste,      // CTRL + V
        SelectAll,  // CTRL + A
        Save,       // CTRL + S
        Open,       // CTRL + O
        New,        // CTRL + N
        Close,      // CTRL + W
        Print       // CTRL + P
    }
}
