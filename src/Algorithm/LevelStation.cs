/*
 * Holds one levelling station's back and fore readings; the constructor turns each reading pair
 * into a height difference in metres and averages them, and the range check compares the first two
 * back readings with LevelCalculation.RD_allow.
 */
using System;
namespace Algorithm
{
    /// <summary>
    /// 水准测量中的测站类
    /// </summary>
    public class LevelStation
    {
        /// <summary>
        /// 后视读数
        /// </summary>
        public double[] backSights;
        /// <summary>
        /// 前视读数
        /// </summary>
        public double[] foreSights;
        public double distance;//测站间距
        public double[] deltaH;//高差，mm转米并处理
        public double averageDeltaH;//平均高差
        public double modifiedDeltaH;//修正后高差
        /// <param name="backSights">后视读数</param>
        /// <param name="foreSights">前视读数</param>
        public LevelStation(double[] backSights, double[] foreSights) {
            this.backSights = backSights;
            this.foreSights = foreSights;
            int len = backSights.Length;
            deltaH = new double[len];
            double sum = 0;
            for (int i = 0; i < len; i++) {
                // Divided by 1000: back 1523 and fore 1201 give 0.322 m.
                deltaH[i] = ((backSights[i] - foreSights[i]) / 1000);//单位米
                sum += deltaH[i];
            }
            // An empty array makes this 0/0, which is NaN.
            averageDeltaH = sum / len;
        }
        /// <summary>
        /// 判断读数是否在限差范围内
        /// </summary>
        /// <returns></returns>
        public bool isReadingDifferenceInRange() {
            // Needs at least two back readings, or indexing throws.
            if (Math.Abs(backSights[0] - backSights[1]) <= LevelCalculation.RD_allow) {
                return true;
            }
            return false;
        }
    }
}
