// The player's table, continued: the coordinate, intersection and area calculators (1xx, 4xx, 5xx).
using UnityEngine;

namespace StandIn
{
    public static partial class Scenes
    {
        static void Coordinates()
        {
            table["111"] = () => Calculator<GameManager111>("Canvas/MainContainer/Input3");
            table["121"] = () => Calculator<GameManager121>();
            table["131"] = () => Calculator<GameManager131>("Canvas/MainContainer/Input3");
            table["141"] = () => Calculator<GameManager141>("Canvas/MainContainer/Input3");
            table["411"] = () => Calculator<GameManager411>();
            table["421"] = () => Calculator<GameManager421>();
            table["431"] = () => Calculator<GameManager431>();
            table["441"] = () => Calculator<GameManager441>();
            table["511"] = () => Calculator<GameManager511>();
            table["521"] = () => Calculator<GameManager521>();
            table["531"] = () => Calculator<GameManager531>();
            table["541"] = () => Calculator<GameManager541>();
            table["551"] = () => Calculator<GameManager551>();
        }
    }
}
