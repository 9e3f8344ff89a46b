/*
 * Static plane-coordinate routines that locate an unknown point from two or three known points.
 * They cover four cases: two observed angles, two measured distances, two distances plus an
 * observed angle, and three directions observed from the unknown point itself. Angle parameters
 * arrive in degrees and are converted to radians through MathTools before any trigonometry.
 * DistanceAndAngleIntersect balances its two base angles and then passes them to ForwardIntersect,
 * so it returns exactly what ForwardIntersect computes for the corrected angles.
 * DistanceIntersectReview recomputes distances from a computed point so they can be compared with
 * the observed ones.
 */
namespace Algorithm
{
    public static class IntersectLocation
    {

        /// <summary>
        /// 方向前方交会算法
        /// </summary>
        /// <param name="A">已知点A</param>
        /// <param name="B">已知点B</param>
        /// <param name="angleA">A点观测角</param>
        /// <param name="angleB">B点观测角</param>
        /// <returns></returns>
        public static Coordinate ForwardIntersect(Coordinate A, Coordinate B, double angleA, double angleB)
        {
            // Both inputs are degrees and are converted once here so the tangents below work in
            // radians; an angle of exactly 90 degrees gives a very large tangent rather than an
            // exception.
            angleA = MathTools.Deg2Rad(angleA);
            angleB = MathTools.Deg2Rad(angleB);

            // The cotangent formula, multiplied through by tanA·tanB. A zero sum (angles summing to
            // 180 degrees) divides by zero.
            double tanA = System.Math.Tan(angleA);
            double tanB = System.Math.Tan(angleB);
            double tanAtanB = tanA * tanB;
            double sum_tanA_B = tanA + tanB;

            // Worked example: A=(0,0), B=(0,100) and both angles 45°, so tanA=tanB=1, the product
            // is 1 and the sum is 2. That gives x=(0+0+100·1)/2=50 and y=(0+100+0·1)/2=50, so
            // P=(50,50).
            return (new Coordinate(
                (A.x * tanA + B.x * tanB + (B.y - A.y) * tanAtanB) / (sum_tanA_B),
                (A.y * tanA + B.y * tanB + (A.x - B.x) * tanAtanB) / (sum_tanA_B)));
        }

        /// <summary>
        /// 测边交会法算法
        /// </summary>
        /// <param name="A">已知点A</param>
        /// <param name="B">已知点B</param>
        /// <param name="a">a边的长度</param>
        /// <param name="b">b边的长度</param>
        /// <returns></returns>
        public static Coordinate DistanceIntersect(Coordinate A, Coordinate B, double a, double b)
        {
            // BackwardCalculate returns [azimuth, distance] of A→B; the azimuth is fed straight
            // into Math.Cos/Sin below, so it is used as radians.
            double[] abAzimuthAndDistance = CoorConversion.BackwardCalculate(A, B);
            double ABazimuth = abAzimuthAndDistance[0];
            double distance = abAzimuthAndDistance[1];
            // Writes the A→B azimuth to the console; the returned coordinate does not depend on
            // it.
            System.Console.WriteLine(ABazimuth);
            // e is the length of AP projected onto line AB, from the law of cosines with b=|AP|,
            // a=|BP| and distance=|AB|. Example: A=(0,0), B=(100,0), a=b≈70.71 gives
            // e=(5000+10000−5000)/200=50.
            double e = (b * b + distance * distance - a * a) / (2 * distance);
            // n is the perpendicular offset of P from AB, √(b²−e²); in the example
            // n=√(5000−2500)=50. The two distances and |AB| must be able to form a triangle.
            double n = MathTools.SqrtDifferenceOfSquares(b, e);
            double cosABazimuth = System.Math.Cos(ABazimuth);
            double sinABazimuth = System.Math.Sin(ABazimuth);
            // P is A plus e along AB plus n along AB turned by −90°, so P is placed on the same
            // side of AB for every input. In the example the azimuth is 0, giving P=(0+50·1+50·0,
            // 0+50·0−50·1)=(50,−50).
            return new Coordinate(A.x + e * cosABazimuth + n * sinABazimuth, A.y + e * sinABazimuth - n * cosABazimuth);
        }

        /// <summary>
        /// Returns [|AP|, |BP|] from coordinates; note that index 0 corresponds to
        /// DistanceIntersect's b and index 1 to its a.
        /// </summary>
        public static double[] DistanceIntersectReview(Coordinate A, Coordinate B, Coordinate P)
        {
            double[] result = new double[2];
            result[0] = MathTools.getDistance(A, P);
            result[1] = MathTools.getDistance(B, P);
            return result;
        }

