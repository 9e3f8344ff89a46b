/*
 * Runs a one-screen coordinate conversion: it reads K's x and y, an angle beta and P's x and y
 * from input fields, passes them to CoorConversion.Earth2Building, and animates the converted Xp'
 * and Yp' into a result label. Start finds each UI element by its hierarchy path and wires the
 * buttons and settings controls, so the scene must contain those paths. The angle is typed either
 * into one decimal field or into degree, minute and second fields. The shared
 * SettingParas.isSexagesimalForAngle flag decides which form is used, and its settings toggle
 * swaps the visible form and carries the current value across. Unit display and decimal places are
 * also read from and written to SettingParas.
 */
using Algorithm;
using DG.Tweening;
using System;
using InterfaceClass;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

//坐标变换
public class GameManager141 : MonoBehaviour
{
    Button returnBtn;
    Button helpBtn;
    Button settingsBtn;

    Transform settingsContainer;

    Transform transform_inputs1;
    /// <summary>
    /// Five fields, in the order calculateBtnClicked reads them: K's x, K's y, the decimal angle,
    /// P's x and P's y.
    /// </summary>
    InputField[] inputs;
    /// <summary>
    /// Degree, minute and second fields under Inputs1, used in place of inputs[2] while the
    /// sexagesimal setting is on.
    /// </summary>
    InputField[] inputs_input3;
    Button calculateBtn;
    Button clearBtn;
    Text resultLb;

    Toggle[] settingsToggles;
    InputField settingsInput;

    AlertContainer alertContainer;

    void Start()
    {
        // Logs an analytics event each time the scene starts.
        Umeng.Analytics.Event("坐标变换2");

        Transform logoContainer = GameObject.Find("Canvas/LogoContainer").transform;
        returnBtn = logoContainer.Find("ReturnBtn").GetComponent<Button>();
        helpBtn = logoContainer.Find("HelpBtn").GetComponent<Button>();
        settingsBtn = logoContainer.Find("SettingsBtn").GetComponent<Button>();

        returnBtn.onClick.AddListener(returnBtnClicked);
        helpBtn.onClick.AddListener(helpBtnClicked);
        settingsBtn.onClick.AddListener(settingsBtnClicked);

        Transform alertContainerObj = GameObject.Find("Canvas").transform.Find("AlertContainer").transform;
        alertContainer = new AlertContainer(alertContainerObj);

        //主界面UI初始化
        Transform mainContainer = GameObject.Find("Canvas/MainContainer").transform;
        inputs = new InputField[5];
        for (int i = 1; i <= 5; i++)
        {
            inputs[i - 1] = mainContainer.Find("Input" + i).GetComponent<InputField>();
        }

        transform_inputs1 = mainContainer.Find("Inputs1");
        inputs_input3 = new InputField[3];
        for (int i = 1; i <= 3; i++)
        {
            inputs_input3[i - 1] = mainContainer.Find("Inputs1/Input" + i).GetComponent<InputField>();
        }

        calculateBtn = mainContainer.Find("CalculateBtn").GetComponent<Button>();
        resultLb = mainContainer.Find("BottomContainer/Label1").GetComponent<Text>();
        clearBtn = mainContainer.Find("BottomContainer/Button").GetComponent<Button>();

        calculateBtn.onClick.AddListener(calculateBtnClicked);
        clearBtn.onClick.AddListener(clearBtnClicked);
        //设置界面UI初始化
        settingsContainer = GameObject.Find("Canvas").transform.Find("SettingsContainer");
        settingsToggles = new Toggle[2];
        for (int i = 1; i <= 2; i++)
        {
            settingsToggles[i - 1] = settingsContainer.Find("Toggle" + i).GetComponent<Toggle>();
        }

        settingsInput = settingsContainer.Find("Input").GetComponentInChildren<InputField>();

        // Controls are synced to SettingParas before any listener is attached, so setting isOn
        // here runs no handler and shows no alert.
        settingsToggles[0].isOn = SettingParas.isShowUnit;
        settingsToggles[1].isOn = SettingParas.isSexagesimalForAngle;
        // Only one angle form is visible at a time: either the single decimal field or the
        // three-part group.
        inputs[2].gameObject.SetActive(!SettingParas.isSexagesimalForAngle);
        transform_inputs1.gameObject.SetActive(SettingParas.isSexagesimalForAngle);
        settingsInput.text = "" + SettingParas.Decimal;

        settingsToggles[0].onValueChanged.AddListener(settingsToggles1Changed);
        settingsToggles[1].onValueChanged.AddListener(settingsToggles2Changed);
        settingsInput.onEndEdit.AddListener(settingsInputEnded);
    }

