using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.UserControls
{
    /// <summary>
    /// Shows the frames of a pad's live picture (exhibition); LiveLoadTime is when the stream began,
    /// LiveTime when the frame shown was received.
    /// </summary>
    public class LivingImage : PictureBox
    {
        public LivingImage(IContainer container)
        {
            container.Add(this);
            SizeMode = PictureBoxSizeMode.Zoom;
        }

        public DateTime LiveLoadTime { get; set; }

        public DateTime LiveTime { get; set; }
    }
}
