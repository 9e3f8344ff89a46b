// The player's table, continued: the levelling calculators (3xx). Their point strip has no
// leading child.
namespace StandIn
{
    public static partial class Scenes
    {
        static void Levelling()
        {
            table["3111"] = () => ListScreen<GameManager3111>("DotInput");
            table["3121"] = () => ListScreen<GameManager3121>("DotInput");
            table["321"] = () => ListScreen<GameManager321>("DotInput");
            table["331"] = () => ListScreen<GameManager331>("DotInput");
        }
    }
}
