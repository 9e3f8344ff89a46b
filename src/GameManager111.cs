/*
 * Drives a screen that reads a start point, an angle and a value d from input fields. It passes
 * them to CoorConversion.ForwardCalculate and tweens the resulting X and Y into a result label.
 * Start wires every button and settings control by hierarchy path, so the scene must contain those
 * exact names. Display options live in static SettingParas fields: the settings callbacks write
 * them, and calculateBtnClicked reads them on every press. The angle is typed either into one
 * decimal field or into three degree/minute/second fields, and the sexagesimal toggle swaps which
 * is visible and carries the value across.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using Algorithm;
using Umeng;
using InterfaceClass;

public class GameManager111 : MonoBehaviour {
    Button returnBtn;
    Button helpBtn;
    Button settingsBtn;
    Transform settingsContainer;
    Transform transform_inputs1;
    /// <summary>
    /// inputs holds Input1..Input4 in the order x, y, decimal angle, d. inputs1 holds the three
    /// degree, minute and second fields under Inputs1.
    /// </summary>
    InputField[] inputs, inputs1;
    Button calculateBtn, clearBtn;
    Text resultLb;
    Toggle[] settingsToggles;
    InputField settingsInput;
    AlertContainer alertContainer;

    void Start()
    {
        Analytics.Event("坐标正算");

        Transform LogoContainerTf = GameObject.Find("Canvas/LogoContainer").transform;
        returnBtn = LogoContainerTf.Find("ReturnBtn").GetComponent<Button>();
        helpBtn = LogoContainerTf.Find("HelpBtn").GetComponent<Button>();
        settingsBtn = LogoContainerTf.Find("SettingsBtn").GetComponent<Button>();
        returnBtn.onClick.AddListener(returnBtnClicked);
        helpBtn.onClick.AddListener(helpBtnClicked);
        settingsBtn.onClick.AddListener(settingsBtnClicked);

        // Transform.Find on the Canvas is used for AlertContainer, SettingsContainer and HelpImage
        // because, unlike GameObject.Find, it also finds children that start inactive.
        Transform alertParentTf = GameObject.Find("Canvas").transform.Find("AlertContainer").transform;
        alertContainer = new AlertContainer(alertParentTf);

        Transform mainCanvasTf = GameObject.Find("Canvas/MainContainer").transform;
        inputs = new InputField[4];
        for (int i = 1; i <= 4; i++)
            inputs[i - 1] = mainCanvasTf.Find("Input" + i).GetComponent<InputField>();

        transform_inputs1 = mainCanvasTf.Find("Inputs1");
        inputs1 = new InputField[3];
        for (int i = 1; i <= 3; i++)
            inputs1[i - 1] = mainCanvasTf.Find("Inputs1/Input" + i).GetComponent<InputField>();

        calculateBtn = mainCanvasTf.Find("CalculateBtn").GetComponent<Button>();
        resultLb = mainCanvasTf.Find("BottomContainer/Label1").GetComponent<Text>();
        clearBtn = mainCanvasTf.Find("BottomContainer/Button").GetComponent<Button>();
        calculateBtn.onClick.AddListener(calculateBtnClicked);
        clearBtn.onClick.AddListener(clearBtnClicked);


        settingsContainer = GameObject.Find("Canvas").transform.Find("SettingsContainer");
        settingsToggles = new Toggle[2];
        for(int i = 1; i <= 2; i++) settingsToggles[i - 1] = settingsContainer.Find("Toggle" + i).GetComponent<Toggle>();
        settingsInput = settingsContainer.Find("Input").GetComponentInChildren<InputField>();

        // The toggles are set from SettingParas before their listeners are added, so this initial
        // sync does not fire the change callbacks or show the success alert.
        settingsToggles[0].isOn = SettingParas.isShowUnit;
        settingsToggles[1].isOn = SettingParas.isSexagesimalForAngle;
        // Exactly one of the decimal angle field and the Inputs1 group is active, matching the
        // stored angle mode.
        inputs[2].gameObject.SetActive(!SettingParas.isSexagesimalForAngle);
        transform_inputs1.gameObject.SetActive(SettingParas.isSexagesimalForAngle);
        settingsInput.text = "" + SettingParas.Decimal;
        settingsToggles[0].onValueChanged.AddListener(settingsToggles1Changed);
        settingsToggles[1].onValueChanged.AddListener(settingsToggles2Changed);
        settingsInput.onEndEdit.AddListener(settingsInputEnded);
    }

    void Update()
    {
        // Escape, which also reports the Android back key, behaves like the return button.
        if (Input.GetKeyDown(KeyCode.Escape)) returnBtnClicked();
    }

    void returnBtnClicked()
    {
        SceneManager.LoadScene("MainScene");
    }

    void helpBtnClicked()
    {
        GameObject helpImage = GameObject.Find("Canvas").transform.Find("HelpImage").gameObject;
        helpImage.SetActive(!helpImage.activeInHierarchy);
    }

    void settingsBtnClicked()
    {
        // Only ever shows the panel; a press while it is already open does nothing.
        if (!settingsContainer.gameObject.activeInHierarchy) settingsContainer.gameObject.SetActive(true);
    }

    void calculateBtnClicked()
    {
        // Each field that fails to parse becomes 0 and clears isAllSuccessParse, so the
        // calculation still runs. For example, an empty x field gives x = 0 and one alert after
        // all fields are read.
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

        double dAngle;
        // The stored mode flag decides where the angle is read from. In degree/minute/second mode,
        // the three parts are merged by Sexagesimal2Decimal before use.
        if (SettingParas.isSexagesimalForAngle)
        {
            double dAngleD, dAngleM, dAngleS;
            tempFlag = double.TryParse(inputs1[0].text, out dAngleD);
            if (!tempFlag)
            {
                dAngleD = 0;
                isAllSuccessParse = false;
            }
            tempFlag = double.TryParse(inputs1[1].text, out dAngleM);
            if (!tempFlag)
            {
                dAngleM = 0;
                isAllSuccessParse = false;
            }
            tempFlag = double.TryParse(inputs1[2].text, out dAngleS);
            if (!tempFlag)
            {
                dAngleS = 0;
                isAllSuccessParse = false;
            }
            dAngle = MathTools.Sexagesimal2Decimal(dAngleD, dAngleM, dAngleS);
        }
        else
        {
            tempFlag = double.TryParse(inputs[2].text, out dAngle);
            if (!tempFlag)
            {
                dAngle = 0;
                isAllSuccessParse = false;
            }
        }

        double d;
        tempFlag = double.TryParse(inputs[3].text, out d);
        if (!tempFlag)
        {
            d = 0;
            isAllSuccessParse = false;
        }
        if (!isAllSuccessParse) alertContainer.fadeText("有参数格式错误，\n自动处理为0");

        Coordinate tempCoor = CoorConversion.ForwardCalculate(new Coordinate(x, y), dAngle, d);

        string showStr = string.Empty;
        // The unit toggle only decides whether "m" follows each number; the blank lines separate X
        // and Y in the label.
        if (SettingParas.isShowUnit) showStr = "X=" + MathTools.Round(tempCoor.x) + "m" + "\n\n\nY=" + MathTools.Round(tempCoor.y) + "m" + "\n";
        else showStr = "X=" + MathTools.Round(tempCoor.x) + "\n\n\nY=" + MathTools.Round(tempCoor.y) + "\n";
        // DOTween animates the label text to showStr over one second.
        resultLb.DOText(showStr, 1);
    }

    void clearBtnClicked()
    {
        for(int i = 0; i < 4; i++)
        {
            // All four main fields are animated, including the angle field while it is hidden. The
            // degree/minute/second fields are animated only while that mode is on.
            inputs[i].transform.GetComponent<LabelCtrl>().playFadeAnimation();
        }
        if (SettingParas.isSexagesimalForAngle)
        {
            for (int i = 0; i < 3; i++)
            {
                inputs1[i].transform.GetComponent<LabelCtrl>().playFadeAnimation();
            }
        }
        resultLb.GetComponent<LabelCtrl>().playFadeAnimation2();
    }


    void settingsToggles1Changed(bool value)
    {
        SettingParas.isShowUnit = value;
        // Index 2, the angle field, is skipped, so its Label3 is never toggled.
        inputs[0].transform.Find("Label3").gameObject.SetActive(value);
        inputs[1].transform.Find("Label3").gameObject.SetActive(value);
        inputs[3].transform.Find("Label3").gameObject.SetActive(value);
        alertContainer.fadeText("参数设置成功");
    }
    void settingsToggles2Changed(bool value)
    {
        SettingParas.isSexagesimalForAngle = value;
        // Switching modes copies the angle into the newly shown fields so the value carries over.
        // Unparsable text becomes 0, because TryParse leaves its out value 0 on failure.
        if (value)
        {
            inputs[2].gameObject.SetActive(false);
            transform_inputs1.gameObject.SetActive(true);
            double dAngle = 0;
            double.TryParse(inputs[2].text, out dAngle);
            int[] ints = MathTools.Decimal2Sexagesimal(dAngle);
            for(int i = 0; i < 3; i++)
            {
                inputs1[i].text = "" + ints[i];
            }
        }
        else
        {
            inputs[2].gameObject.SetActive(true);
            transform_inputs1.gameObject.SetActive(false);
            double [] dAngles = new double[3];
            for (int i = 0; i < 3; i++)
            {
                // Unparsable degree, minute or second fields count as 0, and the merged decimal is
                // written back as text through RoundStr.
                double.TryParse(inputs1[i].text, out dAngles[i]);
            }
            inputs[2].text = MathTools.RoundStr(MathTools.Sexagesimal2Decimal(dAngles[0], dAngles[1], dAngles[2]));
        }
        alertContainer.fadeText("参数设置成功");
    }
    void settingsInputEnded(string valueStr)
    {
        int value = 0;
        // Text that is not an integer is ignored, leaving both the setting and the field as typed.
        // An integer outside 0 to 10, such as 11, shows an alert and puts the stored value back in
        // the field.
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
