/*
 * Adjusts plane traverses for five route shapes. TraversePoint holds one station's observed angle
 * and leg length, converting degree inputs to radians on construction, plus the azimuths,
 * coordinate increments and coordinates that the calculation fills in. TraverseCalculation keeps
 * the point array and the left/right and interior-angle flags. calculate dispatches on the route
 * type to one private routine, which propagates azimuths from point to point, forms coordinate
 * increments, measures angular and linear misclosures, distributes corrections and writes adjusted
 * coordinates back into the same TraversePoint objects. The layout of the returned array differs
 * per route type, and isFbInRange and isTInRange read it by those type-specific indices.
 */
using System;

namespace Algorithm
{
    /// <summary>
    /// A leg belongs to the point where it starts: distance and azimuth of point i describe the leg
    /// to point i+1, while deltaCor of point i is the increment arriving from point i−1.
    /// </summary>
    public class TraversePoint
    {
        public string id;
        public double traverseAngle; //改正前的角度（弧度）
        public double distance;
        public double modifiedTraverseAngle; //改正后的角度（弧度）
        public double azimuth; //改正前的方位角（弧度）
        public double modifiedAzimuth; //改正后的方位角（弧度）
        public double modifiedDistance; //改正后的距离（米）

        public Coordinate deltaCor; //距离的X，Y增量
        public Coordinate modifiedDeltaCor; //改正后的X，Y增量

        public Coordinate actualCor; //这个点的实际坐标

        public TraversePoint(double traverseAngle, double distance, string id)
        {
            this.traverseAngle = MathTools.Deg2Rad(traverseAngle);
            this.distance = distance;
            this.id = id;
        }

        public TraversePoint(string id)
        {
            this.id = id;
        }
        public TraversePoint(Coordinate cor, string id)
        {
            this.actualCor = cor;
            this.id = id;
        }

        public TraversePoint(Coordinate cor, double traverseAngle, double distance, string id)
        {
            this.actualCor = cor;
            this.traverseAngle = MathTools.Deg2Rad(traverseAngle);
            this.azimuth = MathTools.Deg2Rad(traverseAngle);
            this.distance = distance;
            this.id = id;
        }

        public TraversePoint(Coordinate cor, double traverseAngle, string id)
        {
            this.actualCor = cor;
            this.traverseAngle = MathTools.Deg2Rad(traverseAngle);
            this.id = id;
        }

        /// <summary>
        /// Constructor for a known point with a given starting azimuth; both the azimuth and the
        /// angle are passed in degrees.
        /// </summary>
        public TraversePoint(Coordinate cor, double azimuth, double distance, double traverseAngle, string id)
        {
            this.actualCor = cor;
            this.azimuth = MathTools.Deg2Rad(azimuth);
            this.distance = distance;
            this.traverseAngle = MathTools.Deg2Rad(traverseAngle);
            this.id = id;
        }
        /// <summary>
        /// Formats the angle and azimuth as sexagesimal strings and appends the coordinate when one
        /// is set; points without actualCor are marked as having unknown coordinates.
        /// </summary>
        public override string ToString()
        {
            String angleStr = MathTools.Decimal2SexagesimalStr(MathTools.Rad2Deg(this.traverseAngle));
            String azimuthStr = MathTools.Decimal2SexagesimalStr(MathTools.Rad2Deg(this.azimuth));
            if (this.actualCor == null)
            {
                return id + ": " + angleStr + "||" + azimuthStr + "||坐标未知";
            }

            return id + ": " + angleStr + "||" + azimuthStr + "||" + this.actualCor.ToString();
        }
    }

    public class TraverseCalculation
    {
        /// <summary>
        /// fb_allow is in arc seconds; isFbInRangeHelper divides it by 3600 and converts it to
        /// radians. T_allow bounds 1/T, i.e. f/ΣS, so 0.00025 corresponds to 1:4000.
        /// </summary>
        public static double fb_allow = 50;
        public static double T_allow = 0.00025;

