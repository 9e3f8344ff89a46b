/*
 * Drives a screen that reads a point (x, y), an angle and a second pair (b, l) from input fields.
 * It passes them to CoorConversion.Building2Earth and tweens the resulting Xp and Yp into a result
 * label. Start binds every control by hierarchy path and syncs it with the static SettingParas
 * options, which are read again on each calculate press. The angle can be typed as one decimal
 * field or as three degree/minute/second fields. The sexagesimal toggle swaps which is visible and
 * converts the value between them.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using Algorithm;
using Umeng;
using InterfaceClass;

public class GameManager131 : MonoBehaviour {
    Button returnBtn;
    Button helpBtn;
    Button settingsBtn;
    Transform settingsContainer;
    Transform transform_inputs1;
    /// <summary>
    /// inputs holds Input1..Input5 as x, y, decimal angle, b, l. inputs_input3 holds the degree,
    /// minute and second fields under Inputs1.
    /// </summary>
    InputField[] inputs, inputs_input3;
    Button calculateBtn, clearBtn;
    Text resultLb;
    Toggle[] settingsToggles;
    InputField settingsInput;
    AlertContainer alertContainer;

    void Start()
    {
        Analytics.Event("坐标变换1");

        Transform LogoContainerTf = GameObject.Find("Canvas/LogoContainer").transform;
        returnBtn = LogoContainerTf.Find("ReturnBtn").GetComponent<Button>();
        helpBtn = LogoContainerTf.Find("HelpBtn").GetComponent<Button>();
        settingsBtn = LogoContainerTf.Find("SettingsBtn").GetComponent<Button>();
        returnBtn.onClick.AddListener(returnBtnClicked);
        helpBtn.onClick.AddListener(helpBtnClicked);
        settingsBtn.onClick.AddListener(settingsBtnClicked);

        // Transform.Find is used under Canvas so the alert, settings and help objects are found
        // even while inactive, which GameObject.Find cannot do.
        Transform alertParentTf = GameObject.Find("Canvas").transform.Find("AlertContainer").transform;
        alertContainer = new AlertContainer(alertParentTf);

        Transform mainCanvasTf = GameObject.Find("Canvas/MainContainer").transform;
        inputs = new InputField[5];
        for (int i = 1; i <= 5; i++)
            inputs[i - 1] = mainCanvasTf.Find("Input" + i).GetComponent<InputField>();

        transform_inputs1 = mainCanvasTf.Find("Inputs1");
        inputs_input3 = new InputField[3];
        for (int i = 1; i <= 3; i++)
            inputs_input3[i - 1] = mainCanvasTf.Find("Inputs1/Input" + i).GetComponent<InputField>();

        calculateBtn = mainCanvasTf.Find("CalculateBtn").GetComponent<Button>();
        resultLb = mainCanvasTf.Find("BottomContainer/Label1").GetComponent<Text>();
        clearBtn = mainCanvasTf.Find("BottomContainer/Button").GetComponent<Button>();
        calculateBtn.onClick.AddListener(calculateBtnClicked);
        clearBtn.onClick.AddListener(clearBtnClicked);


        settingsContainer = GameObject.Find("Canvas").transform.Find("SettingsContainer");
        settingsToggles = new Toggle[2];
        for (int i = 1; i <= 2; i++) settingsToggles[i - 1] = settingsContainer.Find("Toggle" + i).GetComponent<Toggle>();
        settingsInput = settingsContainer.Find("Input").GetComponentInChildren<InputField>();

        // Controls get their stored values before listeners are added, so this sync does not fire
        // the callbacks. Index 2 and the Inputs1 group are then shown exclusively, according to
        // the angle mode.
        settingsToggles[0].isOn = SettingParas.isShowUnit;
        settingsToggles[1].isOn = SettingParas.isSexagesimalForAngle;
        inputs[2].gameObject.SetActive(!SettingParas.isSexagesimalForAngle);
        transform_inputs1.gameObject.SetActive(SettingParas.isSexagesimalForAngle);
        settingsInput.text = "" + SettingParas.Decimal;
        settingsToggles[0].onValueChanged.AddListener(settingsToggles1Changed);
        settingsToggles[1].onValueChanged.AddListener(settingsToggles2Changed);
        settingsInput.onEndEdit.AddListener(settingsInputEnded);
    }

    void Update()
    {
        // Escape, which also reports the Android back key, returns to the main scene.
        if (Input.GetKeyDown(KeyCode.Escape)) returnBtnClicked();
    }

    void returnBtnClicked()
    {
        SceneManager.LoadScene("MainScene");
    }

    void helpBtnClicked()
    {
        GameObject helpImage = GameObject.Find("Canvas").transform.Find("HelpImage").gameObject;
        // Each press flips the help image between shown and hidden.
        helpImage.SetActive(!helpImage.activeInHierarchy);
    }

    void settingsBtnClicked()
    {
        // Opens the settings panel; nothing here ever hides it.
        if (!settingsContainer.gameObject.activeInHierarchy) settingsContainer.gameObject.SetActive(true);
    }

    void calculateBtnClicked()
    {
        // Each unparsable field falls back to 0 and clears isAllSuccessParse, so a calculation
        // always happens. One alert follows, however many fields failed.
        bool isAllSuccessParse = true, tempFlag;

        double x, y;
        tempFlag = double.TryParse(inputs[0].text, out x);
        if (!tempFlag)
        {
            x = 0;
            isAllSuccessParse = false;
        }
        tempFlag = double.TryParse(inputs[1].text, out y);
        if (!tempFlag)
        {
            y = 0;
            isAllSuccessParse = false;
        }

        double PAngle;
        // The stored mode, not field visibility, decides the angle source; the three parts are
        // merged by Sexagesimal2Decimal before use.
        if (SettingParas.isSexagesimalForAngle)
        {
            double dAngleD, dAngleM, dAngleS;
            tempFlag = double.TryParse(inputs_input3[0].text, out dAngleD);
            if (!tempFlag)
            {
                dAngleD = 0;
                isAllSuccessParse = false;
            }
            tempFlag = double.TryParse(inputs_input3[1].text, out dAngleM);
            if (!tempFlag)
            {
                dAngleM = 0;
                isAllSuccessParse = false;
            }
            tempFlag = double.TryParse(inputs_input3[2].text, out dAngleS);
            if (!tempFlag)
            {
                dAngleS = 0;
                isAllSuccessParse = false;
            }
            PAngle = MathTools.Sexagesimal2Decimal(dAngleD, dAngleM, dAngleS); ;
        }
        else
        {
            tempFlag = double.TryParse(inputs[2].text, out PAngle);
            if (!tempFlag)
            {
                PAngle = 0;
                isAllSuccessParse = false;
            }
        }

        // b and l come from indices 3 and 4, after the angle at index 2.
        double b, l;
        tempFlag = double.TryParse(inputs[3].text, out b);
        if (!tempFlag)
        {
            b = 0;
            isAllSuccessParse = false;
        }
        tempFlag = double.TryParse(inputs[4].text, out l);
        if (!tempFlag)
        {
            l = 0;
            isAllSuccessParse = false;
        }

        if (!isAllSuccessParse) alertContainer.fadeText("有参数格式错误，\n自动处理为0");

        // The first point, the (b, l) pair and the merged angle are passed in that order.
        Coordinate tempCoord = CoorConversion.Building2Earth(new Coordinate(x, y), new Coordinate(b, l), PAngle);
        string showStr = string.Empty;
        // The unit toggle only decides whether "m" follows each value.
        if (SettingParas.isShowUnit) showStr = "Xp=" + MathTools.Round(tempCoord.x) + "m" + "\n\n\nYp=" + MathTools.Round(tempCoord.y) + "m" + "\n";
        else showStr = "Xp=" + MathTools.Round(tempCoord.x)  + "\n\n\nYp=" + MathTools.Round(tempCoord.y) + "\n";

        // DOTween changes the label text to showStr over one second.
        resultLb.DOText(showStr, 1);
    }

    void clearBtnClicked()
    {
        // All five main fields are animated, the hidden angle field included. The three
        // degree/minute/second fields are animated only while that mode is on.
        for (int i = 0; i < 5; i++)
        {
            inputs[i].transform.GetComponent<LabelCtrl>().playFadeAnimation();
        }
        if (SettingParas.isSexagesimalForAngle)
        {
            for (int i = 0; i < 3; i++)
            {
                inputs_input3[i].transform.GetComponent<LabelCtrl>().playFadeAnimation();
            }
        }
        resultLb.GetComponent<LabelCtrl>().playFadeAnimation2();
    }


    void settingsToggles1Changed(bool value)
    {
        SettingParas.isShowUnit = value;
        // Index 2, the angle field, is left out; only the other four fields have their Label3
        // toggled.
        inputs[0].transform.Find("Label3").gameObject.SetActive(value);
        inputs[1].transform.Find("Label3").gameObject.SetActive(value);
        inputs[3].transform.Find("Label3").gameObject.SetActive(value);
        inputs[4].transform.Find("Label3").gameObject.SetActive(value);
        alertContainer.fadeText("参数设置成功");
    }
    void settingsToggles2Changed(bool value)
    {
        SettingParas.isSexagesimalForAngle = value;
        // Switching modes copies the angle into the newly visible fields so it carries over. Text
        // that does not parse is read as 0 before conversion, since TryParse leaves its out value
        // 0 on failure.
        if (value)
        {
            inputs[2].gameObject.SetActive(false);
            transform_inputs1.gameObject.SetActive(true);
            double dAngle = 0;
            double.TryParse(inputs[2].text, out dAngle);
            int[] ints = MathTools.Decimal2Sexagesimal(dAngle);
            for (int i = 0; i < 3; i++)
            {
                inputs_input3[i].text = "" + ints[i];
            }
        }
        else
        {
            inputs[2].gameObject.SetActive(true);
            transform_inputs1.gameObject.SetActive(false);
            // Each of the three parts falls back to 0 if it does not parse, and the merged decimal
            // is written back through RoundStr.
            double[] dAngles = new double[3];
            for (int i = 0; i < 3; i++)
            {
                double.TryParse(inputs_input3[i].text, out dAngles[i]);
            }
            inputs[2].text = MathTools.RoundStr(MathTools.Sexagesimal2Decimal(dAngles[0], dAngles[1], dAngles[2]));
        }
        alertContainer.fadeText("参数设置成功");
    }
    void settingsInputEnded(string valueStr)
    {
        int value = 0;
        // Non-integer text is ignored. An integer outside 0 to 10, such as 12, is rejected with an
        // alert and the field reverts to the stored SettingParas.Decimal.
        if (int.TryParse(valueStr, out value))
        {
            if (value >= 0 && value <= 10)
            {
                SettingParas.Decimal = value;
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
