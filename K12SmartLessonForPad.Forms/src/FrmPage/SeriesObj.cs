/*
 * Groups an ordered list of SPoint values with a Pen, a Number, a LineType and a DrawType of
 * Curve, Line, Circle or Dash; the point list starts empty, not null.
 */
using System.Collections.Generic;
using System.Drawing;
using K12SmartLessonForPad.Data.Dto.Models;

namespace K12SmartLessonForPad.Forms.FrmPage
{
    public class SeriesObj
    {
        public int Number { get; set; }

        public Pen pen { get; set; }

        public int LineType { get; set; }

        public DrawTypeEnum DrawType { get; set; }

        public List<SPoint> Series = new List<SPoint>();

        public enum DrawTypeEnum
        {
            Curve = 0,
            Line = 1,
            Circle = 2,
            Dash = 3,
        }
    }
}