        public TraverseRouteType type;
        public TraversePoint[] points;
        /// <summary>
        /// isLeft selects the left-angle or right-angle azimuth formula in every routine;
        /// isInteriorAngle is read only by calculateWhenClose.
        /// </summary>
        public bool isLeft = true;
        public bool isInteriorAngle = true;

        public TraverseCalculation(TraverseRouteType type, TraversePoint[] points, bool isLeft = true)
        {
            this.type = type;
            this.isLeft = isLeft;
            this.points = points;
        }

        /// <summary>
        /// 导线计算
        /// </summary>
        /// <returns></returns>
        public double[] calculate()
        {
            // Route types without a case leave the result null.
            double[] result = null;
            switch (type)
            {
                case TraverseRouteType.Branch:
                    result = calculateWhenBranch();
                    break;
                case TraverseRouteType.Close:
                    result = calculateWhenClose();
                    break;
                case TraverseRouteType.DoubleConnexio:
                    result = calculateWhenDoubleConnexio();
                    break;
                case TraverseRouteType.SingleConnexio:
                    result = calculateWhenSingleConnexio();
                    break;
                case TraverseRouteType.NoneConnexio:
                    result = calculateWhenNoneConnexio();
                    break;
            }

            return result;
        }

        /// <summary>
        /// 分支导线，根据左右分支，和前一条边的方位角计算出当前这条边的方位角，并反向求出坐标
        /// </summary>
        private double[] calculateWhenBranch()
        {
            // Points 0 and 1 must carry coordinates; the starting azimuth and the first leg length
            // are derived from them, overwriting points[0].distance.
            int tp_length = points.Length;
            double[] result = new double[1];

            //x. 当角度方向为左时 方位角 =  前一点方位角 + 当前点角度 - PI
            //   当角度方向为右时 方位角 = 前一点方位角 - 当前点角度 + PI
            //注意最后一个点（不精确的点）没有方位角（这里的方法很巧妙，并不是意味着不精确点没有方位角），它的坐标x,y都是通过前一个点的方位角和距离求得的

            //计算方位角和坐标
            double distanceSum = 0;
            double[] abAzimuthAndDistance = CoorConversion.BackwardCalculate(points[0].actualCor, points[1].actualCor);
            points[0].azimuth = abAzimuthAndDistance[0];
            points[0].distance = abAzimuthAndDistance[1];
            for (int i = 1; i < tp_length; i++)
            {
                if (i == tp_length - 1) //最后一个点是没有方位角的
                {
                    // For the last point, the increment is built from the previous leg and the
                    // loop ends without giving this point an azimuth.
                    points[i].deltaCor = new Coordinate(Math.Cos(points[i - 1].azimuth), Math.Sin(points[i - 1].azimuth)) *
                                    points[i - 1].distance;
                    points[i].actualCor = points[i - 1].actualCor + points[i].deltaCor;
                    break;
                }

                if (isLeft)
                {
                    // Example with left angles: a previous azimuth of 30° and an angle of 200°
                    // give 30+200−180=50°.
                    points[i].azimuth = points[i - 1].azimuth + points[i].traverseAngle - Math.PI;
                }
                else
                {
                    points[i].azimuth = points[i - 1].azimuth - points[i].traverseAngle + Math.PI;
                }

                // One wrap is enough: with the azimuth in [0,2π] and the angle in [0,2π], the raw
                // value lies in [−π,3π].
                double temp_PI = Math.PI * 2;
                if (points[i].azimuth > temp_PI)
                {
                    points[i].azimuth -= temp_PI;
                }
                else if (points[i].azimuth < 0)
                {
                    points[i].azimuth += temp_PI;
                }

                // Increment into point i uses the previous azimuth and the previous leg length:
                // Δx=S·cosα, Δy=S·sinα.
                points[i].deltaCor = new Coordinate(Math.Cos(points[i - 1].azimuth), Math.Sin(points[i - 1].azimuth)) *
                                points[i - 1].distance;
                points[i].actualCor = points[i - 1].actualCor + points[i].deltaCor;
            }

            //计算方位角结束
            for (int i = 1; i < tp_length - 1; i++)
            {
                distanceSum += points[i].distance;
            }
            result[0] = distanceSum;
            return result;
        }

