/*
 * Names the three display modes that the scene switches between.
 */
namespace InterfaceClass
{
    /// <summary>
    /// 场景当前的显示模式：输入数据、小计结果、全屏结果
    /// </summary>
    public enum SceneMode
    {
        InputData,
        SmallResultOutput,
        BigResultOutput
    }
}
