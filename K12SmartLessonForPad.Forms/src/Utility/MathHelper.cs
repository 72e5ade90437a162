/*
 * Converts a Rectangle into a list of [x, y] double pairs that outline a shape. The shape is
 * either four corners, or one point per degree around the circle or ellipse inscribed in the
 * rectangle. CircularPoint uses the circle path when width equals height and the ellipse path
 * otherwise. Points are two-element arrays, so callers read index 0 for x and 1 for y.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace K12SmartLessonForPad.Forms.Utility
{
    public class MathHelper
    {
        /// <summary>
        /// 圆的采集
        /// </summary>
        /// <param name="rect"></param>
        /// <returns></returns>
        public static List<double[]> CirclePoint(Rectangle rect)
        {
            // The radius comes from the width alone, using integer division. For a 101-wide
            // rectangle r = 50, so the centre sits half a pixel left of the true middle.
            int r = rect.Width / 2;
            int circleX = rect.X + r;
            int circleY = rect.Y + r;
            List<double[]> points = new List<double[]>();
            double utilEquation = Math.PI / 180;
            // Angles run from 1 to 361 degrees, giving 361 points. The last point (361°) lands on
            // the same spot as the first (1°), which closes the outline.
            for (int i = 1; i <= 361; i++)
            {
                // Example: for rect (0,0,100,100) the centre is (50,50) and r = 50, so i = 90
                // gives about (50,100). Screen y grows downward, so a positive sine lies below the
                // centre.
                double bestPositionX = (circleX + r * Math.Cos(i * utilEquation));
                double bestPositionY = (circleY + r * Math.Sin(i * utilEquation));
                points.Add(new double[] { bestPositionX, bestPositionY });
            }
            return points;
        }

        /// <summary>
        /// 椭圆的采集
        /// </summary>
        /// <param name="rect"></param>
        /// <returns></returns>
        public static List<double[]> EllipsePoint(Rectangle rect)
        {
            int a = rect.Width / 2;
            int b = rect.Height / 2;
            //中心点坐标
            int x = rect.X + a;
            int y = rect.Y + b;

            List<double[]> points = new List<double[]>();
            double utilEquation = Math.PI / 180;
            // This loop stops at 360, so an ellipse has 360 points, one fewer than a circle. Its
            // last point (x + a, y) does not repeat the first.
            for (int i = 1; i <= 360; i++)
            {
                double bestPositionX = (x + a * Math.Cos(i * utilEquation));
                double bestPositionY = (y + b * Math.Sin(i * utilEquation));
                points.Add(new double[] { bestPositionX, bestPositionY });
            }
            return points;
        }

        /// <summary>
        /// 选区的采集
        /// </summary>
        /// <param name="rect"></param>
        /// <returns></returns>
        public static List<double[]> RectPoint(Rectangle rect)
        {
            List<double[]> list = new List<double[]>();
            // The corners go top-left, top-right, bottom-right, bottom-left, which is clockwise on
            // screen. The first corner is not repeated at the end.
            list.Add(new double[2] { rect.X, rect.Y });
            list.Add(new double[2] { rect.X + rect.Width, rect.Y });
            list.Add(new double[2] { rect.X + rect.Width, rect.Y + rect.Height });
            list.Add(new double[2] { rect.X, rect.Y + rect.Height });
            return list;
        }


        public static List<double[]> CircularPoint(Rectangle rect)
        {
            // The two branches return lists of different lengths (361 for a square, 360
            // otherwise), so callers should not assume a fixed count.
            if (rect.Width == rect.Height)
            {
                return CirclePoint(rect);
            }
            else
            {
                return EllipsePoint(rect);
            }
        }
    }
}
