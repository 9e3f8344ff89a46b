using System;
namespace Algorithm
{
    /// <summary>
    /// 面积计算
    /// </summary>
    public static class AreaCalculation
    {
        /// <summary>
        /// 三角形面积
        /// </summary>
        /// <param name="a">边a</param>
        /// <param name="b">边b</param>
        /// <param name="c">边c</param>
        /// <returns></returns>
        public static double Triangle(double a, double b, double c) {
            // Heron's formula. For example, (3, 4, 5) gives p = 6 and √(6·3·2·1) = 6. Sides that
            // fail isTriangle can make the product negative, and then the result is NaN.
            double p = (a + b + c) / 2;
            return Math.Sqrt(p * (p - a) * (p - b) * (p - c));
        }
        /// <summary>
        /// 判断能否构成三角形
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="c"></param>
        /// <returns></returns>
        public static bool isTriangle(double a, double b, double c) {
            // The comparisons are strict, so a flat triangle such as (1, 2, 3) is rejected.
            if (a + b > c && b + c > a && a + c > b) {
                return true;
            } else {
                return false;
            }
        }
        /// <summary>
        /// 扇形面积
        /// </summary>
        /// <param name="r">半径</param>
        /// <param name="c">弦长</param>
        /// <returns></returns>
        public static double Sector1(double r, double c) {
            // The chord must be at most 2r, or Asin returns NaN. The angle can only reach π, so
            // only the smaller sector is found. For example, r = 1 and c = 2 gives π/2.
            double angle = 2 * Math.Asin(c / (2 * r));//角度在Math类中，以弧度计算。
            return angle * r * r / 2;
        }
        /// <summary>
        /// 扇形面积
        /// </summary>
        /// <param name="r">半径</param>
        /// <param name="angle">圆心角</param>
        /// <returns></returns>
        public static double Sector2(double r, double angle) {
            // The angle is in radians.
            return angle * r * r / 2;//弧度
        }
        /// <summary>
        /// 弓形面积
        /// </summary>
        /// <param name="c">弦长</param>
        /// <param name="h">拱高</param>
        /// <returns></returns>
        public static double Arc(double c, double h) {
            // tan(angle/4) = 2h/c gives the central angle from the chord and the rise. For
            // example, c = 2 and h = 1 gives π, then r = 1, and the area π/2 is a half circle.
            double angle = 4 * Math.Atan(2 * h / c);
            double r = c / (2 * Math.Sin(angle / 2));
            double res = Sector2(r, angle) - (c * (r - h) / 2);
            return res;
        }
        /// <summary>
        /// 椭圆面积
        /// </summary>
        /// <param name="a">长轴</param>
        /// <param name="b">短轴</param>
        /// <returns></returns>
        public static double Ellipse(double a, double b) {
            // Computes π·a·b. For example, 3 and 2 give 6π.
            return a * b * Math.PI;
        }
        /// <summary>
        /// 多边形面积（坐标已知）
        /// </summary>
        /// <param name="coors"></param>
        /// <returns></returns>
        public static double Polygon(params Coordinate[] coors) {
            // This is the shoelace formula. The last vertex wraps back to the first, so the ring
            // must not repeat its first point. The result is signed and flips sign when the vertex
            // order is reversed. An empty array gives 0.
            int len = coors.Length;
            double sum = 0;
            for (int i = 0; i < len; i++) {
                if (i == len - 1) {
                    sum += coors[i].x * coors[0].y - coors[0].x * coors[i].y;
                } else {
                    sum += coors[i].x * coors[i + 1].y - coors[i + 1].x * coors[i].y;
                }
            }
            return sum / 2;
        }
    }
}
