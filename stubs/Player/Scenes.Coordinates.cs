// The player's table, continued: the coordinate, intersection and area calculators (1xx, 4xx, 5xx).
// Degree-minute-second entry and hidden units being the defaults, each scene starts with its
// decimal angle fields hidden (the Inputs groups show in their place) and with the unit label
// (Label3) of each length field hidden.
using System.Collections.Generic;

namespace StandIn
{
    public static partial class Scenes
    {
        static void Coordinates()
        {
            const string main = "Canvas/MainContainer/", content = "Canvas/MainContainer/ScrollRect/Content/";
            table["111"] = () => Calculator<GameManager111>(Hidden(main, new[] { 1, 2, 4 }, 3));
            table["121"] = () => Calculator<GameManager121>(Hidden(main, new[] { 1, 2, 3, 4 }));
            table["131"] = () => Calculator<GameManager131>(Hidden(main, new[] { 1, 2, 4, 5 }, 3));
            table["141"] = () => Calculator<GameManager141>(Hidden(main, new[] { 1, 2, 4, 5 }, 3));
            table["411"] = () => Calculator<GameManager411>(Hidden(content, new[] { 1, 2, 4, 5 }, 3, 6));
            table["421"] = () => Calculator<GameManager421>(Hidden(content, new[] { 1, 2, 3, 4, 5, 6 }));
            table["431"] = () => Calculator<GameManager431>(Hidden(content, new[] { 1, 2, 3, 4, 5, 6 }, 7));
            table["441"] = () => Calculator<GameManager441>(Hidden(content, new[] { 1, 2, 3, 4, 5, 6 }, 7, 8, 9));
            table["511"] = () => Calculator<GameManager511>(Hidden(main, new[] { 1, 2, 3 }));
            table["521"] = () => Calculator<GameManager521>(Hidden(main, new[] { 1, 2 }));
            table["531"] = () => Calculator<GameManager531>(Hidden(main, new[] { 1, 2 }));
            table["541"] = () => Calculator<GameManager541>(Hidden(main, new[] { 1, 2 }));
            table["551"] = () => Calculator<GameManager551>(Hidden(main, new[] { 1, 2, 3, 4, 5, 6, 7, 8 }));
        }

        /// <summary>The unit labels of the length fields and the decimal angle fields, under the fields' parent.</summary>
        static string[] Hidden(string parent, int[] lengthFields, params int[] angleFields)
        {
            List<string> paths = new List<string>();
            foreach (int i in lengthFields) paths.Add(parent + "Input" + i + "/Label3");
            foreach (int i in angleFields) paths.Add(parent + "Input" + i);
            return paths.ToArray();
        }
    }
}
