/*
 * Stroke data for writing-pad tracks. It holds a canvas width and height with a list of strokes,
 * and each stroke has a colour, a pen width and a list of x/y points.
 */
using System.Collections.Generic;


namespace K12SmartLessonForPad.Forms.Models.WritingPad
{
    /// <summary>
    /// 轨迹点
    /// </summary>
    public class TrackJsonModel
    {
        /// <summary>
        /// 画布宽
        /// </summary>
        public float width { get; set; }
        /// <summary>
        /// 画布高
        /// </summary>
        public float height { get; set; }
        /// <summary>
        /// 轨迹点集合
        /// </summary>
        public List<TrackListPointsModel> points { get; set; }
    }
    /// <summary>
    /// 轨迹点
    /// </summary>
    public class TrackPointModel
    {
        public TrackPointModel(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
        public float x { get; set; }
        public float y { get; set; }
    }
    /// <summary>
    /// 轨迹点集合
    /// </summary>
    public class TrackListPointsModel
    {
        /// <summary>
        /// New strokes start with an empty point list, colour "#ff000000" and width 2. A stroke
        /// built here still has style values before any are set.
        /// </summary>
        public TrackListPointsModel()
        {
            p = new List<TrackPointModel>();
            color = "#ff000000";
            width = 2;
        }
        public string color { get; set; }
        public float width { get; set; }
        public List<TrackPointModel> p { get; set; }
    }
}
