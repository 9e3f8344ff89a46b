using System;
namespace Algorithm
{
    /// <summary>
    /// 坐标点
    /// </summary>
    public class Coordinate
    {
        public double x;
        public double y;

        /// <summary>
        /// Both coordinates start at 0.
        /// </summary>
        public Coordinate() {
            this.x = 0;
            this.y = 0;
        }
        /// <param name="x">x坐标</param>
        /// <param name="y">y坐标</param>
        public Coordinate(double x, double y) {
            this.x = x;
            this.y = y;
        }
        /// <summary>
        /// 向量相加
        /// </summary>
        /// <param name="c1"></param>
        /// <param name="c2"></param>
        /// <returns></returns>
        public static Coordinate operator +(Coordinate c1, Coordinate c2) {
            // The operators always build a new Coordinate and leave both operands unchanged.
            return new Coordinate(c1.x + c2.x, c1.y + c2.y);
        }
        /// <summary>
        /// 向量相减
        /// </summary>
        /// <param name="c1"></param>
        /// <param name="c2"></param>
        /// <returns></returns>
        public static Coordinate operator -(Coordinate c1, Coordinate c2) {
            return new Coordinate(c1.x - c2.x, c1.y - c2.y);
        }
        /// <summary>
        /// 向量缩放
        /// </summary>
        /// <param name="c1"></param>
        /// <param name="x"></param>
        /// <returns></returns>
        public static Coordinate operator *(Coordinate c1, double x) {
            return new Coordinate(c1.x * x, c1.y * x);
        }
        /// <summary>
        /// 向量缩放
        /// </summary>
        /// <param name="c1"></param>
        /// <param name="x"></param>
        /// <returns></returns>
        public static Coordinate operator /(Coordinate c1, double x) {
            // Dividing by 0 follows double rules and gives infinities or NaN, not an exception.
            return new Coordinate(c1.x / x, c1.y / x);
        }
        public override string ToString() {
            return "(" + x + "," + y + ")";
        }
    }

    /// <summary>
    /// 坐标转换类
    /// </summary>
    public static class CoorConversion
    {
        /// <summary>
        /// 正算
        /// </summary>
        /// <param name="startPt"></param>
        /// <param name="angle"></param>
        /// <param name="len"></param>
        /// <returns></returns>
        public static Coordinate ForwardCalculate(Coordinate startPt, double angle, double len) {
            // The angle comes in as degrees, measured from the x axis toward the y axis. For
            // example, start (0,0), 90°, length 10 gives about (0,10).
            angle = MathTools.Deg2Rad(angle);
            Coordinate temp = new Coordinate(
                len * Math.Cos(angle), len * Math.Sin(angle)
                );
            return startPt + temp;
        }

        /// <summary>
        /// 反算
        /// </summary>
        /// <param name="c1"></param>
        /// <param name="c2"></param>
        /// <returns></returns>
        public static double[] BackwardCalculate(Coordinate c1, Coordinate c2) {
            double dx = c2.x - c1.x;
            double dy = c2.y - c1.y;
            // Atan2(0,0) is 0, so two equal points give angle 0 and length 0.
            double angle = Math.Atan2(dy, dx);
            // Brings the angle into [0, 2π). For example, (0,0) to (0,-1) gives -π/2, which
            // becomes 3π/2. The result is {angle in radians, length}, while ForwardCalculate takes
            // degrees.
            if (angle < 0) {
                angle += 2 * Math.PI;
            }
            double L = MathTools.SqrtSumOfSquares(dx, dy);
            return new double[] { angle, L };
        }
        /// <summary>
        /// 建筑坐标转大地坐标
        /// </summary>
        /// <param name="startPt">开始点</param>
        /// <param name="buildingCor">建筑坐标</param>
        /// <param name="angle">角度（与X轴夹角）</param>
        /// <returns></returns>
        public static Coordinate Building2Earth(Coordinate startPt, Coordinate buildingCor, double angle) {
            // Rotates the building offset by angle, then adds startPt. For example, start
            // (100,200), building (10,0), 90° gives (100,210).
            angle = MathTools.Deg2Rad(angle);
            double cos = Math.Cos(angle);
            double sin = Math.Sin(angle);
            return startPt + new Coordinate(buildingCor.x * cos - buildingCor.y * sin, buildingCor.x * sin + buildingCor.y * cos);
        }
        /// <summary>
        /// 大地坐标转建筑坐标
        /// </summary>
        /// <param name="startPt">开始点</param>
        /// <param name="earthCor">大地坐标</param>
        /// <param name="angle">角度（与X轴夹角）</param>
        /// <returns></returns>
        public static Coordinate Earth2Building(Coordinate startPt, Coordinate earthCor, double angle) {
            angle = MathTools.Deg2Rad(angle);
            double cos = Math.Cos(angle);
            double sin = Math.Sin(angle);
            // The steps run in reverse order from Building2Earth: subtract startPt first, then
            // rotate by -angle. With the same startPt and angle the two methods undo each other.
            Coordinate temp = earthCor - startPt;
            return new Coordinate(temp.x * cos + temp.y * sin, -sin * temp.x + cos * temp.y);
        }

    }
}