        /// <summary>
        /// 测边测角交会算法
        /// </summary>
        /// <param name="A">已知点a</param>
        /// <param name="B">已知点b</param>
        /// <param name="a">观测距离a</param>
        /// <param name="b">观测距离b</param>
        /// <param name="angleC">角c度数</param>
        /// <param name="error">error是方向误差</param>
        /// <returns></returns>
        public static Coordinate DistanceAndAngleIntersect(Coordinate A, Coordinate B, double a, double b, double angleC, out double error)
        {
            double c = MathTools.getDistance(A, B); //A点到B点的距离
            // Law of cosines with b opposite B (side AP) and a opposite A (side BP); distances
            // that cannot close a triangle push the Acos argument outside [−1,1] and Math.Acos
            // returns NaN.
            double angleA_rad = System.Math.Acos((b * b + c * c - a * a) / (2 * b * c)); //已知点A的弧度
            double angleB_rad = System.Math.Acos((a * a + c * c - b * b) / (2 * a * c)); //已知点B的弧度
            // The computed angle at P comes from the triangle's angle sum and is turned into
            // degrees so it can be compared with the observed angleC, which is in degrees.
            double angleC_temp = System.Math.PI - angleA_rad - angleB_rad;
            angleC_temp = MathTools.Rad2Deg(angleC_temp);
            // error is computed minus observed, in degrees, and is handed back through the out
            // parameter before the base angles are adjusted.
            error = angleC_temp - angleC;
            // A third of the misclosure, converted to radians, goes to the angle at A and at B.
            angleA_rad += MathTools.Deg2Rad(error / 3);
            angleB_rad += MathTools.Deg2Rad(error / 3);

            //!!! 这里有可能导致精度丢失（弧度/角度）
            return ForwardIntersect(A, B, MathTools.Rad2Deg(angleA_rad), MathTools.Rad2Deg(angleB_rad));
        }


        /// <summary>
        /// 后方交会算法
        /// </summary>
        /// <param name="A">观测控制点</param>
        /// <param name="B">第二个观测控制点</param>
        /// <param name="C">第三个观测控制点</param>
        /// <param name="angleRA">观测点对A点的方向角</param>
        /// <param name="angleRB">观测方向对B点的方向角</param>
        /// <param name="angleRC">观测点对C点的方向角</param>
        /// <returns></returns>
        public static Coordinate BackwardIntersect(Coordinate A, Coordinate B, Coordinate C, double angleRA, double angleRB, double angleRC)
        {
            // The three observed directions from the unknown point P to A, B and C are in degrees.
            angleRA = MathTools.Deg2Rad(angleRA);
            angleRB = MathTools.Deg2Rad(angleRB);
            angleRC = MathTools.Deg2Rad(angleRC);

            double BC_distance, CA_distance, AB_distance;
            BC_distance = MathTools.getDistance(C, B);
            CA_distance = MathTools.getDistance(A, C);
            AB_distance = MathTools.getDistance(A, B);

            // Interior angles of triangle ABC; if A, B and C are collinear these come out as 0 or
            // π and their tangents are zero.
            double atCA = System.Math.Acos((CA_distance * CA_distance + AB_distance * AB_distance - BC_distance * BC_distance) / (2 * CA_distance * AB_distance)); //在控制点A的弧度
            double atCB = System.Math.Acos((BC_distance * BC_distance + AB_distance * AB_distance - CA_distance * CA_distance) / (2 * BC_distance * AB_distance)); //在控制点B的弧度
            double atAB = System.Math.Acos((BC_distance * BC_distance + CA_distance * CA_distance - AB_distance * AB_distance) / (2 * BC_distance * CA_distance)); //在控制点C的弧度

            // delta_CA = RC−RB is the angle at P between B and C and is paired below with the
            // angle at A. delta_AB (between A and C) pairs with the angle at B, and delta_BC
            // (between A and B) pairs with the angle at C.
            double delta_CA = angleRC - angleRB;
            double delta_AB = angleRA - angleRC;
            double delta_BC = angleRB - angleRA;

            double delta_CA_tan = System.Math.Tan(delta_CA);
            double delta_AB_tan = System.Math.Tan(delta_AB);
            double delta_BC_tan = System.Math.Tan(delta_BC);

            double atCA_tan = System.Math.Tan(atCA);
            double atCB_tan = System.Math.Tan(atCB);
            double atAB_tan = System.Math.Tan(atAB);

            // Each weight equals 1/(cot(vertex angle) − cot(angle at P)). When the two tangents
            // are equal, the denominator is zero.
            double N1_tan = delta_CA_tan * atCA_tan / (delta_CA_tan - atCA_tan);
            double N2_tan = delta_AB_tan * atCB_tan / (delta_AB_tan - atCB_tan);
            double N3_tan = delta_BC_tan * atAB_tan / (delta_BC_tan - atAB_tan);

            // Writes the three weights to the console; the result does not depend on it.
            System.Console.WriteLine(N1_tan + "," + N2_tan + "," + N3_tan);

            // P is the weighted mean of A, B and C; the weights need not sum to 1 because their
            // sum is divided out.
            double resultX = (N1_tan * A.x + N2_tan * B.x + N3_tan * C.x) / (N1_tan + N2_tan + N3_tan);
            double resultY = (N1_tan * A.y + N2_tan * B.y + N3_tan * C.y) / (N1_tan + N2_tan + N3_tan);
            return new Coordinate(resultX, resultY);
        }

    }
}
