/*
 * Drives a Unity calculator screen that reads two known points, two angles and the included angle
 * between them, then shows the computed point and its angle closure error. Start finds every UI
 * element by hierarchy path and attaches the listeners. Update makes the hint label of the focused
 * input blink. calculateBtnClicked parses all fields, calls
 * Algorithm.IntersectLocation.DistanceAndAngleIntersect and animates the result text. The settings
 * panel writes straight into the static InterfaceClass.SettingParas, which also decides which
 * angle inputs are visible and how results are formatted.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 边角交会
/// </summary>
public class GameManager431 : MonoBehaviour {

    Button returnBtn;
    Button settingsBtn;
    Transform settingsContainer;
    Transform transform_inputs1;
    /// <summary>
    /// Five hint labels over the diagram; some inputs share a label, as the index pairs in Update
    /// show.
    /// </summary>
    Text[] labels;
    /// <summary>
    /// Index map used throughout: 0 and 1 are the first point's X and Y, 2 is the first angle, 3
    /// and 4 are the second point's X and Y, 5 is the second angle, and 6 is the included angle in
    /// decimal form.
    /// </summary>
    InputField[] inputs;
    /// <summary>
    /// The three sexagesimal parts of the included angle, shown in place of inputs[6] when
    /// isSexagesimalForAngle is set.
    /// </summary>
    InputField[] inputs1;
    Button calculateBtn;
    Button clearBtn;
    Text resultLb;
    /// <summary>
    /// Frame counter for the blinking hint, shared by every input, so moving focus to another field
    /// does not restart the count.
    /// </summary>
    float time;
    Toggle[] settingsToggles;
    InputField settingsInput;
    InterfaceClass.AlertContainer alertContainer;

	// Use this for initialization
	void Start () {
        // Records an analytics event through the Umeng SDK when the screen starts.
        Umeng.Analytics.Event("边角交会");
		//------Top-------
        Transform logoContainer = GameObject.Find("Canvas/LogoContainer").transform;
        returnBtn = logoContainer.Find("ReturnBtn").GetComponent<Button>();
        settingsBtn = logoContainer.Find("SettingsBtn").GetComponent<Button>();

        returnBtn.onClick.AddListener(returnBtnClicked);
        settingsBtn.onClick.AddListener(settingsBtnClicked);
        //------alert-------
        Transform alertParent = GameObject.Find("Canvas").transform.Find("AlertContainer").transform;
        alertContainer = new InterfaceClass.AlertContainer(alertParent);
        //-------Main-------
        Transform mainContainer = GameObject.Find("Canvas/MainContainer").transform;
        labels = new Text[5];
        for (int i = 1; i <= 5; ++i)
        {
            labels[i - 1] = mainContainer.Find("ShowImage/Label" + i).GetComponent<Text>();
        }
        // Input fields live under the scroll view content, while the labels and buttons are found
        // under MainContainer.
        Transform content = GameObject.Find("Canvas/MainContainer/ScrollRect/Content/").transform;
        //inputs
        inputs = new InputField[7];
        for (int i = 1; i <= 7; ++i)
        {
            inputs[i - 1] = content.Find("Input" + i).GetComponent<InputField>();
        }
        transform_inputs1 = content.Find("Inputs1");
        inputs1 = new InputField[3];
        for (int i = 1; i <= 3; ++i)
        {
            inputs1[i - 1] = content.Find("Inputs1/Input" + i).GetComponent<InputField>();
        }
        //buttons
        calculateBtn = mainContainer.Find("CalculateBtn").GetComponent<Button>();
        resultLb = mainContainer.Find("BottomContainer/Label1").GetComponent<Text>();
        clearBtn = mainContainer.Find("BottomContainer/Button").GetComponent<Button>();
        // Finishing an edit forces the matching label back on, so a blink that had hidden it does
        // not leave it hidden.
        inputs[0].onEndEdit.AddListener(input12Ended);
        inputs[1].onEndEdit.AddListener(input12Ended);
        inputs[2].onEndEdit.AddListener(input3Ended);
        inputs[3].onEndEdit.AddListener(input45Ended);
        inputs[4].onEndEdit.AddListener(input45Ended);
        inputs[5].onEndEdit.AddListener(input6Ended);
        inputs[6].onEndEdit.AddListener(input7Ended);
        for (int i = 1; i <= 3; ++i)
        {
            inputs1[i - 1].onEndEdit.AddListener(input7Ended);
        }
        //button events
        calculateBtn.onClick.AddListener(calculateBtnClicked);
        clearBtn.onClick.AddListener(clearBtnClicked);
        //--------Settings-----
        settingsContainer = GameObject.Find("Canvas").transform.Find("SettingsContainer");
        settingsToggles = new Toggle[2];
        for (int i = 1; i <= 2; ++i)
        {
            settingsToggles[i - 1] = settingsContainer.Find("Toggle" + i).GetComponent<Toggle>();
        }
        settingsInput = settingsContainer.Find("Input").GetComponentInChildren<InputField>();
        // The toggles are set before their listeners are attached at the end of Start, so this
        // initial sync does not run the handlers, show the success alert or convert the angle
        // fields.
        settingsToggles[0].isOn = InterfaceClass.SettingParas.isShowUnit;
        settingsToggles[1].isOn = InterfaceClass.SettingParas.isSexagesimalForAngle;
        // Exactly one of the two included-angle inputs is visible, chosen by the stored angle
        // format.
        inputs[6].gameObject.SetActive(!InterfaceClass.SettingParas.isSexagesimalForAngle);
        transform_inputs1.gameObject.SetActive(InterfaceClass.SettingParas.isSexagesimalForAngle);
        settingsInput.text = string.Empty + InterfaceClass.SettingParas.Decimal;
        settingsToggles[0].onValueChanged.AddListener(settingsToggles1Changed);
        settingsToggles[1].onValueChanged.AddListener(settingsToggles2Changed);
        settingsInput.onEndEdit.AddListener(settingsInputEnded);
	}
	// Update is called once per frame
	void Update () {
        // Input/label pairs: inputs 0 and 1 blink label 0, input 2 blinks label 1, inputs 3 and 4
        // blink label 2, input 5 blinks label 3, and input 6 blinks label 4.
        onInputSelected(0, 0);
        onInputSelected(1, 0);
        onInputSelected(2, 1);
        onInputSelected(3, 2);
        onInputSelected(4, 2);
        onInputSelected(5, 3);
        onInputSelected(6, 4);
        // The sexagesimal fields also blink label 4, the same label as inputs[6], and they use the
        // same counter.
        for (int i = 0; i < 3; i++)
        {
            if (inputs1[i].isFocused)
            {
                if (time > InterfaceClass.SettingParas.fadeTime)
                {
                    time = 0;
                    labels[4].gameObject.SetActive(!labels[4].gameObject.activeInHierarchy);
                }
                else
                {
                    time++;
                }
            }
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            returnBtnClicked();
        }
	}

    /// <summary>
    /// Counts frames while the given input has focus and flips the label's visibility once the
    /// count passes fadeTime. For example, with fadeTime 30 the count climbs from 0 to 31 over 31
    /// frames, and on the 32nd frame the label toggles and the count resets to 0.
    /// </summary>
    void onInputSelected(int inputIndex, int labelIndex) {
        if (inputs[inputIndex].isFocused) {
            if (time > InterfaceClass.SettingParas.fadeTime)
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
    void input12Ended(string valueStr) {
        labels[0].gameObject.SetActive(true);
    }
    void input3Ended(string valueStr)
    {
        labels[1].gameObject.SetActive(true);
    }
    void input45Ended(string valueStr)
    {
        labels[2].gameObject.SetActive(true);
    }
    void input6Ended(string valueStr)
    {
        labels[3].gameObject.SetActive(true);
    }
    void input7Ended(string valueStr)
    {
        labels[4].gameObject.SetActive(true);
    }
	/// <summary>
	/// top按钮点击事件
	/// </summary>
	void returnBtnClicked()
	{
		// Also reached from the Escape key in Update; loading MainScene by name replaces this
		// scene.
		SceneManager.LoadScene ("MainScene");
	}
    void settingsBtnClicked()
    {
        // Only opens the panel; this handler never hides it.
        if (!settingsContainer.gameObject.activeInHierarchy)
        {
            settingsContainer.gameObject.SetActive(true);
        }
    }


    /// <summary>
    /// 计算按钮点击事件
    /// </summary>
    void calculateBtnClicked()
    {
        // Any field that cannot be parsed clears this flag and is treated as 0; the calculation
        // still runs with those zeros after the alert.
        bool success = true;
        //第1点和第2点的坐标
        double valueX1, valueX2, valueY1, valueY2;
        if (!double.TryParse(inputs[0].text, out valueX1))
        {
            valueX1 = 0;
            success = false;
        }
        if (!double.TryParse(inputs[1].text, out valueY1))
        {
            valueY1 = 0;
            success = false;
        }
        Algorithm.Coordinate a = new Algorithm.Coordinate(valueX1, valueY1);
        // Point b reads inputs 3 and 4, skipping input 2, which holds the first angle and is read
        // below.
        if (!double.TryParse(inputs[3].text, out valueX2))
        {
            valueX2 = 0;
            success = false;
        }
        if (!double.TryParse(inputs[4].text, out valueY2))
        {
            valueY2 = 0;
            success = false;
        }
        Algorithm.Coordinate b = new Algorithm.Coordinate(valueX2, valueY2);
        //两个角度
        double valueAngle1, valueAngle2;
        if (!double.TryParse(inputs[2].text, out valueAngle1))
        {
            valueAngle1 = 0;
            success = false;
        }
        if (!double.TryParse(inputs[5].text, out valueAngle2))
        {
            valueAngle2 = 0;
            success = false;
        }
        //两天线的夹角
        double valueAngleAB;
        // In sexagesimal mode the three parts are combined into one decimal value, so the solver
        // always receives a single number. A part that fails to parse counts as 0; for example,
        // the parts 30, x and 15 are combined as 30, 0 and 15.
        if (InterfaceClass.SettingParas.isSexagesimalForAngle)
        {
            double val1, val2, val3;
            if (!double.TryParse(inputs1[0].text, out val1))
            {
                val1 = 0;
                success = false;
            }
            if (!double.TryParse(inputs1[1].text, out val2))
            {
                val2 = 0;
                success = false;
            }
            if (!double.TryParse(inputs1[2].text, out val3))
            {
                val3 = 0;
                success = false;
            }
            valueAngleAB = Algorithm.MathTools.Sexagesimal2Decimal(val1, val2, val3);
        }
        else
        {
            if (!double.TryParse(inputs[6].text, out valueAngleAB))
            {
                valueAngleAB = 0;
                success = false;
            }
        }
        // 判断输入值的准确性
        if (!success)
        {
            alertContainer.fadeText("有参数格式错误，\n自动处理为0");
        }


        //解算
        double angleClosureError;
        // The angle closure error comes back in degrees through the out parameter. It is formatted
        // for display in the next step.
        Algorithm.Coordinate r1 = Algorithm.IntersectLocation.DistanceAndAngleIntersect(a, b, valueAngle1, valueAngle2, valueAngleAB, out angleClosureError);
        //显示text
        string labelString = string.Empty;
        string angleClosureErrorStr = string.Empty;
        // The closure error follows the input angle format: a sexagesimal string, or the rounded
        // decimal value followed by a degree sign.
        if (InterfaceClass.SettingParas.isSexagesimalForAngle)
        {
            angleClosureErrorStr = Algorithm.MathTools.Decimal2SexagesimalStr(angleClosureError);
        }
        else
        { 
            angleClosureErrorStr = Algorithm.MathTools.RoundStr(angleClosureError) + "°";
        }
        // The two branches differ only in the m suffix after X and Y. For example, if r1.x rounds
        // to 12.5, the label reads X=12.5m with units on and X=12.5 with units off.
        if (InterfaceClass.SettingParas.isShowUnit)
        {
            labelString = "X=" + Algorithm.MathTools.Round(r1.x) + "m\n" +
                        "Y=" + Algorithm.MathTools.Round(r1.y) + "m\n";
            labelString += "角度闭合差：f=" + angleClosureErrorStr;
        }
        else
        {
            labelString = "X=" + Algorithm.MathTools.Round(r1.x) + "\n" +
                        "Y=" + Algorithm.MathTools.Round(r1.y) + "\n";
            labelString += "角度闭合差：f=" + angleClosureErrorStr;
        }
        // DOText from DOTween types the string into the label over one second instead of setting
        // it at once.
        resultLb.DOText(labelString, 1f);
    }
    /// <summary>
    /// 清除按钮点击事件
    /// </summary>
    void clearBtnClicked()
    {
        // All seven inputs get the fade, including inputs[6] in either mode, while the sexagesimal
        // fields get it only in sexagesimal mode.
        for (int i = 0; i < 7; i++)
        {
            inputs[i].transform.GetComponent<LabelCtrl>().playFadeAnimation();
        }
        resultLb.GetComponent<LabelCtrl>().playFadeAnimation2();
        if (InterfaceClass.SettingParas.isSexagesimalForAngle)
        {
            for (int i = 0; i < 3; i++)
            {
                inputs1[i].transform.GetComponent<LabelCtrl>().playFadeAnimation();
            }
        }
    }

    /// <summary>
    /// Stores the unit choice and shows or hides the Label3 child of the first six inputs;
    /// inputs[6] is left unchanged.
    /// </summary>
    void settingsToggles1Changed(bool value)
    {
        InterfaceClass.SettingParas.isShowUnit = value;
        inputs[0].transform.Find("Label3").gameObject.SetActive(value);
        inputs[1].transform.Find("Label3").gameObject.SetActive(value);
        inputs[2].transform.Find("Label3").gameObject.SetActive(value);
        inputs[3].transform.Find("Label3").gameObject.SetActive(value);
        inputs[4].transform.Find("Label3").gameObject.SetActive(value);
        inputs[5].transform.Find("Label3").gameObject.SetActive(value);
        alertContainer.fadeText("参数设置成功");
    }
    /// <summary>
    /// Switching the format converts the current included angle into the other form, so the value
    /// carries over. Entering sexagesimal mode splits inputs[6] into the three integers returned by
    /// Decimal2Sexagesimal, and a non-numeric entry converts as 0.
    /// </summary>
    void settingsToggles2Changed(bool value)
    {
        InterfaceClass.SettingParas.isSexagesimalForAngle = value;
        if (value)
        {
            inputs[6].gameObject.SetActive(false);
            transform_inputs1.gameObject.SetActive(true);
            double a = 0;
            double.TryParse(inputs[6].text,out a);
            int[] results = Algorithm.MathTools.Decimal2Sexagesimal(a);
            for (int i = 0; i < 3; i++)
            {
                inputs1[i].text = string.Empty + results[i];
            }
            a = 0;
            double.TryParse(inputs[6].text, out a);
            results = Algorithm.MathTools.Decimal2Sexagesimal(a);
        }
        else
        {
            inputs[6].gameObject.SetActive(true);
            transform_inputs1.gameObject.SetActive(false);
            // Leaving sexagesimal mode parses each part, leaving any that fail at 0 through
            // TryParse. It then writes the recombined decimal, rounded by RoundStr, into
            // inputs[6].
            double[] values = new double[3];
            for (int i = 0; i < 3; i++)
            {
                double.TryParse(inputs1[i].text, out values[i]);
            }
            inputs[6].text = Algorithm.MathTools.RoundStr(Algorithm.MathTools.Sexagesimal2Decimal(values[0], values[1], values[2]));
        }
        alertContainer.fadeText("参数设置成功");
    }
    /// <summary>
    /// Accepts only whole numbers from 0 to 10 inclusive as the decimal-place count. Text that is
    /// not an integer is ignored with no alert and stays in the field. An integer out of range,
    /// such as 12, raises an alert and resets the field to the stored value.
    /// </summary>
    void settingsInputEnded(string valueStr)
    {
        int x = 0;
        if (int.TryParse(valueStr, out x))
        {
            if (x >= 0 && x <= 10)
            {
                InterfaceClass.SettingParas.Decimal = x;
                alertContainer.fadeText("参数设置成功");
            }
            else
            {
                alertContainer.alertText("小数位限制在0~10");
                settingsInput.text = string.Empty + InterfaceClass.SettingParas.Decimal;
            }
        }
    }
}
