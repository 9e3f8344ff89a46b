/*
 * Adjusts a levelling line. Each consecutive pair of LevelPoints becomes a LevelStation, and the
 * stations' mean height differences are summed into hsum. calculate derives the misclosure fh from
 * the route type, spreads it over the stations either by distance or by station count, and then
 * rebuilds heights point by point from the first point. setDistance must run before calculate for
 * distance-weighted correction, since it fills the station distances and distance_sum. isfhInRange
 * scales fh by 1000 in place and compares it with fh_allow, so it reads whatever calculate left in
 * fh.
 */
using System;

namespace Algorithm
{
    /// <summary>
    /// 水平路线计算
    /// </summary>
    public class LevelCalculation
    {
        /// <summary>
        /// Limit for |fh| after the ×1000 scaling done in isfhInRange.
        /// </summary>
        public static double fh_allow= 50;
        public static double RD_allow = 5;

        public bool isDistance;
        public LevelRouteType type;
        public LevelPoint[] points;
        public LevelStation[] stations;
        public double hsum = 0;
        public double distance_sum = 0;
        public double fh;

        /// <summary>
        /// 创建水平路线对象
        /// </summary>
        /// <param name="type">路线类型</param>
        /// <param name="points">高程点</param>
        public LevelCalculation(LevelRouteType type, LevelPoint[] points)
        {
            this.type = type;
            this.points = points;
            int length = points.Length;
            // n points give n−1 stations; station i combines point i's back sights with point
            // i+1's fore sights. A single point gives no stations, and an empty array makes the
            // size negative, so the allocation throws.
            stations = new LevelStation[length - 1];

            for (int i = 0; i < length - 1; i++)
            {
                stations[i] = new LevelStation(points[i].backSights, points[i + 1].foreSights);
                hsum += stations[i].averageDeltaH;
            }

        }

        /// <summary>
        /// 设置距离对象
        /// </summary>
        public void setDistance()
        {
            isDistance = true;
            int length = points.Length;

            for (int i = 0; i < length - 1; i++)
            {
                // The distance of station i is stored on its forward point i+1, so
                // points[0].distance is never read.
                stations[i].distance = points[i + 1].distance;
                distance_sum += stations[i].distance;
            }
        }

        /// <summary>
        /// 水平路线计算
        /// </summary>
        public void calculate()
        {
            fh = 0;
            // For Close and ReturnBranch the height differences should sum to zero, so the whole
            // sum is the misclosure. Connexio subtracts the known height difference between the
            // end points. Any other type leaves fh at 0.
            switch (type)
            {
                case LevelRouteType.Close:
                case LevelRouteType.ReturnBranch:
                    fh = hsum;
                    break;
                case LevelRouteType.Connexio:
                    int length = points.Length;
                    fh = hsum - (points[length - 1].height - points[0].height);

                    break;
            }

            //改正数改正站
            if (isDistance) //如果是距离
            {
                int length = stations.Length;
                // Example: fh=0.012 over distance_sum=1.2 gives RD=0.01 per distance unit, so a
                // station 0.3 long is corrected by −0.003.
                double RD = fh / distance_sum; //每公里改正数
                for (int i = 0; i < length; i++)
                {
                    stations[i].modifiedDeltaH = stations[i].averageDeltaH - RD *
                                                 stations[i].distance;
                }
            }
            else //如果是测站数
            {
                int length = stations.Length;
                // Equal share per station: fh=0.012 over 4 stations corrects each station by
                // −0.003, so the corrected differences sum to the expected total.
                double RN = fh / length; //每站改正数
                for (int i = 0; i < length; i++)
                {
                    stations[i].modifiedDeltaH = stations[i].averageDeltaH - RN;
                }
            }

            //高差改正数之和 = fh

            //求改正后的高程
            int all_length = points.Length;
            switch (type)
            {
                case LevelRouteType.Close:
                case LevelRouteType.Connexio:
                case LevelRouteType.ReturnBranch:
                    // For these route types the last point keeps its given height and only the
                    // intermediate points are rewritten; GeneralBranch recomputes every point
                    // after the first.
                    for (int i = 1; i < all_length - 1; i++)
                    {
                        points[i].height = points[i - 1].height + stations[i - 1].modifiedDeltaH;
                    }
                    break;
                case LevelRouteType.GeneralBranch:
                    for (int i = 1; i < all_length; i++)
                    {
                        points[i].height = points[i - 1].height + stations[i - 1].modifiedDeltaH;
                    }
                    break;
            }
        }

        /// <summary>
        /// 判断f_h是否在容许范围内
        /// </summary>
        /// <returns></returns>
        public bool isfhInRange()
        {
            fh = fh * 1000; //这里要跟上面的单位换算相匹配（调用这个方法前，f_h是以米为单位的）
            if (Math.Abs(fh) <= fh_allow)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

    }
}
