/*
 * Computes a triangle's area from three side lengths typed into three fields and animates the
 * result into resultLb. Start logs an analytics event, finds the controls by their Canvas paths,
 * registers listeners and loads the settings controls from the static SettingParas, which the
 * settings handlers also write. Update blinks the label of the focused field using one shared
 * frame counter, and each end-edit handler makes that label visible again. calculateBtnClicked
 * stops with an alert when a side fails to parse or AreaCalculation.isTriangle rejects the three
 * sides; otherwise it calls AreaCalculation.Triangle.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using InterfaceClass;
using Algorithm;

public class GameManager511 : MonoBehaviour {
	//返回按钮
	private Button returnBtn;
	//设置按钮
	private Button settingsBtn;
	//设置Panel
	private Transform settingsContainer;
	//三个label字体元素
	private Text[] labels;
	//三个输入框
	private InputField[] inputs;


	//结果计算
	private Button calculateBtn;
	//清除按钮
	private Button clearBtn;
	//输出结果框
	private Text resultLb;
	//闪烁动画部分用到的时间变量
	private float time;
	//设置项的控件
	//2个单选框,1个输入框
	private Toggle[] settingsToggles;
	private InputField settingsInput;
	//alert
	private AlertContainer alertContainer;
	// Use this for initialization
	void Start () {
		
		//在友盟统计中产生一个Event事件
		Umeng.Analytics.Event("三角形面积计算");
		
		
		// These lookups use fixed hierarchy paths; a renamed or moved object makes Find return
		// null and Start throws at the next member access.
		Transform logoContainer = GameObject.Find("Canvas/LogoContainer").transform;
		//找到返回按钮并注册监听事件
		returnBtn = logoContainer.Find("ReturnBtn").GetComponent<Button> ();
		//找到设置按钮并注册监听事件
		settingsBtn = logoContainer.Find("SettingsBtn").GetComponent<Button> ();
		returnBtn.onClick.AddListener (returnBtnClicked);
		settingsBtn.onClick.AddListener (settingsBtnClicked);
		
		//alert 容器
		Transform alertContainerTransform = GameObject.Find ("Canvas").transform.Find ("AlertContainer").transform;
		alertContainer = new AlertContainer (alertContainerTransform);
		
		//注册每个输入框里文字改变的监听
		//三个输入框附属的label
		Transform mainContainer = GameObject.Find ("Canvas/MainContainer").transform;
		labels = new Text[3];
		for (int i = 1; i <= 3; i++) {
			labels [i - 1] = mainContainer.Find ("ShowImage/Label" + i).GetComponent<Text>();
		}
		//三个输入框
		inputs = new InputField[3];
		for (int i = 1; i <= 3; i++) {
			inputs [i - 1] = mainContainer.Find ("Input" + i).GetComponent<InputField>();
		}

		//计算按钮
		calculateBtn = mainContainer.Find ("CalculateBtn").GetComponent<Button> ();
		//输出结果框
		resultLb = mainContainer.Find ("BottomContainer/Label1").GetComponent<Text> ();
		//清除按钮
		clearBtn = mainContainer.Find ("BottomContainer/Button").GetComponent<Button> ();
		
		inputs [0].onEndEdit.AddListener (input1Ended);
		inputs [1].onEndEdit.AddListener (input2Ended);
		inputs [2].onEndEdit.AddListener (input3Ended);
		
		//按钮的监听
		calculateBtn.onClick.AddListener (calculateBtnClicked);
		clearBtn.onClick.AddListener (clearBtnClicked);
		
		//设置项初始化
		settingsContainer = GameObject.Find ("Canvas").transform.Find ("SettingsContainer");
		settingsToggles = new Toggle[2];
		for (int i = 1; i <= 2; i++) {
			settingsToggles [i - 1] = settingsContainer.Find ("Toggle" + i).GetComponent<Toggle> ();
		}
		settingsInput = settingsContainer.Find("Input").GetComponentInChildren<InputField> ();
		settingsToggles [0].isOn = SettingParas.isShowUnit;
		// The controls are set before their listeners are attached, so this does not trigger the
		// handlers or their alerts.
		settingsToggles [1].isOn = SettingParas.isSexagesimalForAngle;
		settingsInput.text = "" + SettingParas.Decimal;
		//设置项监听
		settingsToggles[0].onValueChanged.AddListener(settingsToggles1Changed);
		settingsToggles[1].onValueChanged.AddListener(settingsToggles2Changed);
		settingsInput.onEndEdit.AddListener(settingsInputEnded);
	}
	
	// Update is called once per frame
	void Update () {
		onInputSelected (0);
		onInputSelected (1);
		onInputSelected (2);

		if (Input.GetKeyDown (KeyCode.Escape)) {
			returnBtnClicked ();
		}
	}
	/// <summary>
	/// Field i blinks label i directly. The time counter is shared by all three fields and advances
	/// once per frame while a field has focus.
	/// </summary>
	void onInputSelected(int i){
		if (inputs[i].isFocused) {
			if (time > SettingParas.fadeTime) {
				time = 0;
				labels[i].gameObject.SetActive (!labels[i].gameObject.activeInHierarchy);
			} else {
				time++;
			}
		}
	}
	void input1Ended(string valueStr){
		labels [0].gameObject.SetActive(true);
	}
	void input2Ended(string valueStr){
		labels [1].gameObject.SetActive(true);
	}
	void input3Ended(string valueStr){
		labels [2].gameObject.SetActive(true);
	}
	void returnBtnClicked(){
		SceneManager.LoadScene ("MainScene");
	}
	void settingsBtnClicked(){
		if (!settingsContainer.gameObject.activeInHierarchy) {
			settingsContainer.gameObject.SetActive (true);
		}
	}
	/// <summary>
	/// A side that fails to parse becomes 0 and clears isDataOk. isTriangle is still checked, and
	/// either failure leads to the same alert and an early return.
	/// </summary>
	void calculateBtnClicked(){
		bool isDataOk = true;
		double a;
		if (!double.TryParse (inputs [0].text, out a)) {
			a = 0;
			isDataOk = false;
		}
		double b;
		if (!double.TryParse (inputs [1].text, out b)) {
			b = 0;
			isDataOk = false;
		}
		double c;
		if (!double.TryParse (inputs [2].text, out c)) {
			c = 0;
			isDataOk = false;
		}

		//输入数据三边不能构成三角形
		if (!AreaCalculation.isTriangle(a,b,c)) {
			isDataOk = false;
		}
		//输入数据有问题
		if (!isDataOk) {
			// The alert stops the run: no area is computed, and the last result stays.
			alertContainer.alertText ("参数无法构成三角形，\n请检查数据正确性");
			return;
		}

		double S = AreaCalculation.Triangle (a, b, c);

		//返回结果至界面
		string resultStr = "";
		// Only the ㎡ suffix depends on isShowUnit; the rounding is the same in both branches.
		if( SettingParas.isShowUnit){
			resultStr = "S="+MathTools.Round( S) + "㎡" + "\n\n\n";
		}else{
			resultStr = "S="+MathTools.Round( S)  + "\n\n\n";
		}
		resultLb.DOText (resultStr, 1);
		
	}
	/// <summary>
	/// Fades the three side fields and the result label through their LabelCtrl components; each
	/// must carry one, or GetComponent yields null and the call throws.
	/// </summary>
	void clearBtnClicked(){
		//锁定的3个输入框
		for (int i = 0; i < 3; i++) {
			inputs [i].transform.GetComponent<LabelCtrl> ().playFadeAnimation ();
		}
		resultLb.GetComponent<LabelCtrl> ().playFadeAnimation2 ();
		
	}
	void settingsToggles1Changed(bool value){
		//参数设置：是否显示单位
		SettingParas.isShowUnit = value;
		// Each side field's Label3 child is shown or hidden to match the unit setting.
		inputs [0].transform.Find("Label3").gameObject.SetActive(value);
		inputs [1].transform.Find("Label3").gameObject.SetActive(value);
		inputs [2].transform.Find("Label3").gameObject.SetActive(value);
		alertContainer.fadeText ("参数设置成功");
	}
	/// <summary>
	/// This screen has no angle fields, so it only stores the shared flag that other screens read.
	/// </summary>
	void settingsToggles2Changed(bool value){
		//参数设置：是否采用六十进制
		SettingParas.isSexagesimalForAngle = value;
		alertContainer.fadeText ("参数设置成功");
	}
	/// <summary>
	/// Integers from 0 to 10 are stored in SettingParas.Decimal. An out-of-range value shows the
	/// limit alert and puts the current value back into the field. Text that is not an integer is
	/// ignored without an alert.
	/// </summary>
	void settingsInputEnded(string valueStr){
		//参数设置：保留小数位
		int value = 0;
		if (int.TryParse (valueStr, out value)){
			if (value >= 0 && value <= 10) {
				SettingParas.Decimal = value;
				alertContainer.fadeText ("参数设置成功");
			} else {
				alertContainer.alertText ("小数位限制在0~10");
				settingsInput.text = "" + SettingParas.Decimal;
			}
		} 
	}
}
