/*
 * Runs a two-field area calculator scene. Start finds each UI element by its hierarchy path,
 * attaches the click, end-edit and value-changed handlers, and copies the static SettingParas
 * values into the settings panel. Each frame, Update blinks the label paired with a focused input
 * and returns to MainScene on Escape. Calculate parses both fields, passes them to
 * AreaCalculation.Sector1 and animates the rounded area into the bottom label. The settings
 * handlers write straight into SettingParas, so their changes outlive this component.
 */
using Algorithm;
using DG.Tweening;
using InterfaceClass;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager521:MonoBehaviour{

    private Button returnBtn;
    private Button settingsBtn;
    private Transform settingsContainer;

    private Text [] labels;
    private InputField [] inputs;
    private Button calculateBtn;
    private Button clearBtn;
    private Text resultLb;

    /// <summary>
    /// Counts frames, not seconds, because onInputSelected adds 1 per focused frame. Both inputs
    /// share this one counter, and it is not reset when focus moves, so the blink phase carries
    /// over from one field to the other.
    /// </summary>
    private float time;

    private Toggle [] settingsToggles;
    private InputField settingsInput;

    private AlertContainer alertContainer;

    // Use this for initialization
    void Start () {
        Umeng.Analytics.Event("扇形面积计算");
        //控制台
        Transform header = GameObject.Find("Canvas/LogoContainer").transform;
        returnBtn = header.Find("ReturnBtn").GetComponent<Button>();
        settingsBtn = header.Find("SettingsBtn").GetComponent<Button>();

        returnBtn.onClick.AddListener(returnBtnClicked);
        settingsBtn.onClick.AddListener(settingsBtnClicked);

        // GameObject.Find returns only active objects. The alert and settings panels are therefore
        // reached with Transform.Find under the Canvas, which also searches inactive children.
        Transform alertContainerTran = GameObject.Find("Canvas").transform.Find("AlertContainer").transform;
        alertContainer = new AlertContainer(alertContainerTran);
        //主界面
        Transform mainContainer = GameObject.Find("Canvas/MainContainer").transform;

        // Label1 and Label2 under ShowImage pair by index with Input1 and Input2, and the blink
        // and end-edit handlers rely on that pairing.
        labels = new Text[2];
        for(int i = 1; i <= 2; i++) {
            labels[i-1] = mainContainer.Find("ShowImage/Label" + i).GetComponent<Text>();
        }
        inputs = new InputField[2];
        for(int i = 1; i <= 2; i++) {
            inputs[i-1] = mainContainer.Find("Input" + i).GetComponent<InputField>();
        }

        calculateBtn = mainContainer.Find("CalculateBtn").GetComponent<Button>();
        resultLb = mainContainer.Find("BottomContainer/Label1").GetComponent<Text>();
        clearBtn = mainContainer.Find("BottomContainer/Button").GetComponent<Button>();

        // Ending an edit shows the paired label again, so a label that the blink left hidden does
        // not stay hidden once editing stops.
        inputs[0].onEndEdit.AddListener(input1Ended);
        inputs[1].onEndEdit.AddListener(input2Ended);

        calculateBtn.onClick.AddListener(calculateBtnClicked);
        clearBtn.onClick.AddListener(clearBtnClicked);
        //设置界面
        settingsContainer = GameObject.Find("Canvas").transform.Find("SettingsContainer");
        settingsToggles = new Toggle[2];
        for(int i = 1; i <= 2; i++) {
            settingsToggles[i-1] = settingsContainer.Find("Toggle" + i).GetComponent<Toggle>();
        }
        settingsInput = settingsContainer.Find("Input").GetComponentInChildren<InputField>();

        // These are set before the listeners below are attached, so this initial sync runs no
        // handler and shows no success message.
        settingsToggles[0].isOn = SettingParas.isShowUnit;
        settingsToggles[1].isOn = SettingParas.isSexagesimalForAngle;
        settingsInput.text = "" + SettingParas.Decimal;

        settingsToggles[0].onValueChanged.AddListener(settingsToggles1Changed);
        settingsToggles[1].onValueChanged.AddListener(settingsToggles2Changed);
        settingsInput.onEndEdit.AddListener(settingsInputEnded);
    }
	
	// Update is called once per frame
	void Update () {
        onInputSelected(0);
        onInputSelected(1);

        if(Input.GetKeyDown(KeyCode.Escape)) {
            returnBtnClicked();
        }
    }

    private void onInputSelected(int i) {
        if(inputs[i].isFocused) {
            // Worked case: if fadeTime were 30, time climbs from 0 to 31 over 31 focused frames,
            // and the 32nd frame flips the label and resets time. The label therefore toggles
            // every 32 focused frames.
            if(time > SettingParas.fadeTime) {//闪烁处理过程
                time = 0;

                labels[i].gameObject.SetActive(!labels[i].gameObject.activeInHierarchy);
            }
            else {
                time++;
            }
        }
    }

    private void input1Ended(string valueStr) {
        labels[0].gameObject.SetActive(true);
    }

    private void input2Ended(string valueStr) {
        labels[1].gameObject.SetActive(true);
    }

    private void returnBtnClicked() {
        SceneManager.LoadScene("MainScene");
    }

    private void settingsBtnClicked() {
        // This only opens the panel; a click while the panel is already shown does nothing.
        if(!settingsContainer.gameObject.activeInHierarchy) { //如果当前设置界面不可见
            settingsContainer.gameObject.SetActive(true);//打开界面
        }
    }

    private void calculateBtnClicked() {
        // isNumber gathers failures from both fields, so one alert covers either or both being
        // empty or non-numeric. TryParse reads numbers in the current culture's format.
        bool isNumber = true;

        double l;
        if(!double.TryParse(inputs[0].text, out l)) { //如果没有输入
            l = 0;
            isNumber = false;
        }

        double R;
        if(!double.TryParse(inputs[1].text, out R)) { //如果没有输入
            R = 0;
            isNumber = false;
        }
        //开始计算
        if(!isNumber) {
            alertContainer.alertText("参数无法构成扇形，\n请检查数据正确性");
            return;
        }

        // R goes first and l second, matching the order of AreaCalculation.Sector1's parameters.
        double result = AreaCalculation.Sector1(R, l);
        // Zero and negative values are not rejected here; any pair that parses reaches the
        // formula.
        string str = string.Empty;

        if(SettingParas.isShowUnit) {
            // The square-metre suffix is added only when isShowUnit is on. The precision shown
            // comes from MathTools.Round.
            str = "S=" + MathTools.Round(result) + "㎡\n\n\n";
        }
        else {
            str = "S=" + MathTools.Round(result) + "\n\n\n";
        }

        // DOText tweens the label toward str over one second instead of setting it at once.
        resultLb.DOText(str, 1.0f);
    }

    private void clearBtnClicked() {
        for(int i = 0; i < 2; i++) {
            // Each input and the result label carry a LabelCtrl, and this handler leaves the
            // visual reset to its fade animations.
            inputs[i].transform.GetComponent<LabelCtrl>().playFadeAnimation();
        }

        resultLb.GetComponent<LabelCtrl>().playFadeAnimation2();
    }

    private void settingsToggles1Changed(bool value) {
        SettingParas.isShowUnit = value;
        // Besides storing the flag, this shows or hides the Label3 child of each input to match
        // it.
        inputs[0].transform.Find("Label3").gameObject.SetActive(value);
        inputs[1].transform.Find("Label3").gameObject.SetActive(value);

        alertContainer.fadeText("参数设置成功");
    }

    private void settingsToggles2Changed(bool value) {
        SettingParas.isSexagesimalForAngle = value;

        alertContainer.fadeText("参数设置成功");
    }

    private void settingsInputEnded(string valueStr) {
        int value = 0;
        // Text that is not an integer is ignored silently and stays in the field. An integer
        // outside 0 to 10, such as 12, raises the alert and puts the stored Decimal back into the
        // field.
        if(int.TryParse(valueStr, out value)) {
            if(value >= 0 && value <= 10) {
                SettingParas.Decimal = value;

                alertContainer.fadeText("参数设置成功");
            }
            else {
                alertContainer.alertText("小数位限制在0~10");
                settingsInput.text = "" + SettingParas.Decimal;
            }
        }
    }
}
