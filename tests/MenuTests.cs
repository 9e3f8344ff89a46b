/*
 * Checks that the main scene opens listing the five groups in screen order and logs no engine
 * errors.
 */
using StandIn;
using Xunit;

public class MenuTests : SceneTest
{
    const string Labels = "Canvas/MainContainer/ScrollRect/Content/Item(Clone)/Label1";

    [Fact]
    public void MainSceneListsTheFiveGroupsOfTheConfig()
    {
        Player player = Load("MainScene");

        Assert.Equal(new[] { "坐标计算", "导线计算", "水准测量", "交会定点", "面积计算" }, Texts(player, Labels));
        Assert.Empty(Engine.Errors);
    }
}
