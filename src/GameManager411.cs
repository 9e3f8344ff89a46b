/*
 * Drives a Unity screen that reads two known points and two angles, computes a coordinate with
 * IntersectLocation.ForwardIntersect, and shows the result with an animated text tween. Start
 * finds every widget by its hierarchy path, wires the listeners, and restores the unit,
 * angle-format and precision settings from the static SettingParas before the settings listeners
 * are attached. Update makes the picture label paired with the focused field blink, using one
 * shared frame counter, and the end-edit handlers switch that label back on. Each angle is entered
 * either in one decimal field or in three degree/minute/second fields, and switching the format
 * converts the current values from one layout to the other.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Algorithm;
using DG.Tweening;
using InterfaceClass;

public class GameManager411 : MonoBehaviour {

    //Logo容器上的按钮
    private Button returnBtn;
    private Button settingsBtn;
    //设置面板
    private Transform settingsContainer;
    //图片上的标签数组
    private Text[] labels;
    //两种输入面板（度分秒和十进制）
    private Transform transform_inputs1;
    /// <summary>
    /// transform_inputs1 holds the three fields for the first angle and transform_inputs2 those for
    /// the second; they are shown only in degree/minute/second mode, in place of inputs[2] and
    /// inputs[5].
    /// </summary>
    private Transform transform_inputs2;
    //输入框数组
    private InputField[] inputs;
    /// <summary>
    /// inputs1 and inputs2 hold the degree, minute and second fields of those two groups, in that
    /// order, and are read in that order as the three arguments of the conversions.
    /// </summary>
    private InputField[] inputs1;
    private InputField[] inputs2;
    //计算按钮和清除按钮
    private Button calculateBtn;
    private Button clearBtn;
    //显示结果的标签
    private Text resultLb;
    //常用缓存时间
    private float time;
    //设置面板上的开关和输入框
    private Toggle[] settingsToggles;
    private InputField settingsInput;
    //信息组件
    private AlertContainer alertContainer;

	// Use this for initialization
	void Start () 
    {
        // Records an analytics event for this screen; the rest of the setup does not use its
        // result.
        Umeng.Analytics.Event("测角交会");
        Transform container = GameObject.Find("Canvas/LogoContainer").transform;
        returnBtn = container.Find("ReturnBtn").GetComponent<Button>();
        settingsBtn = container.Find("SettingsBtn").GetComponent<Button>();
        //监听
        returnBtn.onClick.AddListener(returnBtnClicked);
        settingsBtn.onClick.AddListener(settingsBtnClicked);

        //信息组件
        Transform alertCt = GameObject.Find("Canvas").transform.Find("AlertContainer").transform;
        // Created before any listener is attached, because the calculate and settings handlers all
        // report through it.
        alertContainer = new AlertContainer(alertCt);

        container = GameObject.Find("Canvas/MainContainer").transform;
        // labels[0..3] are the four markers on the picture; the handlers pair labels[0] with the
        // first point's X/Y, labels[1] with the first angle, labels[2] with the second point and
        // labels[3] with the second angle.
        labels = new Text[4];
        for (int i = 1; i <= 4; i++)
        {
            labels[i-1] = container.Find("ShowImage/Label" + i).GetComponent<Text>();
        }

        Transform contentTf = GameObject.Find("Canvas/MainContainer/ScrollRect/Content/").transform;
        // Index meaning, as read in calculateBtnClicked: 0 and 1 are X and Y of the first point, 3
        // and 4 are X and Y of the second point, and 2 and 5 are the decimal angles a and b.
        inputs = new InputField[6];
        for (int i = 1; i <= 6; i++)
        {
            inputs[i-1] = contentTf.Find("Input" + i).GetComponent<InputField>();
        }
        transform_inputs1 = contentTf.Find("Inputs1");
        inputs1 = new InputField[3];
        for (int i = 1; i <= 3; i++)
        {
            inputs1[i - 1] = contentTf.Find("Inputs1/Input" + i).GetComponent<InputField>();
        }
        transform_inputs2 = contentTf.Find("Inputs2");
        inputs2 = new InputField[3];
        for (int i = 1; i <= 3; i++)
        {
            inputs2[i - 1] = contentTf.Find("Inputs2/Input" + i).GetComponent<InputField>();
        }

        calculateBtn = container.Find("CalculateBtn").GetComponent<Button>();
        resultLb = container.Find("BottomContainer/Label1").GetComponent<Text>();
        clearBtn = container.Find("BottomContainer/Button").GetComponent<Button>();

        //监听末尾改变
        inputs[0].onEndEdit.AddListener(input12Ended);
        inputs[1].onEndEdit.AddListener(input12Ended);
        inputs[2].onEndEdit.AddListener(input3Ended);
        // Every D/M/S field of the first angle shares the handler of the decimal first-angle
        // field, so finishing an edit in any of them re-shows labels[1]; the same applies below
        // for the second angle and labels[3].
        for (int i = 1; i <= 3; i++)
        {
            inputs1[i - 1].onEndEdit.AddListener(input3Ended);
        }
        inputs[3].onEndEdit.AddListener(input45Ended);
        inputs[4].onEndEdit.AddListener(input45Ended);
        inputs[5].onEndEdit.AddListener(input6Ended);
        for (int i = 1; i <= 3; i++)
        {
            inputs2[i-1].onEndEdit.AddListener(input6Ended);
        }

        calculateBtn.onClick.AddListener(calculateBtnClicked);
        clearBtn.onClick.AddListener(clearBtnClicked);

        //获取设置面板和其中的开关和输入框
        settingsContainer = GameObject.Find("Canvas").transform.Find("SettingsContainer");
        settingsToggles = new Toggle[2];
        for (int i = 1; i <= 2; i++)
        {
            settingsToggles[i-1] = settingsContainer.Find("Toggle" + i).GetComponent<Toggle>();
        }
        settingsInput = settingsContainer.Find("Input").GetComponentInChildren<InputField>();

        //将单位显示和角度制式改成已记录的值
        settingsToggles[0].isOn = SettingParas.isShowUnit;
        // The toggles are set before their listeners are added below, so restoring the saved
        // values does not run settingsToggles1Changed or settingsToggles2Changed, their alerts or
        // the angle conversion.
        settingsToggles[1].isOn = SettingParas.isSexagesimalForAngle;
        // Exactly one angle layout is visible: the two decimal fields in decimal mode, or the two
        // D/M/S groups otherwise.
        inputs[2].gameObject.SetActive(!SettingParas.isSexagesimalForAngle);
        inputs[5].gameObject.SetActive(!SettingParas.isSexagesimalForAngle);
        transform_inputs1.gameObject.SetActive(SettingParas.isSexagesimalForAngle);
        transform_inputs2.gameObject.SetActive(SettingParas.isSexagesimalForAngle);
        settingsInput.text = "" + SettingParas.Decimal;
        //设置面板中监听
        settingsToggles[0].onValueChanged.AddListener(settingsToggles1Changed);
        settingsToggles[1].onValueChanged.AddListener(settingsToggles2Changed);
        settingsInput.onEndEdit.AddListener(settingsInputEnded);
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Each call checks one field and blinks its paired label; the pairs here match the
        // end-edit wiring in Start.
        onInputSelected(0, 0);
        onInputSelected(1, 0);
        onInputSelected(2, 1);
        onInputSelected(3, 2);
        onInputSelected(4, 2);
        onInputSelected(5, 3);
        // The D/M/S fields are not in inputs, so their focus is checked here with the same blink
        // logic, aimed at labels[1] and labels[3].
        for (int i = 0; i < 3; i++)
        {
            if (inputs1[i].isFocused)
            {
                if (time > SettingParas.fadeTime)
                {
                    time = 0;
                    labels[1].gameObject.SetActive(!labels[1].gameObject.activeInHierarchy);
                }
                else
                {
                    time++;
                }
            }
        }
        for (int i = 0; i < 3; i++)
        {
            if (inputs2[i].isFocused)
            {
                if (time > SettingParas.fadeTime)
                {
                    time = 0;
                    labels[3].gameObject.SetActive(!labels[3].gameObject.activeInHierarchy);
                }
                else
                {
                    time++;
                }
            }
        }

        // In Unity, Escape is also raised by the Android back button, and it leaves the screen the
        // same way the return button does.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            returnBtnClicked();
        }
	}

    //监听输入框，让输入框旁边的标签渐隐渐显
    private void onInputSelected(int inputIndex, int labelIndex)
    {
        // time counts calls, not seconds, and all fields share it: while a field is focused it
        // rises by one per frame, and once it exceeds fadeTime the label flips and the count
        // restarts. If fadeTime were 10, the label would flip on every 12th frame the field stays
        // focused.
        if (inputs[inputIndex].isFocused)
        {
            if (time > SettingParas.fadeTime)
            {
                time = 0;
                labels[labelIndex].gameObject.SetActive(!labels[labelIndex].gameObject.activeInHierarchy);
            }
            else
            {
                time++;
            }
        }
    }

    /// <summary>
    /// An edit can end while a blink has the label hidden; forcing it visible here keeps it from
    /// staying hidden.
    /// </summary>
    private void input12Ended(string valueStr)
    {
        labels[0].gameObject.SetActive(true);
    }

    private void input3Ended(string valueStr)
    {
        labels[1].gameObject.SetActive(true);
    }

    private void input45Ended(string valueStr)
    {
        labels[2].gameObject.SetActive(true);
    }

    private void input6Ended(string valueStr)
    {
        labels[3].gameObject.SetActive(true);
    }

    //回到上一个场景
    private void returnBtnClicked()
    {
        // Loading MainScene replaces this scene, so the field contents are discarded, and only the
        // static SettingParas values carry over.
        SceneManager.LoadScene("MainScene");
    }

    //激活设置面板
    private void settingsBtnClicked()
    {
        // Only opens the panel; nothing in this class hides it again.
        if(!settingsContainer.gameObject.activeInHierarchy)
        {
            settingsContainer.gameObject.SetActive(true);
        }
    }

    //计算按钮事件
    private void calculateBtnClicked()
    {
        // isError gathers every parse failure so that one alert covers them all; the calculation
        // still runs, with 0 in each slot that failed to parse.
        bool isError = false;

        //数据提取
        double getParam;

        if(!double.TryParse(inputs[0].text, out getParam))
        {
            getParam = 0;
            isError = true;
        }
        double x1 = getParam;
        if (!double.TryParse(inputs[1].text, out getParam))
        {
            getParam = 0;
            isError = true;
        }
        double y1 = getParam;
        Coordinate point1 = new Coordinate(x1, y1);

        if (!double.TryParse(inputs[3].text, out getParam))
        {
            getParam = 0;
            isError = true;
        }
        double x2 = getParam;
        if (!double.TryParse(inputs[4].text, out getParam))
        {
            getParam = 0;
            isError = true;
        }
        double y2 = getParam;
        Coordinate point2 = new Coordinate(x2, y2);

        double a;
        // In D/M/S mode the three fields are combined by MathTools.Sexagesimal2Decimal, and the
        // hidden decimal field is not read.
        if (SettingParas.isSexagesimalForAngle)
        {
            double param1, param2, param3;
            if (!double.TryParse(inputs1[0].text, out param1))
            {
                param1 = 0;
                isError = true;
            }
            if (!double.TryParse(inputs1[1].text, out param2))
            {
                param2 = 0;
                isError = true;
            }
            if (!double.TryParse(inputs1[2].text, out param3))
            {
                param3 = 0;
                isError = true;
            }
            a = MathTools.Sexagesimal2Decimal(param1, param2, param3);
        }
        else
        {
            // In decimal mode only inputs[2] is read, and any values left in the hidden D/M/S
            // fields are ignored.
            if (!double.TryParse(inputs[2].text, out a))
            {
                a = 0;
                isError = true;
            }
        }

        double b;
        if (SettingParas.isSexagesimalForAngle)
        {
            double param1, param2, param3;
            if (!double.TryParse(inputs2[0].text, out param1))
            {
                param1 = 0;
                isError = true;
            }
            if (!double.TryParse(inputs2[1].text, out param2))
            {
                param2 = 0;
                isError = true;
            }
            if (!double.TryParse(inputs2[2].text, out param3))
            {
                param3 = 0;
                isError = true;
            }
            b = MathTools.Sexagesimal2Decimal(param1, param2, param3);
        }
        else
        {
            if (!double.TryParse(inputs[5].text, out b))
            {
                b = 0;
                isError = true;
            }
        }

        if(isError)
        {
            alertContainer.fadeText("有参数格式错误，\n自动处理为0");
        }

        //计算结果
        Coordinate p = IntersectLocation.ForwardIntersect(point1, point2, a, b);
        //界面显示
        string outString = string.Empty;
        // The two points and the two angles went to ForwardIntersect in the order first point,
        // second point, a, b; with units on, each coordinate gets an "m" suffix, and both forms
        // keep the blank lines between X and Y.
        if (SettingParas.isShowUnit)
        {
            outString = "X=" + MathTools.Round(p.x) + "m" + "\n\n\nY=" + MathTools.Round(p.y) + "m" + "\n";
        }
        else
        {
            outString = "X=" + MathTools.Round(p.x) + "\n\n\nY=" + MathTools.Round(p.y) + "\n";
        }
        // DOText tweens the label to the new string over one second instead of setting it at once.
        resultLb.DOText(outString, 1);

    }

    //清除按钮事件
    private void clearBtnClicked()
    {
        // Each field's LabelCtrl component plays the clearing animation, so every field in inputs
        // needs that component or GetComponent yields nothing to call.
        for (int i = 0; i < 6; i++)//六个通用输入框
        {
            inputs[i].transform.GetComponent<LabelCtrl>().playFadeAnimation();
        }
        //度分秒输入框
        if(SettingParas.isSexagesimalForAngle)
        {
            // The D/M/S fields are animated only while their layout is shown; in decimal mode
            // their old text stays in the hidden groups.
            for (int i = 0; i < 3; i++)
            {
                inputs1[i].transform.GetComponent<LabelCtrl>().playFadeAnimation();
                inputs2[i].transform.GetComponent<LabelCtrl>().playFadeAnimation();
            }
        }
        // The result label uses the second animation on its LabelCtrl, not the one used for the
        // fields.
        resultLb.GetComponent<LabelCtrl>().playFadeAnimation2();
    }

    //修改是否显示单位
    private void settingsToggles1Changed(bool value)
    {
        //单位开关
        SettingParas.isShowUnit = value;
        // Only the four coordinate fields get the unit marker, and the angle fields are left
        // unchanged.
        inputs[0].transform.Find("Label3").gameObject.SetActive(value);
        inputs[1].transform.Find("Label3").gameObject.SetActive(value);
        inputs[3].transform.Find("Label3").gameObject.SetActive(value);
        inputs[4].transform.Find("Label3").gameObject.SetActive(value);

        alertContainer.fadeText("参数设置成功");
    }

    //修改角度制式
    private void settingsToggles2Changed(bool value)
    {
        // The setting is saved first, so the next calculateBtnClicked reads from the layout that
        // has just become visible.
        SettingParas.isSexagesimalForAngle = value;
        if(value)
        {
            //度分秒
            inputs[2].gameObject.SetActive(false);
            inputs[5].gameObject.SetActive(false);
            transform_inputs1.gameObject.SetActive(true);
            transform_inputs2.gameObject.SetActive(true);
            //转换数值
            double getParam = 0.0;
            // TryParse leaves getParam at 0 when the decimal field is empty or invalid, so
            // Decimal2Sexagesimal then receives 0; its three results fill the degree, minute and
            // second fields in order.
            double.TryParse(inputs[2].text, out getParam);
            int[] result = MathTools.Decimal2Sexagesimal(getParam);
            for (int i = 0; i < 3; i++)
            {
                inputs1[i].text = "" + result[i];
            }

            getParam = 0.0;
            double.TryParse(inputs[5].text, out getParam);
            result = MathTools.Decimal2Sexagesimal(getParam);
            for (int i = 0; i < 3; i++)
            {
                inputs2[i].text = "" + result[i];
            }
        }
        else
        {
            //十进制
            inputs[2].gameObject.SetActive(true);
            inputs[5].gameObject.SetActive(true);
            transform_inputs1.gameObject.SetActive(false);
            transform_inputs2.gameObject.SetActive(false);
            //转换数值
            double[] narray = new double[3];
            // Each D/M/S field that fails to parse counts as 0; the combined value is written back
            // into the decimal field as text through MathTools.RoundStr.
            for (int i = 0; i < 3; i++)
            {
                double.TryParse(inputs1[i].text, out narray[i]);
            }
            inputs[2].text = MathTools.RoundStr(MathTools.Sexagesimal2Decimal(narray[0], narray[1], narray[2]));

            narray = new double[3];
            for (int i = 0; i < 3; i++)
            {
                double.TryParse(inputs2[i].text, out narray[i]);
            }
            inputs[5].text = MathTools.RoundStr(MathTools.Sexagesimal2Decimal(narray[0], narray[1], narray[2]));
        }

        alertContainer.fadeText("参数设置成功");
    }

    //修改精度
    private void settingsInputEnded(string valueStr)
    {
        int getParam = 0;
        // Text that is not an integer is ignored: nothing is saved, no message appears, and the
        // field keeps what was typed.
        if (int.TryParse(valueStr, out getParam))
        {
            // The accepted range is 0 to 10 inclusive; for example, 12 is rejected and the field
            // is reset to the saved Decimal.
            if (getParam >= 0 && getParam <= 10)
            {
                SettingParas.Decimal = getParam;
                alertContainer.fadeText("参数设置成功");
            }
            else
            {
                alertContainer.alertText("小数位限制在0~10");
                settingsInput.text = "" + SettingParas.Decimal;
            }
        }
    }
}
