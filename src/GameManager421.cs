/*
 * Drives a Unity screen that reads two known points and two distances, passes them to
 * IntersectLocation.DistanceIntersect, and shows the resulting coordinate together with check
 * values from DistanceIntersectReview. Start finds the widgets by path, wires the listeners and
 * restores the saved settings, Update blinks the picture label of the focused field, and the
 * settings live in the static SettingParas. All six values are single decimal fields, so the
 * angle-format toggle here only stores its value.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Algorithm;
using DG.Tweening;
using InterfaceClass;

public class GameManager421 : MonoBehaviour {

    //Logo容器上的按钮
    private Button returnBtn;
    private Button settingsBtn;
    //设置面板
    private Transform settingsContainer;
    //图片上的标签数组
    private Text[] labels;
    //输入框数组
    private InputField[] inputs;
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
        // Records an analytics event for this screen; nothing below depends on it.
        Umeng.Analytics.Event("距离交会");
        Transform container = GameObject.Find("Canvas/LogoContainer").transform;
        returnBtn = container.Find("ReturnBtn").GetComponent<Button>();
        settingsBtn = container.Find("SettingsBtn").GetComponent<Button>();
        //监听
        returnBtn.onClick.AddListener(returnBtnClicked);
        settingsBtn.onClick.AddListener(settingsBtnClicked);

        //信息组件
        Transform alertCt = GameObject.Find("Canvas").transform.Find("AlertContainer").transform;
        alertContainer = new AlertContainer(alertCt);

        container = GameObject.Find("Canvas/MainContainer").transform;
        // Label pairing: labels[0] goes with the first point's X/Y, labels[1] with inputs[2],
        // labels[2] with the second point and labels[3] with inputs[5].
        labels = new Text[4];
        for (int i = 1; i <= 4; i++)
        {
            labels[i-1] = container.Find("ShowImage/Label" + i).GetComponent<Text>();
        }

        Transform contentTf = GameObject.Find("Canvas/MainContainer/ScrollRect/Content/").transform;
        // inputs[0],[1] and [3],[4] are X and Y of the two known points, and inputs[2] and [5] are
        // the values a and b passed with them.
        inputs = new InputField[6];
        for (int i = 1; i <= 6; i++)
        {
            inputs[i-1] = contentTf.Find("Input" + i).GetComponent<InputField>();
        }

        calculateBtn = container.Find("CalculateBtn").GetComponent<Button>();
        resultLb = container.Find("BottomContainer/Label1").GetComponent<Text>();
        clearBtn = container.Find("BottomContainer/Button").GetComponent<Button>();

        //监听末尾改变
        inputs[0].onEndEdit.AddListener(input12Ended);
        inputs[1].onEndEdit.AddListener(input12Ended);
        inputs[2].onEndEdit.AddListener(input3Ended);
        inputs[3].onEndEdit.AddListener(input45Ended);
        inputs[4].onEndEdit.AddListener(input45Ended);
        inputs[5].onEndEdit.AddListener(input6Ended);

        calculateBtn.onClick.AddListener(calculateBtnClicked);
        clearBtn.onClick.AddListener(clearBtnClicked);

        //获取设置面板和其中的开关和输入框
        settingsContainer = GameObject.Find("Canvas").transform.Find("SettingsContainer");
        settingsToggles = new Toggle[2];
        for (int i = 1; i <= 2; i++)
        {
            settingsToggles[i - 1] = settingsContainer.Find("Toggle" + i).GetComponent<Toggle>();
        }
        settingsInput = settingsContainer.Find("Input").GetComponentInChildren<InputField>();

        //将单位显示和角度制式改成已记录的值
        settingsToggles[0].isOn = SettingParas.isShowUnit;
        // The toggles are set before the listeners below are attached, so restoring the saved
        // values raises no alerts.
        settingsToggles[1].isOn = SettingParas.isSexagesimalForAngle;
        settingsInput.text = "" + SettingParas.Decimal;
        //设置面板中监听
        settingsToggles[0].onValueChanged.AddListener(settingsToggles1Changed);
        settingsToggles[1].onValueChanged.AddListener(settingsToggles2Changed);
        settingsInput.onEndEdit.AddListener(settingsInputEnded);
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Each call blinks the label paired with a focused field, following the same pairs as the
        // end-edit wiring in Start.
        onInputSelected(0, 0);
        onInputSelected(1, 0);
        onInputSelected(2, 1);
        onInputSelected(3, 2);
        onInputSelected(4, 2);
        onInputSelected(5, 3);

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            returnBtnClicked();
        }
	}

    //监听输入框，让输入框旁边的标签渐隐渐显
    private void onInputSelected(int inputIndex, int labelIndex)
    {
        // time is a per-frame counter shared by all six fields; the focused field's label flips
        // once time exceeds fadeTime, and then the count restarts.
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
    /// Forcing the label visible when an edit ends keeps a blink from leaving it hidden.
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
        // Only the static SettingParas values survive this scene change; the field contents are
        // discarded.
        SceneManager.LoadScene("MainScene");
    }

    //激活设置面板
    private void settingsBtnClicked()
    {
        if (!settingsContainer.gameObject.activeInHierarchy)
        {
            settingsContainer.gameObject.SetActive(true);
        }
    }

    //计算按钮事件
    private void calculateBtnClicked()
    {
        // Every parse failure sets isError and substitutes 0, so the calculation always runs and
        // one alert covers all bad fields.
        bool isError = false;

        //数据提取
        double getParam;

        if (!double.TryParse(inputs[0].text, out getParam))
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
        // a and b are always read as plain decimals, whatever the angle-format setting says.
        if (!double.TryParse(inputs[2].text, out a))
        {
            a = 0;
            isError = true;
        }
        double b;
        if (!double.TryParse(inputs[5].text, out b))
        {
            b = 0;
            isError = true;
        }

        if (isError)
        {
            alertContainer.fadeText("有参数格式错误，\n自动处理为0");
        }

        //计算结果
        Coordinate p = IntersectLocation.DistanceIntersect(point1, point2, a, b);
        // The review takes both known points and the computed p; the display shows review[1] as a
        // and review[0] as b.
        double[] review = IntersectLocation.DistanceIntersectReview(point1, point2, p);
        //界面显示
        string outString = string.Empty;
        // With units on, each value gets "m" and its own line; without units, a and b share one
        // line.
        if (SettingParas.isShowUnit)
        {
            outString = "X=" + MathTools.Round(p.x) + "m" + "\n" +
                        "Y=" + MathTools.Round(p.y) + "m" + "\n";
            outString += "检验计算：a=" + MathTools.Round(review[1]) + "m" + "\n" +
                        "b=" + MathTools.Round(review[0]) + "m";
        }
        else
        {
            outString = "X=" + MathTools.Round(p.x) + "\n" +
                        "Y=" + MathTools.Round(p.y) + "\n";
            outString += "检验计算：a=" + MathTools.Round(review[1]) + "  b=" + MathTools.Round(review[0]);
        }
        // DOText tweens the label to the new text over one second.
        resultLb.DOText(outString, 1);

    }

    //清除按钮事件
    private void clearBtnClicked()
    {
        // Each field needs a LabelCtrl component, which plays its clearing animation.
        for (int i = 0; i < 6; i++)//六个通用输入框
        {
            inputs[i].transform.GetComponent<LabelCtrl>().playFadeAnimation();
        }
        resultLb.GetComponent<LabelCtrl>().playFadeAnimation2();
    }

    //修改是否显示单位
    private void settingsToggles1Changed(bool value)
    {
        //单位开关
        SettingParas.isShowUnit = value;
        // On this screen all six fields get the unit marker, a and b included.
        inputs[0].transform.Find("Label3").gameObject.SetActive(value);
        inputs[1].transform.Find("Label3").gameObject.SetActive(value);
        inputs[2].transform.Find("Label3").gameObject.SetActive(value);
        inputs[3].transform.Find("Label3").gameObject.SetActive(value);
        inputs[4].transform.Find("Label3").gameObject.SetActive(value);
        inputs[5].transform.Find("Label3").gameObject.SetActive(value);

        alertContainer.fadeText("参数设置成功");
    }

    //修改角度制式
    private void settingsToggles2Changed(bool value)
    {
        // Only the setting is stored: this screen has no D/M/S fields, so nothing is converted or
        // shown differently.
        SettingParas.isSexagesimalForAngle = value;

        alertContainer.fadeText("参数设置成功");
    }

    //修改精度
    private void settingsInputEnded(string valueStr)
    {
        int getParam = 0;
        // A non-integer is ignored silently; an integer from 0 to 10 inclusive is saved, while one
        // such as 11 is rejected and the field is reset to the saved Decimal.
        if (int.TryParse(valueStr, out getParam))
        {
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
