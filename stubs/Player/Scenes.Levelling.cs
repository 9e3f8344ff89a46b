// The player's table, continued: the levelling calculators (3xx). Their point strip has no
// leading child; a dot's delete button starts hidden and shows only while that dot is selected.
using UnityEngine;

namespace StandIn
{
    public static partial class Scenes
    {
        static void Levelling()
        {
            table["3111"] = () => Levelling<GameManager3111>();
            table["3121"] = () => Levelling<GameManager3121>();
            table["321"] = () => Levelling<GameManager321>();
            table["331"] = () => Levelling<GameManager331>();
        }

        static T Levelling<T>() where T : MonoBehaviour
        {
            ((GameObject)Resources.Load("Prefabs/DotToggleItem")).transform.Find("DeleteBtn").gameObject.SetActive(false);
            return ListScreen<T>("DotInput");
        }
    }
}