        /// <summary>
        /// 闭合导线，根据传入的点求总和，看闭合导线的角度是否在容许范围内
        /// </summary>
        private double[] calculateWhenClose()
        {
            // All n points are stations of the loop; point 0's azimuth and coordinates must be set
            // by the caller, because nothing here computes them.
            int tp_length = points.Length;
            // Layout: [0] angular misclosure fb in radians, [1] ΣS, [2] ΣΔx, [3] ΣΔy, [4] linear
            // misclosure f, [5] ΣS/f.
            double[] result = new double[6];
            double traverseAngleSum = 0;

            for (int i = 0; i < tp_length; i++)
            {
                if (isInteriorAngle)
                {
                    traverseAngleSum += points[i].traverseAngle;
                }
                else
                {
                    // Exterior angles are turned into interior ones as 2π−β before summing.
                    traverseAngleSum += 2*Math.PI - points[i].traverseAngle;
                }
            }
            // The theoretical interior sum is (n−2)π. Example: a square observed as 90°, 90°, 90°
            // and 90.01° sums to 360.01°, leaving fb=0.01°.
            traverseAngleSum -= (tp_length - 2)*Math.PI;
            result[0] = traverseAngleSum;

            //计算出改正后的夹角
            double fb = traverseAngleSum/tp_length;
            for (int i = 0; i < tp_length; i++)
            {
                if (isInteriorAngle)
                {
                    points[i].modifiedTraverseAngle = points[i].traverseAngle - fb;
                }
                else
                {
                    points[i].modifiedTraverseAngle = points[i].traverseAngle + fb;
                }
            }

            //计算方位角
            for (int i = 1; i < tp_length; i++)
            {
                if (isLeft)
                {
                    points[i].azimuth = points[i - 1].azimuth + points[i].modifiedTraverseAngle - Math.PI;
                }
                else
                {
                    points[i].azimuth = points[i - 1].azimuth - points[i].modifiedTraverseAngle + Math.PI;
                }

                double temp_PI = Math.PI*2;
                if (points[i].azimuth > temp_PI)
                {
                    points[i].azimuth -= temp_PI;
                }
                else if (points[i].azimuth < 0)
                {
                    points[i].azimuth += temp_PI;
                }

                points[i].deltaCor = new Coordinate(Math.Cos(points[i - 1].azimuth), Math.Sin(points[i - 1].azimuth)) *
                                points[i - 1].distance;
            }
            // With point 0's increment being the closing leg from the last point, the n increments
            // cover every leg once, so they should sum to zero.
            points[0].deltaCor = new Coordinate(Math.Cos(points[tp_length - 1].azimuth), Math.Sin(points[tp_length - 1].azimuth)) *
                                    points[tp_length - 1].distance;// 第一个点的坐标是通过最后一个点求得的

            //求出Δx,Δy,∑S
            double sumDeltaX = 0;
            double sumDeltaY = 0;
            double sumDistance = 0;
            for (int i = 0; i < tp_length; i++)
            {
                sumDeltaX += points[i].deltaCor.x;
                sumDeltaY += points[i].deltaCor.y;
                sumDistance += points[i].distance;
            }
            result[1] = sumDistance;
            // For a closed loop the increment sums are themselves the coordinate misclosures fx
            // and fy.
            result[2] = sumDeltaX;
            result[3] = sumDeltaY;
            result[4] = MathTools.SqrtSumOfSquares(sumDeltaX, sumDeltaY); //求出f
            // ΣS/f is the relative precision denominator T; a zero f makes it infinite.
            result[5] = sumDistance/result[4]; //fT

            //开始计算x,y
            //1. 求改正数
            Coordinate correctVector = new Coordinate(sumDeltaX, sumDeltaY)/sumDistance;

            //2. x2 = x1 + deltax2 - correctVector * s1     y2 = y1 + deltay2 - correctVector * s1
            for (int i = 1; i < tp_length; i++)
            {
                // Coordinates chain forward from points[0].actualCor, which is not recomputed.
                points[i].modifiedDeltaCor = points[i].deltaCor - correctVector*points[i - 1].distance;
                points[i].actualCor = points[i - 1].actualCor + points[i].modifiedDeltaCor;
            }
            points[0].modifiedDeltaCor = points[0].deltaCor - correctVector*points[tp_length - 1].distance;
            return result;
        }

