/*
 * Holds a chart coordinate and maps it to panel pixels for drawing and hit-testing. Both axes span
 * 0 to 8 across the panel's width and height, with Y flipped so larger values sit higher. The
 * scaler multiplies the size and the offsets shift the result; AWB_adv does the inverse mapping
 * while dragging.
 */
using System;
using System.Drawing;

namespace VALTEVIO
{
    public struct Vector
    {
        private double _x;   //x值
        private double _y;   //y值
        /// <summary>
        /// Copies pixel coordinates as they are, with no conversion to chart units.
        /// </summary>
        public Vector(Point pt)
        {
            this._x = pt.X;
            this._y = pt.Y;
        }
        public Vector(double x, double y)
        {
            this._x = x;
            this._y = y;
        }
        /// <summary>
        /// Rounds to whole pixels. Example: (4, 2) on a 614 by 380 panel at scaler 1 and offset 0
        /// gives (307, 285).
        /// </summary>
        public Point ToPoint(int width, int height,float scaler,int xOffset,int yOffset)
        {
            return new Point((int)Math.Round(_x  / 8 * width*scaler+xOffset, 0), (int)Math.Round((1-_y  / 8 ) * height*scaler+yOffset, 0));
        }
        /// <summary>
        /// Same mapping without rounding, used to place labels.
        /// </summary>
        public PointF ToPointF(int width, int height, float scaler, int xOffset, int yOffset)
        {
            return new PointF((float)(_x / 8 * width * scaler + xOffset), (float)((1 - _y / 8) * height * scaler + yOffset));
        }
        public double X
        {
            get { return _x; }
            set { _x = value; }
        }
        public double Y
        {
            get { return _y; }
            set { _y = value; }
        }
        //菱形
        public Point[] getPolygon(int width, int height, float scaler, int xOffset, int yOffset)
        {
            // Corners of a diamond three pixels from the mapped centre, in the order top, left,
            // bottom, right.
            Point[] P = new Point[4];
            P[0]=new Point((int)Math.Round(_x  / 8 * width * scaler + xOffset, 0), (int)Math.Round((1 - _y / 8) * height * scaler + yOffset - 3, 0));
            P[1] = new Point((int)Math.Round(_x / 8 * width * scaler + xOffset - 3, 0), (int)Math.Round((1 - _y / 8) * height * scaler + yOffset, 0));
            P[2] = new Point((int)Math.Round(_x  / 8 * width * scaler + xOffset, 0), (int)Math.Round((1 - _y / 8) * height * scaler + yOffset + 3, 0));
            P[3] = new Point((int)Math.Round(_x / 8 * width * scaler + xOffset + 3, 0), (int)Math.Round((1 - _y / 8) * height * scaler + yOffset, 0));
            return P;
        }
        //矢量运算
        public static Vector operator *(double c, Vector v)
        {
            // Both multiply operators give the same result, so the factor can stand on either
            // side.
            return new Vector(c * v.X, c * v.Y);
        }
        public static Vector operator *(Vector v, double c)
        {
            return new Vector(c * v.X, c * v.Y);
        }
        public static Vector operator /(Vector v, double c)
        {
            return new Vector(v.X / c, v.Y / c);
        }
        public static Vector operator +(Vector v1, Vector v2)
        {
            return new Vector(v1.X + v2.X, v1.Y + v2.Y);
        }
        public static Vector operator -(Vector v1, Vector v2)
        {
            return new Vector(v1.X - v2.X, v1.Y - v2.Y);
        }
    }
}
