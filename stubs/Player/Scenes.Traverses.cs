// The player's table, continued: the traverse calculators (2xx). Their point strip keeps a
// leading child before the dots, as the scripts count one child before them.
using UnityEngine;

namespace StandIn
{
    public static partial class Scenes
    {
        static void Traverses()
        {
            table["211"] = () => Traverse<GameManager211>();
            table["221"] = () => Traverse<GameManager221>("Canvas/AlertWindow2");
            table["2311"] = () => Traverse<GameManager2311>();
            table["2321"] = () => Traverse<GameManager2321>();
            table["2331"] = () => Traverse<GameManager2331>("Canvas/AlertWindow2");
        }

        static T Traverse<T>(params string[] hidden) where T : MonoBehaviour
        {
            At("Canvas/MainContainer/BottomContainer/ScrollRect/Content/Spacer");
            return ListScreen<T>("DotInputItem", hidden);
        }
    }
}