    void Update()
    {
        // Escape, which Unity also reports for the Android back button, leaves the scene the same
        // way the return button does.
        if (Input.GetKeyDown("escape"))
        {
            returnBtnClicked();
        }
    }

    void returnBtnClicked()  //按下返回键
    {
        SceneManager.LoadScene("MainScene");
    }

    void helpBtnClicked()    //按下帮助键
    {
        Transform helpImage = GameObject.Find("Canvas").transform.Find("HelpImage");
        // Each press flips the help image's visibility.
        helpImage.gameObject.SetActive(!helpImage.gameObject.activeInHierarchy);
    }

    void settingsBtnClicked()//按下参数设置键
    {
        // This only opens the panel; pressing again while it is open does nothing here.
        if (!settingsContainer.gameObject.activeInHierarchy)
        {
            settingsContainer.gameObject.SetActive(true);
        }
    }

    void calculateBtnClicked()   //按下计算键
    {
        bool isAllSuccessParse = true;
        double x_K;
        // An unparsable field is taken as 0 and clears isAllSuccessParse, so one alert covers all
        // bad fields and the calculation still runs with the zeros.
        if (!double.TryParse(inputs[0].text, out x_K))
        {
            x_K = 0;
            isAllSuccessParse = false;
        }

        double y_K;
        if (!double.TryParse(inputs[1].text, out y_K))
        {
            y_K = 0;
            isAllSuccessParse = false;
        }

        double beta;
        // The angle is read from whichever form the current setting selects, so text left in the
        // hidden form is ignored.
        if (SettingParas.isSexagesimalForAngle)
        {
            double deg, min, sec;
            if (!double.TryParse(inputs_input3[0].text, out deg))
            {
                deg = 0;
                isAllSuccessParse = false;
            }
            if (!double.TryParse(inputs_input3[1].text, out min))
            {
                min = 0;
                isAllSuccessParse = false;
            }
            if (!double.TryParse(inputs_input3[2].text, out sec))
            {
                sec = 0;
                isAllSuccessParse = false;
            }

            // The three parts are combined into one decimal value through MathTools before the
            // conversion.
            beta = MathTools.Sexagesimal2Decimal(deg, min, sec);
        }
        else
        {
            if (!double.TryParse(inputs[2].text, out beta))
            {
                beta = 0;
                isAllSuccessParse = false;
            }
        }

        double x_p;
        if (!double.TryParse(inputs[3].text, out x_p))
        {
            x_p = 0;
            isAllSuccessParse = false;
        }

        double y_p;
        if (!double.TryParse(inputs[4].text, out y_p))
        {
            y_p = 0;
            isAllSuccessParse = false;
        }

        if (!isAllSuccessParse)
        {
            alertContainer.fadeText("有参数格式错误，\n自动处理为0");
        }

        // K and P are each packed into a Coordinate, and beta is passed in the decimal form
        // produced above.
        Coordinate result = CoorConversion.Earth2Building(new Coordinate(x_K, y_K), new Coordinate(x_p, y_p), beta);
        string resultTxt = "";
        // The two branches differ only in the m suffix after each rounded value.
        if (SettingParas.isShowUnit)
        {
            resultTxt = "Xp'=" + MathTools.Round(result.x) + "m\n\n\nYp'=" + MathTools.Round(result.y) + "m\n";
        }
        else
        {
            resultTxt = "Xp'=" + MathTools.Round(result.x) + "\n\n\nYp'=" + MathTools.Round(result.y) + "\n";
        }
        // DOTween's DOText animates the label to the new text over one second.
        resultLb.DOText(resultTxt, 1);
    }

