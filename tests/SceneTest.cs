using InterfaceClass;
using StandIn;
using UnityEngine.UI;
using Xunit;

// The stand-in's scene is one global, as Unity's is, and SettingParas is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Base of the scene tests: each starts from the settings the app starts with.</summary>
public abstract class SceneTest
{
    protected SceneTest()
    {
        SettingParas.Decimal = 3;
        SettingParas.fb_allow = 50;
        SettingParas.T_allow = 0.00025;
        SettingParas.fh_allow = 50;
        SettingParas.isShowUnit = false;
        SettingParas.isTraverseLeft = false;
        SettingParas.isInputDistance = false;
        SettingParas.isSexagesimalForAngle = true;
        SettingParas.sightsCount = 2;
    }

    /// <summary>The point dots of the list screens, all on one path.</summary>
    protected const string Dots = "Canvas/MainContainer/BottomContainer/ScrollRect/Content/DotToggleItem(Clone)";

    /// <summary>Taps the k-th point dot of the strip.</summary>
    protected static void Dot(Player p, int k) { p.Tap(p.screen.FindAll(e => e.path == Dots)[k].number.ToString()); }

    /// <summary>Loads the scene as the player does.</summary>
    protected static Player Load(string scene) { return new Player(scene); }

    /// <summary>The texts of the listed objects at that path, in screen order.</summary>
    protected static string[] Texts(Player player, string path)
    {
        return player.screen.FindAll(e => e.path == path).ConvertAll(e => e.obj.GetComponent<Text>().text).ToArray();
    }
}