        /// <summary>
        /// 附合导线
        /// </summary>
        private double[] calculateWhenDoubleConnexio()
        {
            //已知点编号为a, 1, ..., n, b
            int tp_length = points.Length;
            // Layout: [0] fb in radians, [1] ΣS of the legs of points 1..n−3, [2] fx, [3] fy, [4]
            // f, [5] ΣS/f.
            double[] result = new double[6];
            // The starting azimuth comes from known points 0→1. Points 0, 1, n−2 and n−1 must all
            // carry coordinates.
            double[] abAzimuthAndDistance = CoorConversion.BackwardCalculate(points[0].actualCor, points[1].actualCor);
            points[0].azimuth = abAzimuthAndDistance[0];
            points[0].modifiedAzimuth = abAzimuthAndDistance[0];
            points[0].distance = abAzimuthAndDistance[1];
            //依次计算1, ..., n的方位角(n-1个角度，共n个点，因为最后一个点只需要前半段至n-1边的距离即可，所以终点n点也作为导线中的一个点。当确定终点n点时，整条导线已确定。这就是附合导线的特征)
            for (int i = 1; i < tp_length - 1; i++)
            {
                if (isLeft)
                {
                    points[i].azimuth = points[i - 1].azimuth + points[i].traverseAngle - Math.PI;
                }
                else
                {
                    points[i].azimuth = points[i - 1].azimuth - points[i].traverseAngle + Math.PI;
                }
                double temp_PI = Math.PI*2;
                if (points[i].azimuth > temp_PI)
                {
                    points[i].azimuth -= temp_PI;
                }
                else if (points[i].azimuth < 0)
                {
                    points[i].azimuth += temp_PI;
                }
            }

            //对已知点n的方位角进行反算
            double dn_azimuth = CoorConversion.BackwardCalculate(points[tp_length - 2].actualCor, points[tp_length - 1].actualCor)[0];
            // fb is the computed azimuth minus the known one.
            result[0] = points[tp_length - 2].azimuth - dn_azimuth;
            // The two azimuths may lie either side of north: the misclosure is taken into (−π, π].
            if (result[0] > Math.PI) result[0] -= 2 * Math.PI;
            else if (result[0] <= -Math.PI) result[0] += 2 * Math.PI;

            //开始附合导线角度闭合差fb的调整
            dn_azimuth = result[0]/(tp_length - 2);
            for (int i = 1; i < tp_length - 1; i++)
            {
                // Left angles add to the azimuth, so they are reduced by the share; right angles
                // subtract from it, so they are increased.
                if (isLeft) //isLeft表示角是左角
                {
                    points[i].modifiedTraverseAngle = points[i].traverseAngle - dn_azimuth;
                }
                else
                {
                    points[i].modifiedTraverseAngle = points[i].traverseAngle + dn_azimuth;
                }
            }

            // dn_azimuth is reused again, now as the running sum of leg lengths.
            dn_azimuth = 0;
            double sumDeltaX = 0;
            double sumDeltaY = 0;
            for (int i = 1; i < tp_length - 1; i++)
            {
                if (isLeft)
                {
                    points[i].modifiedAzimuth = points[i - 1].modifiedAzimuth + points[i].modifiedTraverseAngle -
                                                    Math.PI;
                }
                else
                {
                    points[i].modifiedAzimuth = points[i - 1].modifiedAzimuth - points[i].modifiedTraverseAngle +
                                                Math.PI;
                }

                double temp_PI = Math.PI*2;
                if (points[i].modifiedAzimuth > temp_PI)
                {
                    points[i].modifiedAzimuth -= temp_PI;
                }
                else if (points[i].modifiedAzimuth < 0)
                {
                    points[i].modifiedAzimuth += temp_PI;
                }


                // Point 1 has known coordinates, so increments start with the leg from 1 to 2 and
                // are built from the adjusted azimuths.
                if (i != 1)
                {
                    points[i].deltaCor = new Coordinate(Math.Cos(points[i - 1].modifiedAzimuth),
                                            Math.Sin(points[i - 1].modifiedAzimuth)) * points[i - 1].distance;
                    sumDeltaX += points[i].deltaCor.x;
                    sumDeltaY += points[i].deltaCor.y;
                }

                // The leg of point n−2 leads to the known end point n−1, outside the adjusted run,
                // so it is not summed.
                if (i != tp_length - 2)
                {
                    dn_azimuth += points[i].distance;
                }
            }
            result[1] = dn_azimuth;
            // fx and fy are the computed increments minus the known coordinate difference from
            // point 1 to point n−2.
            sumDeltaX -= points[tp_length - 2].actualCor.x - points[1].actualCor.x;
            sumDeltaY -= points[tp_length - 2].actualCor.y - points[1].actualCor.y;
            result[2] = sumDeltaX;
            result[3] = sumDeltaY;
            result[4] = MathTools.SqrtSumOfSquares(sumDeltaX, sumDeltaY); //求出f
            result[5] = result[1]/result[4]; //fT

            // Correction per unit length, as in the closed case.
            Coordinate correctVector = new Coordinate(sumDeltaX, sumDeltaY)/result[1];
            // Points 2..n−2 get new coordinates, so point n−2's given coordinates are replaced by
            // the adjusted chain; because the corrections remove fx and fy exactly, the chain
            // lands on them to within rounding.
            for (int i = 2; i < tp_length - 1; i++)
            {
                points[i].modifiedDeltaCor = points[i].deltaCor - correctVector*points[i - 1].distance;
                points[i].actualCor = points[i - 1].actualCor + points[i].modifiedDeltaCor;
            }

            return result;
        }

