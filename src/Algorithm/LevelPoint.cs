namespace Algorithm
{
    /// <summary>
    /// 水准高程类
    /// </summary>
    public class LevelPoint
    {
        /// <summary>
        /// 后视ABC
        /// </summary>
        public double[] backSights;
        /// <summary>
        /// 前视ABC
        /// </summary>
        public double[] foreSights;
        public double distance;//测站间距
        /// <summary>
        /// 高程值
        /// </summary>
        public double height;
        public string id;

        /// <param name="backSights"></param>
        /// <param name="foreSights"></param>
        /// <param name="height"></param>
        /// <param name="id"></param>
        public LevelPoint(double[] backSights, double[] foreSights, double height, string id) {
            // The arrays are stored by reference, so later changes by the caller show up here.
            this.backSights = backSights;
            this.foreSights = foreSights;
            this.height = height;
            this.id = id;
        }
        /// <summary>
        /// 有后视的已知高程点
        /// </summary>
        /// <param name="backSights"></param>
        /// <param name="height"></param>
        /// <param name="id"></param>
        public LevelPoint(double[] backSights, double height, string id) {
            // Any field a constructor does not set keeps its default: null for arrays, 0 for
            // height and distance. No constructor sets distance.
            this.backSights = backSights;
            this.height = height;
            this.id = id;
        }
        /// <summary>
        /// 有前视的已知高程点
        /// </summary>
        /// <param name="height"></param>
        /// <param name="foreSights"></param>
        /// <param name="id"></param>
        public LevelPoint(double height, double[] foreSights, string id) {
            this.foreSights = foreSights;
            this.height = height;
            this.id = id;
        }
        /// <summary>
        /// 线路中转点
        /// </summary>
        /// <param name="backSights"></param>
        /// <param name="foreSights"></param>
        /// <param name="id"></param>
        public LevelPoint(double[] backSights, double[] foreSights, string id) {
            this.backSights = backSights;
            this.foreSights = foreSights;
            this.id = id;
        }
        /// <summary>
        /// 线路结束点
        /// </summary>
        /// <param name="foreSights"></param>
        /// <param name="id"></param>
        public LevelPoint(double[] foreSights, string id) {
            this.foreSights = foreSights;
            this.id = id;
        }
        /// <summary>
        /// 新点
        /// </summary>
        /// <param name="sightsCount"></param>
        /// <param name="id"></param>
        public LevelPoint(int sightsCount, string id) {
            // Both arrays are filled with zeros and have the same length, ready to take readings.
            this.backSights = new double[sightsCount];
            this.foreSights = new double[sightsCount];
            this.id = id;
        }
    }
}
