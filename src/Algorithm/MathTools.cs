using System;

namespace Algorithm
{
    public static class MathTools
    {
        /// <summary>
        /// Shared by every overload that takes no digit count, so changing it changes all such
        /// results at once.
        /// </summary>
        public static int Decimal = 3;

        /// <summary>
        /// 四舍五入，保留小数
        /// </summary>
        /// <param name="num">原始数字</param>
        /// <returns></returns>
        public static double Round(this double num) {
            // Halves round away from zero, so 2.0005 gives 2.001 and -2.0005 gives -2.001, not
            // banker's rounding.
            return Math.Round(num, Decimal, MidpointRounding.AwayFromZero);

        }
        /// <summary>
        /// 四舍五入，保留小数
        /// </summary>
        /// <param name="num">原始数字</param>
        /// <param name="Decimal">保留小数位数</param>
        /// <returns></returns>
        public static double Round(double num, int Decimal) {
            return Math.Round(num, Decimal, MidpointRounding.AwayFromZero);
        }
        /// <summary>
        /// 四舍五入，保留小数
        /// </summary>
        /// <param name="num">原始数字</param>
        /// <returns></returns>
        public static string RoundStr(double num) {
            // The number is turned into text with the current culture, so the decimal separator
            // can differ between machines.
            return string.Empty + Math.Round(num, Decimal, MidpointRounding.AwayFromZero);
        }
        /// <summary>
        /// 四舍五入，保留小数
        /// </summary>
        /// <param name="cor">原始坐标</param>
        /// <param name="Decimal">保留小数位数</param>
        /// <returns></returns>
        public static Coordinate Round(Coordinate cor, int Decimal) {
            return new Coordinate(Round(cor.x, Decimal), Round(cor.y, Decimal));
        }
        /// <summary>
        /// 转为分数形式
        /// </summary>
        /// <param name="num">1/num</param>
        /// <returns></returns>
        public static string FractionStr(this double num) {
            // The cast truncates toward zero, so 2500.7 gives "1/2500".
            return "1" + '/' + (int)num;
        }
        /// <summary>
        /// 求和
        /// </summary>
        /// <param name="nums">累加数组</param>
        /// <returns></returns>
        public static double Sum(double[] nums) {
            // An empty array gives 0.
            double sum = 0;
            foreach (double f in nums) {
                sum += f;
            }
            return sum;
        }
        #region 角度弧度弧度换算
        /// <summary>
        /// 将角度转换为弧度 
        /// </summary>
        /// <param name="deg">角度值</param>
        /// <returns></returns>
        public static double Deg2Rad(double deg) {
            // For example, 180 gives π.
            return deg * Math.PI / 180;
        }
        /// <summary>
        /// 将度分秒转换为弧度
        /// </summary>
        /// <param name="a">度</param>
        /// <param name="b">′</param>
        /// <param name="c">″</param>
        /// <returns></returns>
        public static double Deg2Rad(double a, double b, double c) {
            double deg = Sexagesimal2Decimal(a, b, c);
            return Deg2Rad(deg);
        }
        /// <summary>
        /// 将弧度转换为角度
        /// </summary>
        /// <param name="rad">弧度值</param>
        /// <returns></returns>
        public static double Rad2Deg(double rad) {
            return rad * 180 / Math.PI;
        }
        /// <summary>
        /// 将弧度转换为角度字符串
        /// </summary>
        /// <param name="rad">弧度值</param>
        /// <returns></returns>
        public static string Rad2DegStr(double rad) {
            return RoundStr(Rad2Deg(rad)) + "°";
        }
        /// <summary>
        /// 将弧度转换为度分秒
        /// </summary>
        /// <param name="rad">弧度值</param>
        /// <returns></returns>
        public static int[] Rad2SexagesimalDeg(double rad) {
            double deg = Rad2Deg(rad);
            return Decimal2Sexagesimal(deg);
        }
        /// <summary>
        /// 将弧度转换为度分秒
        /// </summary>
        /// <param name="rad">弧度值</param>
        /// <returns></returns>
        public static string Rad2SexagesimalDegStr(double rad) {
            double deg = Rad2Deg(rad);
            return Decimal2SexagesimalStr(deg);
        }
        /// <summary>
        /// 度分秒转为度
        /// </summary>
        /// <param name="a">度</param>
        /// <param name="b">′</param>
        /// <param name="c">″</param>
        /// <returns></returns>
        public static double Sexagesimal2Decimal(double a, double b, double c) {
            // The sign on the degrees, or on the minutes under a degree, is the angle's, as
            // Decimal2Sexagesimal writes it: (-30, 30, 0) gives -30.5, (0, -30, 0) gives -0.5. For
            // example, (30, 30, 36) gives 30 + 0.5 + 0.01 = 30.51.
            if (a < 0 || a == 0 && b < 0) return a - Math.Abs(b) / 60 - Math.Abs(c) / 3600;
            return a + b / 60 + c / 3600;
        }
        /// <summary>
        /// 度分秒转为度
        /// </summary>
        /// <param name="a">度</param>
        /// <param name="b">′</param>
        /// <param name="c">″</param>
        /// <returns></returns>
        public static string Sexagesimal2DecimalStr(double a, double b, double c) {
            return RoundStr(Sexagesimal2Decimal(a, b, c));
        }
        /// <summary>
        /// 角度转弧度 
        /// </summary>
        /// <param name="a">度</param>
        /// <param name="b">′</param>
        /// <param name="c">″</param>
        /// <returns></returns>
        public static double Sexagesimal2Rad(double a, double b, double c) {
            return Deg2Rad(Sexagesimal2Decimal(a, b, c));
        }
        /// <summary>
        /// 将角度转为度分秒形式
        /// </summary>
        /// <param name="value">度形式的角度</param>
        /// <returns></returns>
        public static int[] Decimal2Sexagesimal(double value) {
            // The split works on the absolute value, and the first non-zero element gets the sign
            // back: -30.5 gives {-30, 30, 0}, -0.5 gives {0, -30, 0}.
            bool isNegative = false;
            if (value < 0) { isNegative = true; value = -value; }
            int[] res = new int[3];
            res[0] = (int)Math.Floor(value);
            res[1] = (int)Math.Floor((value - res[0]) * 60);
            // Seconds are rounded to a whole number. For example, 30.51 gives {30, 30, 36}.
            res[2] = (int)Math.Round(((value - res[0]) * 60 - res[1]) * 60, MidpointRounding.AwayFromZero);
            // A rounded-up 60″ carries into the minutes, and 60′ into the degrees.
            if (res[2] == 60) { res[2] = 0; res[1]++; }
            if (res[1] == 60) { res[1] = 0; res[0]++; }
            if (isNegative) {
                if (res[0] != 0) res[0] *= -1;
                else if (res[1] != 0) res[1] *= -1;
                else res[2] *= -1;
            }

            return res;
        }
        /// <summary>
        /// 将角度转为度分秒形式
        /// </summary>
        /// <param name="value">度形式的角度</param>
        /// <returns></returns>
        public static string Decimal2SexagesimalStr(double value) {
            // Same split as Decimal2Sexagesimal, but the sign is written as a leading "-" on the
            // text.
            bool isNegative = false;
            if (value < 0) { isNegative = true; value = -value; }
            int[] res = new int[3];
            res[0] = (int)Math.Floor(value);
            res[1] = (int)Math.Floor((value - res[0]) * 60);
            res[2] = (int)Math.Round(((value - res[0]) * 60 - res[1]) * 60, MidpointRounding.AwayFromZero);
            if (res[2] == 60) { res[2] = 0; res[1]++; }
            if (res[1] == 60) { res[1] = 0; res[0]++; }
            if (isNegative) {
                return "-" + res[0] + '°' + res[1] + '′' + res[2] + '″';
            }
            return res[0] + "°" + res[1] + '′' + res[2] + '″';
        }
        #endregion
        #region 距离计算
        /// <summary>
        /// 两点距离
        /// </summary>
        /// <param name="A">点A</param>
        /// <param name="B">点B</param>
        /// <returns></returns>
        public static double getDistance(Coordinate A, Coordinate B) {
            Coordinate temp = A - B;
            return SqrtSumOfSquares(temp.x, temp.y);
        }
        /// <summary>
        /// 距离公式
        /// </summary>
        /// <param name="x">x</param>
        /// <param name="y">y</param>
        /// <returns></returns>
        public static double SqrtSumOfSquares(double x, double y) {
            return Math.Sqrt(x * x + y * y);
        }
        /// <summary>
        /// 距离公式
        /// </summary>
        /// <param name="x">x</param>
        /// <param name="y">y</param>
        /// <returns></returns>
        public static double SqrtDifferenceOfSquares(double x, double y) {
            // For example, (5, 3) gives 4. If |y| > |x| the square root gets a negative number and
            // returns NaN.
            return Math.Sqrt(x * x - y * y);
        }
        #endregion
    }
}