        /// <summary>
        /// 支导线，head和tail都需要输入，tp_arr从2..n（不包括1和端点）
        /// </summary>
        private double[] calculateWhenSingleConnexio()
        {
            // Layout: [0] ΣS, [1] fx, [2] fy, [3] f, [4] ΣS/f. The starting azimuth comes from
            // points 0 and 1, and the last point's coordinates must be known for the check.
            int tp_length = points.Length;
            double[] result = new double[5];
            double[] abAzimuthAndDistance = CoorConversion.BackwardCalculate(points[0].actualCor, points[1].actualCor);
            points[0].azimuth = abAzimuthAndDistance[0];
            points[0].distance = abAzimuthAndDistance[1];
            double distanceSum = 0;

            double sumDeltaX = 0;
            double sumDeltaY = 0;
            // Angles are not adjusted here; azimuths are propagated from the raw observed angles
            // for indices 1..n−2.
            for (int i = 1; i < tp_length - 1; i++)
            {
                if (isLeft) //isLeft表示角是左角
                {
                    points[i].azimuth = points[i - 1].azimuth + points[i].traverseAngle - Math.PI;
                }
                else
                {
                    points[i].azimuth = points[i - 1].azimuth - points[i].traverseAngle + Math.PI;
                }
                double temp_PI = Math.PI*2;
                if (points[i].azimuth > temp_PI)
                {
                    points[i].azimuth -= temp_PI;
                }
                else if (points[i].azimuth < 0)
                {
                    points[i].azimuth += temp_PI;
                }

                if (i != 1)
                {
                    points[i].deltaCor = new Coordinate(Math.Cos(points[i - 1].azimuth), Math.Sin(points[i - 1].azimuth)) *
                                    points[i - 1].distance;
                    sumDeltaX += points[i].deltaCor.x;
                    sumDeltaY += points[i].deltaCor.y;
                }
                // Sums the legs of points 1..n−2, which lie between known point 1 and the known
                // last point.
                distanceSum += points[i].distance;
            }
            // The final increment, into the known end point, is added after the loop because the
            // loop stops at n−2.
            points[tp_length - 1].deltaCor = new Coordinate(Math.Cos(points[tp_length - 2].azimuth),
                                                Math.Sin(points[tp_length - 2].azimuth)) * points[tp_length - 2].distance;
            sumDeltaX += points[tp_length - 1].deltaCor.x;
            sumDeltaY += points[tp_length - 1].deltaCor.y;

            result[0] = distanceSum;
            // The misclosure is computed minus the known difference from point 1 to the last
            // point.
            sumDeltaX -= points[tp_length - 1].actualCor.x - points[1].actualCor.x;
            sumDeltaY -= points[tp_length - 1].actualCor.y - points[1].actualCor.y;
            result[1] = sumDeltaX;
            result[2] = sumDeltaY;
            result[3] = MathTools.SqrtSumOfSquares(sumDeltaX, sumDeltaY); //求出f
            result[4] = result[0] / result[3]; //fT

            Coordinate correctVector = new Coordinate(sumDeltaX, sumDeltaY) / result[0];
            // Corrections run through the last point, so its given coordinates are replaced by the
            // adjusted chain, which should coincide with them.
            for (int i = 2; i < tp_length; i++)
            {
                points[i].modifiedDeltaCor = points[i].deltaCor - correctVector * points[i - 1].distance;
                points[i].actualCor = points[i - 1].actualCor + points[i].modifiedDeltaCor;
            }

            return result;
        }

