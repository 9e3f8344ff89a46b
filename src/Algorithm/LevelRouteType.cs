/*
 * Names the four route shapes a levelling computation can take.
 */
namespace Algorithm
{
    /// <summary>
    /// 水准路线类型：闭合、往返支线、附合、无往返支线
    /// </summary>
    public enum LevelRouteType
    {
        Close,
        ReturnBranch,
        Connexio,
        GeneralBranch
    }
}
