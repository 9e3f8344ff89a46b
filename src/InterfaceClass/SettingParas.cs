/*
 * Holds static settings shared across the interface; several properties forward to fields of the
 * calculation classes so both sides read one value.
 */
using UnityEngine;
using InterfaceClass;
using Algorithm;

namespace InterfaceClass
{
    //设置参数
    public static class SettingParas
    {
        //设置输入框中数据的精确位数
        public static int Decimal { get { return MathTools.Decimal; } set { MathTools.Decimal = value; } }

        //item在打开时相继出现时间的间隔
        public static float delayInterval = 0f;

        //将需要提醒的字符串颜色设为红色，用于返回的提示
        public static string alertStr(string value)
        {
            // Wraps the value in a rich-text colour tag, so alertStr("x") gives
            // "<color=#ff0000ff>x</color>".
            return "<color=#ff0000ff>" + value + "</color>";
        }

        //限差
        public static double fb_allow { get { return TraverseCalculation.fb_allow; } set { TraverseCalculation.fb_allow = value; } }
        public static double T_allow { get { return TraverseCalculation.T_allow; } set { TraverseCalculation.T_allow = value; } }
        public static double fh_allow { get { return LevelCalculation.fh_allow; } set { LevelCalculation.fh_allow = value; } }

        /// <summary>
        /// MainManager sets this to 0 while it builds the first items and then restores it to 0.5.
        /// </summary>
        public static float duration = 0.5f;

        public static Sprite sp1, sp2;

        public static bool isShowUnit;

        public static float fadeTime = 20f;

        public static bool isTraverseLeft;

        public static bool isInputDistance = false;

        public static bool isSexagesimalForAngle = true;

        /// <summary>
        /// HeightVItems reads this to decide how many fore-sight and back-sight fields a group has.
        /// </summary>
        public static int sightsCount = 2;
    }
}