        /// <summary>
        /// 附和单导线，位置在a, n点，矫正0..(n-1)的坐标值
        /// </summary>
        private double[] calculateWhenNoneConnexio()
        {
            // Only point 0 and the last point need coordinates, and points[0].azimuth is an
            // assumed starting direction. The free traverse is computed, then rotated and scaled
            // so that its end meets the known end point. Layout: [0] known azimuth, [1] computed
            // azimuth, [2] known length, [3] computed length, [4] scale ratio, [5] rotation, [6]
            // ΣS over the length difference.
            int tp_length = points.Length;
            double[] result = new double[7];
            double distanceSum = 0;
            // tailCoor accumulates increments from point 0 to find where the unadjusted traverse
            // ends.
            Coordinate tailCoor = points[0].actualCor;

            //从起点到终点依次计算方位角和X，Y增量
            for (int i = 1; i < tp_length - 1; i++)
            {
                if (isLeft)
                {
                    points[i].azimuth = points[i - 1].azimuth + points[i].traverseAngle - Math.PI;
                }
                else
                {
                    points[i].azimuth = points[i - 1].azimuth - points[i].traverseAngle + Math.PI;
                }
                double temp_PI = Math.PI*2;
                if (points[i].azimuth > temp_PI)
                {
                    points[i].azimuth -= temp_PI;
                }
                else if (points[i].azimuth < 0)
                {
                    points[i].azimuth += temp_PI;
                }

                points[i].deltaCor = new Coordinate(Math.Cos(points[i - 1].azimuth), Math.Sin(points[i - 1].azimuth)) *
                                points[i - 1].distance;
                tailCoor += points[i].deltaCor;
                // distanceSum collects the legs of points 0..n−3 here; the leg of point n−2 is
                // added after the loop.
                distanceSum += points[i - 1].distance;
            }
            points[tp_length - 1].deltaCor = new Coordinate(Math.Cos(points[tp_length - 2].azimuth),
                                                Math.Sin(points[tp_length - 2].azimuth))*points[tp_length - 2].distance;
            tailCoor += points[tp_length - 1].deltaCor;

            distanceSum += points[tp_length - 2].distance;

            //计算起点到终点的方位角和长度
            double[] abAzimuthAndDistance = CoorConversion.BackwardCalculate(points[0].actualCor, points[tp_length - 1].actualCor);

            //计算根据改正后的方位角和改正后的距离求出的终点到起点的方位角和长度
            double[] abAzimuthAndDistance2 = CoorConversion.BackwardCalculate(points[0].actualCor, tailCoor);

            //result内添值
            result[0] = abAzimuthAndDistance[0];
            result[1] = abAzimuthAndDistance2[0];
            result[2] = abAzimuthAndDistance[1];
            result[3] = abAzimuthAndDistance2[1];

            // Example: a known azimuth of 45° against a computed 44°59′50″ gives a rotation of
            // +10″; a known length of 500.00 against a computed 499.90 gives a ratio of about
            // 1.0002.
            double deltaAzimuth = abAzimuthAndDistance[0] - abAzimuthAndDistance2[0];
            double ratio_St_Sf = abAzimuthAndDistance[1]/abAzimuthAndDistance2[1];

            result[5] = deltaAzimuth;
            result[4] = ratio_St_Sf;

            for (int i = 0; i < tp_length - 1; i++)
            {
                // Every leg turns by the same angle and stretches by the same factor, a similarity
                // transform about point 0, so the chain ends on the known end point.
                points[i].modifiedAzimuth = points[i].azimuth + deltaAzimuth;
                points[i].modifiedDistance = ratio_St_Sf*points[i].distance;
            }

            for (int i = 1; i < tp_length; i++)
            {
                points[i].modifiedDeltaCor =
                    new Coordinate(Math.Cos(points[i - 1].modifiedAzimuth), Math.Sin(points[i - 1].modifiedAzimuth))*
                    points[i - 1].modifiedDistance;
                points[i].actualCor = points[i - 1].actualCor + points[i].modifiedDeltaCor;
            }

            // This precision measure uses the difference between the known and computed end-to-end
            // lengths rather than a coordinate misclosure; equal lengths make it infinite.
            result[6] = distanceSum / Math.Abs(result[2] - result[3]); //T fT

            return result;
        }

