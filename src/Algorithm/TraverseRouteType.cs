/*
 * Names the five traverse shapes, which differ by closure and orientation.
 */
namespace Algorithm
{
    /// <summary>
    /// 导线类型：支导线、闭合导线、两端定向附合、一端定向附合、无定向附合
    /// </summary>
    public enum TraverseRouteType
    {
        Branch,
        Close,
        DoubleConnexio,
        SingleConnexio,
        NoneConnexio
    }
}
