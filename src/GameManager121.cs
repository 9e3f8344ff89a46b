/*
 * Drives a screen that reads two points from four input fields and passes them to
 * CoorConversion.BackwardCalculate. It then tweens the two returned values into a result label,
 * formatted according to the static SettingParas options. Start looks up every control by
 * hierarchy path, so the scene must match those names. The settings callbacks write SettingParas,
 * which calculateBtnClicked reads on each press. The angle mode here only changes how the result
 * is printed, since no angle is typed in.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using Algorithm;
using Umeng;
using InterfaceClass;

public class GameManager121 : MonoBehaviour {
    /// <summary>
    /// Input1..Input4 in the order x0, y0, x, y; the first two form the first point passed to
    /// BackwardCalculate.
    /// </summary>
    InputField[] inputs;
    Button calculateBtn, clearBtn;
    Text resultLb;
    Button returnBtn;
    Button helpBtn;
    Button settingsBtn;
    Transform settingsContainer;
    Toggle[] settingsToggles;
    InputField settingsInput;
    AlertContainer alertContainer;

    void Start()
    {
        Analytics.Event("坐标反算");

        Transform LogoContainerTf = GameObject.Find("Canvas/LogoContainer").transform;
        returnBtn = LogoContainerTf.Find("ReturnBtn").GetComponent<Button>();
        helpBtn = LogoContainerTf.Find("HelpBtn").GetComponent<Button>();
        settingsBtn = LogoContainerTf.Find("SettingsBtn").GetComponent<Button>();
        returnBtn.onClick.AddListener(returnBtnClicked);
        helpBtn.onClick.AddListener(helpBtnClicked);
        settingsBtn.onClick.AddListener(settingsBtnClicked);

        // Transform.Find reaches AlertContainer, SettingsContainer and HelpImage even when they
        // start inactive, which GameObject.Find would not.
        Transform alertParentTf = GameObject.Find("Canvas").transform.Find("AlertContainer").transform;
        alertContainer = new AlertContainer(alertParentTf);

        Transform mainCanvasTf = GameObject.Find("Canvas/MainContainer").transform;
        inputs = new InputField[4];
        for (int i = 1; i <= 4; i++)
            inputs[i - 1] = mainCanvasTf.Find("Input" + i).GetComponent<InputField>();

        calculateBtn = mainCanvasTf.Find("CalculateBtn").GetComponent<Button>();
        resultLb = mainCanvasTf.Find("BottomContainer/Label1").GetComponent<Text>();
        clearBtn = mainCanvasTf.Find("BottomContainer/Button").GetComponent<Button>();
        calculateBtn.onClick.AddListener(calculateBtnClicked);
        clearBtn.onClick.AddListener(clearBtnClicked);


        settingsContainer = GameObject.Find("Canvas").transform.Find("SettingsContainer");
        settingsToggles = new Toggle[2];
        for (int i = 1; i <= 2; i++) settingsToggles[i - 1] = settingsContainer.Find("Toggle" + i).GetComponent<Toggle>();
        settingsInput = settingsContainer.Find("Input").GetComponentInChildren<InputField>();

        // Values are pushed into the controls before listeners are attached, so the initial sync
        // does not trigger the callbacks or their alert.
        settingsToggles[0].isOn = SettingParas.isShowUnit;
        settingsToggles[1].isOn = SettingParas.isSexagesimalForAngle;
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
        helpImage.SetActive(!helpImage.activeInHierarchy);
    }

    void settingsBtnClicked()
    {
        if (!settingsContainer.gameObject.activeInHierarchy) settingsContainer.gameObject.SetActive(true);
    }


    void calculateBtnClicked()
    {
        // Any field that fails to parse becomes 0 and clears isAllSuccessParse; the calculation
        // still runs and one alert is shown. For example, "abc" in the x0 field is treated as x0 =
        // 0.
        bool isAllSuccessParse = true, tempFlag;

        double x0, y0, x, y;
        tempFlag = double.TryParse(inputs[0].text, out x0);
        if (!tempFlag)
        {
            x0 = 0;
            isAllSuccessParse = false;
        }
        tempFlag = double.TryParse(inputs[1].text, out y0);
        if (!tempFlag)
        {
            y0 = 0;
            isAllSuccessParse = false;
        }
        tempFlag = double.TryParse(inputs[2].text, out x);
        if (!tempFlag)
        {
            x = 0;
            isAllSuccessParse = false;
        }
        tempFlag = double.TryParse(inputs[3].text, out y);
        if (!tempFlag)
        {
            y = 0;
            isAllSuccessParse = false;
        }

        if (!isAllSuccessParse) alertContainer.fadeText("有参数格式错误，\n自动处理为0");

        // Element 0 of the returned array goes through the Rad2 angle conversions below; element 1
        // is printed on the distance line.
        double[] azimuthAndDistance = CoorConversion.BackwardCalculate(new Coordinate(x0, y0), new Coordinate(x, y));
        string showStr = "坐标方位角=";
        // In sexagesimal mode the angle is printed as three whole parts marked with °, ′ and ″.
        // Otherwise it is printed as one value rounded by RoundStr.
        if (SettingParas.isSexagesimalForAngle)
        {
            int[] tempDeg = MathTools.Rad2SexagesimalDeg(azimuthAndDistance[0]);
            showStr += tempDeg[0] + "°" + tempDeg[1] + "′" + tempDeg[2] + "″";
        }
        else
        {
            showStr += MathTools.RoundStr(MathTools.Rad2Deg(azimuthAndDistance[0]));
        }
        // Only the distance line gets the "m" suffix; the angle line is the same whatever the unit
        // toggle says.
        if (SettingParas.isShowUnit)
        {
            showStr += "\n\n\n两点距离=" + MathTools.Round(azimuthAndDistance[1]) + "m" + "\n";
        }
        else
        {
            showStr += "\n\n\n两点距离=" + MathTools.Round(azimuthAndDistance[1]) + "\n";
        }
        resultLb.DOText(showStr, 1);
    }

    void clearBtnClicked()
    {
        for (int i = 0; i < 4; i++)
        {
            inputs[i].transform.GetComponent<LabelCtrl>().playFadeAnimation();
        }
        resultLb.GetComponent<LabelCtrl>().playFadeAnimation2();
    }


    void settingsToggles1Changed(bool value)
    {
        SettingParas.isShowUnit = value;
        inputs[0].transform.Find("Label3").gameObject.SetActive(value);
        inputs[1].transform.Find("Label3").gameObject.SetActive(value);
        // Unlike the angle-input screens, all four fields here have their Label3 toggled.
        inputs[2].transform.Find("Label3").gameObject.SetActive(value);
        inputs[3].transform.Find("Label3").gameObject.SetActive(value);
        alertContainer.fadeText("参数设置成功");
    }
    void settingsToggles2Changed(bool value)
    {
        // Only the flag changes. The result label keeps its old format until the next calculate
        // press rebuilds it.
        SettingParas.isSexagesimalForAngle = value;
        alertContainer.fadeText("参数设置成功");
    }
    void settingsInputEnded(string valueStr)
    {
        int value = 0;
        // Non-integer text is ignored. An integer outside 0 to 10 shows an alert and restores the
        // stored value in the field.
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