        /// <summary>
        /// 通过两点间的方位角和角度求出下一个点的方位角
        /// 闭合环形，isLeft左角判断
        /// </summary>
        /// <returns></returns>
        public static double getAzimuth(double azimuth1, double traverseAngle, bool isLeft)
        {
            // Takes degrees and returns radians without wrapping. Example: an azimuth of 30° and a
            // right angle of 200° give 30+180−200=10°, returned in radians.
            azimuth1 = MathTools.Deg2Rad(azimuth1);
            traverseAngle = MathTools.Deg2Rad(traverseAngle);
            if (isLeft)
            {
                return azimuth1 + traverseAngle - Math.PI;
            }
            return azimuth1 + Math.PI - traverseAngle;
        }

        /// <summary>
        /// Only Close and DoubleConnexio store an angular misclosure at index 0; every other type
        /// reports true.
        /// </summary>
        public bool isFbInRange(double[] results)
        {
            switch (this.type)
            {
                case TraverseRouteType.Close:
                    return isFbInRangeHelper(results[0]);
                case TraverseRouteType.DoubleConnexio:
                    return isFbInRangeHelper(results[0]);
            }

            return true;
        }

        private bool isFbInRangeHelper(double result)
        {

            // fb_allow is in seconds; the check uses a strict less-than.
            if (Math.Abs(result) < MathTools.Deg2Rad(fb_allow / 3600))
            {
                return true;
            }
            return false;
        }

        public bool isTInRange(double[] results)
        {
            // Indices follow each routine's result layout: [5] for Close and DoubleConnexio, [4]
            // for SingleConnexio, [6] for NoneConnexio. Branch has no check.
            switch (type)
            {
                case TraverseRouteType.Close:
                    return isTInRangeHelper(results[5]);
                case TraverseRouteType.DoubleConnexio:
                    return isTInRangeHelper(results[5]);
                case TraverseRouteType.SingleConnexio:
                    return isTInRangeHelper(results[4]);
                case TraverseRouteType.NoneConnexio:
                    return isTInRangeHelper(results[6]);
            }

            return true;
        }

        private bool isTInRangeHelper(double result)
        {
            // Compares 1/T with T_allow: T=5000 gives 0.0002 and passes, while T=3000 gives about
            // 0.00033 and fails. An infinite T gives zero and passes.
            if (Math.Abs(1 / result) < T_allow)
            {
                return true;
            }
            return false;
        }
    }
}
