/*
 * Integer codes 1, 2 and 4 that tag the role of each levelling point.
 */
namespace InterfaceClass
{
    /// <summary>
    /// 水准点类型，作为HeightHItem的typeIndex传入
    /// </summary>
    public static class LevelPointType
    {
        public const int BMPoint = 1;
        public const int TurningPoint = 2;
        public const int EndPoint = 4;
    }
}