    void clearBtnClicked()   //按下清空键
    {
        // Runs the LabelCtrl fade on all five main fields, including inputs[2] even while it is
        // hidden.
        for (int i = 0; i < 5; i++)
        {
            inputs[i].transform.GetComponent<LabelCtrl>().playFadeAnimation();
        }
        // The three-part fields are animated only when they are the visible angle form.
        if (SettingParas.isSexagesimalForAngle)
        {
            for (int i = 0; i < 3; i++)
            {
                inputs_input3[i].transform.GetComponent<LabelCtrl>().playFadeAnimation();
            }
        }
        // The result label uses the second LabelCtrl animation.
        resultLb.GetComponent<LabelCtrl>().playFadeAnimation2();
    }

    /// <summary>
    /// 启用/禁用单位
    /// </summary>
    void settingsToggles1Changed(bool value)
    {
        SettingParas.isShowUnit = value;

        // Only the four length fields have their Label3 unit label switched; inputs[2] holds the
        // angle and is left alone.
        inputs[0].transform.Find("Label3").gameObject.SetActive(value);
        inputs[1].transform.Find("Label3").gameObject.SetActive(value);
        inputs[3].transform.Find("Label3").gameObject.SetActive(value);
        inputs[4].transform.Find("Label3").gameObject.SetActive(value);
        alertContainer.fadeText("参数设置成功");
    }

    /// <summary>
    /// 启用/禁用度分秒
    /// </summary>
    void settingsToggles2Changed(bool value)
    {
        SettingParas.isSexagesimalForAngle = value;

        // Switching forms carries the current angle over, so the user does not have to type it
        // again.
        if (value)
        {
            inputs[2].gameObject.SetActive(false);

            transform_inputs1.gameObject.SetActive(true);

            //将小数转换为度分秒形式
            double beta = 0;
            // TryParse leaves beta at 0 when the field is empty or unparsable, so all three parts
            // then come out from 0.
            double.TryParse(inputs[2].text, out beta);
            int[] beta_sexag = MathTools.Decimal2Sexagesimal(beta);
            for (int i = 0; i < 3; i++)
            {
                // Element i goes into the i-th field, which calculateBtnClicked reads as degree,
                // minute and second in that order.
                inputs_input3[i].text = "" + beta_sexag[i];
            }
        }
        else
        {
            inputs[2].gameObject.SetActive(true);

            transform_inputs1.gameObject.SetActive(false);

            //将度分秒转换为小数形式
            double[] beta_sexag = new double[3];
            for (int i = 0; i < 3; i++)
            {
                // Any part that fails to parse counts as 0.
                double.TryParse(inputs_input3[i].text, out beta_sexag[i]);
            }
            // The combined value is formatted by MathTools.RoundStr before it is written back into
            // the decimal field.
            inputs[2].text = MathTools.RoundStr(MathTools.Sexagesimal2Decimal(beta_sexag[0], beta_sexag[1], beta_sexag[2]));
        }
        alertContainer.fadeText("参数设置成功");
    }

    /// <summary>
    /// 更改设置的小数位
    /// </summary>
    void settingsInputEnded(string valueStr)
    {
        int value = 0;
        // Text that is not an integer is ignored without a message, and the stored value stays as
        // it was.
        if (int.TryParse(valueStr, out value))
        {
            // The accepted range is 0 to 10 inclusive. For example, 12 shows the limit alert and
            // the field is reset to the stored value.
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
