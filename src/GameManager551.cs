/*
 * Computes and shows the area of a quadrilateral from four typed vertex coordinates. Start finds
 * the scene's controls by hierarchy path, wires their handlers and loads the shared SettingParas
 * values into the settings panel. On calculate, the eight fields are read as four x,y pairs. Any
 * field that fails to parse becomes 0 and triggers a format alert. The points go to
 * AreaCalculation.Polygon, and the absolute value is rounded by MathTools, given an optional ㎡
 * suffix and typed into the result label. The settings handlers write straight back to the static
 * SettingParas, which other scenes and result rows also read.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Algorithm;
using InterfaceClass;
using Umeng;

/// <summary>
/// 已知四点坐标的任意四边形面积计算
/// </summary>
public class GameManager551 : MonoBehaviour
{
    private Button returnBtn;
    private Button helpBtn;

    private Button settingsBtn;
    private Transform settingsContainer;

    /// <summary>
    /// Scene order Input1..Input8; calculateBtnClicked reads index 2k as the x and 2k+1 as the y of
    /// vertex k.
    /// </summary>
    private InputField[] inputs;//8
    private Button calculateBtn;
    private Button clearBtn;
    private Text resultLb;

    private Toggle[] settingsToggles;
    private InputField settingsInput;

    private AlertContainer alertContainer;



    private void Start()
    {

        // Sends a Umeng analytics event each time this scene starts.
        Analytics.Event("任意四边形面积计算");

        Transform logoContainer = GameObject.Find("Canvas/LogoContainer").transform;
        this.returnBtn = logoContainer.Find("ReturnBtn").GetComponent<Button>();
        this.helpBtn = logoContainer.Find("HelpBtn").GetComponent<Button>();
        this.settingsBtn = logoContainer.Find("SettingsBtn").GetComponent<Button>();
        this.returnBtn.onClick.AddListener(returnBtnClicked);
        this.settingsBtn.onClick.AddListener(settingsBtnClicked);
        this.helpBtn.onClick.AddListener(helpBtnClicked);

        // Transform.Find is used because it also returns inactive children, which GameObject.Find
        // does not.
        Transform alertObjTransform = GameObject.Find("Canvas").transform.Find("AlertContainer").transform;
        this.alertContainer = new AlertContainer(alertObjTransform);

        Transform mainContainer = GameObject.Find("Canvas/MainContainer").transform;
        this.inputs = new InputField[8];
        for (int i = 1; i <= 8; i++)
        {
            this.inputs[i - 1] = mainContainer.Find("Input" + i).GetComponent<InputField>();
        }
        this.calculateBtn = mainContainer.Find("CalculateBtn").GetComponent<Button>();
        this.resultLb = mainContainer.Find("BottomContainer/Label1").GetComponent<Text>();
        this.clearBtn = mainContainer.Find("BottomContainer/Button").GetComponent<Button>();
        this.calculateBtn.onClick.AddListener(calculateBtnClicked);
        this.clearBtn.onClick.AddListener(clearBtnClicked);

        this.settingsContainer = GameObject.Find("Canvas").transform.Find("SettingsContainer");
        this.settingsToggles = new Toggle[2];
        for (int i = 1; i <= 2; i++)
        {
            this.settingsToggles[i - 1] = this.settingsContainer.Find("Toggle" + i).GetComponent<Toggle>();
        }
        this.settingsInput = this.settingsContainer.Find("Input").GetComponentInChildren<InputField>();

        // The controls are set from the shared settings before the listeners below are attached,
        // so loading the scene neither runs the handlers nor shows the success alert.
        this.settingsToggles[0].isOn = InterfaceClass.SettingParas.isShowUnit;
        this.settingsToggles[1].isOn = InterfaceClass.SettingParas.isSexagesimalForAngle;
        this.settingsInput.text = "" + InterfaceClass.SettingParas.Decimal;

        this.settingsToggles[0].onValueChanged.AddListener(settingsToggles1Changed);
        this.settingsToggles[1].onValueChanged.AddListener(settingsToggles2Changed);
        this.settingsInput.onEndEdit.AddListener(settingsInputEnded);

    }

    private void Update()
    {
        // Escape leaves the scene the same way as the return button.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            returnBtnClicked();
        }
    }


    private void returnBtnClicked()
    {
        SceneManager.LoadScene("MainScene");
    }
    private void helpBtnClicked()
    {
        // Looked up on each click and flipped, so one button both shows and hides the help image.
        GameObject helpImage = GameObject.Find("Canvas").transform.Find("HelpImage").gameObject;
        helpImage.SetActive(!helpImage.activeInHierarchy);
    }

    private void settingsBtnClicked()
    {
        // This only opens the panel and never hides it.
        if (!this.settingsContainer.gameObject.activeInHierarchy)
        {
            this.settingsContainer.gameObject.SetActive(true);
        }
    }

    private void calculateBtnClicked()
    {
        // Starts true and turns false as soon as any field fails to parse; false then shows the
        // format alert once.
        bool isEmpty = true;
        Coordinate[] coordinates = new Coordinate[4];
        double x, y;
        for (int i = 0; i < 4; i++)
        {
            // A failed parse, including an empty field, counts as 0, e.g. leaving every y blank
            // puts all four points on the x axis and gives area 0.
            if (!double.TryParse(this.inputs[i * 2].text, out x))
            {
                x = 0;
                isEmpty = false;
            }
            if (!double.TryParse(this.inputs[i * 2 + 1].text, out y))
            {
                y = 0;
                isEmpty = false;
            }
            coordinates[i] = new Coordinate(x, y);
        }

        if (!isEmpty)
        {
            this.alertContainer.fadeText("有参数格式错误，\n自动处理为0");
        }
        // Abs keeps the shown area non-negative whatever sign Polygon returns for the order the
        // vertices were typed in.
        double result = System.Math.Abs(AreaCalculation.Polygon(coordinates));

        string resultStr = string.Empty;
        if (InterfaceClass.SettingParas.isShowUnit)
        {
            resultStr = "S=" + MathTools.Round(result) + "㎡\n\n\n";

        }
        else
        {
            resultStr = "S=" + MathTools.Round(result) + "\n\n\n";
        }

        // DOText types the new string into the label over one second.
        this.resultLb.DOText(resultStr, 1);
    }

    private void clearBtnClicked()
    {
        for (int i = 0; i < 8; i++)
        {
            // Clearing is handed to LabelCtrl on each field and on the result label; this method
            // changes no text itself.
            this.inputs[i].transform.GetComponent<LabelCtrl>().playFadeAnimation();
        }
        this.resultLb.GetComponent<LabelCtrl>().playFadeAnimation2();

    }

    private void settingsToggles1Changed(bool value)
    {
        // Stores the flag, then shows or hides each field's Label3 child to match it.
        InterfaceClass.SettingParas.isShowUnit = value;
        for (int i = 0; i < 8; i++)
        {
            inputs[i].transform.Find("Label3").gameObject.SetActive(value);
        }
        this.alertContainer.fadeText("参数设置成功");
    }
    private void settingsToggles2Changed(bool value)
    {
        // Only stored; the area calculation in this scene does not read it.
        InterfaceClass.SettingParas.isSexagesimalForAngle = value;
        this.alertContainer.fadeText("参数设置成功");
    }
    private void settingsInputEnded(string valueStr)
    {
        int value = 0;
        // Text that is not an integer changes nothing and shows no alert; e.g. "3" is stored,
        // while "12" is rejected and the field reverts to the stored value.
        if (int.TryParse(valueStr, out value))
        {
            if (value >= 0 && value <= 10)
            {
                InterfaceClass.SettingParas.Decimal = value;
                this.alertContainer.fadeText("参数设置成功");
            }
            else
            {
                this.alertContainer.alertText("小数位限制在0~10");
                this.settingsInput.text = "" + InterfaceClass.SettingParas.Decimal;
            }
        }
    }
}
