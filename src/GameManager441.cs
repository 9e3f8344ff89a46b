/*
 * Computes one coordinate pair by backward intersection from three coordinate pairs and three
 * angles, then animates the result into resultLb. Start logs an analytics event, finds every
 * control by its path under the Canvas and registers the listeners. It then sets the controls from
 * the static SettingParas values, which the settings handlers later rewrite. Update blinks the
 * label tied to whichever field has focus, using one shared frame counter, and each end-edit
 * handler makes that label visible again. calculateBtnClicked reads whichever angle fields the
 * current sexagesimal setting shows and passes all values to IntersectLocation.BackwardIntersect.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using InterfaceClass;
using Algorithm;

public class GameManager441 : MonoBehaviour {
	//返回按钮
	private Button returnBtn;
	//设置按钮
	private Button settingsBtn;
	//设置Panel
	private Transform settingsContainer;
	//六个label字体元素
	private Text[] labels;
	//九个输入框
	private InputField[] inputs;
	//有些输入框需要转为六十进制才能输入
	private Transform transform_inputs1;
	/// <summary>
	/// Together with transform_inputs1, these are the parents of the three degree-style field
	/// groups, shown in place of inputs[6], inputs[7] and inputs[8] when
	/// SettingParas.isSexagesimalForAngle is true.
	/// </summary>
	private Transform transform_inputs2;
	private Transform transform_inputs3;

	/// <summary>
	/// Each array holds the three fields of one angle group, read in order as the x, y, z arguments
	/// of MathTools.Sexagesimal2Decimal; inputs1, inputs2 and inputs3 feed angles a, b and c.
	/// </summary>
	private InputField[] inputs1;
	private InputField[] inputs2;
	private InputField[] inputs3;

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
		Umeng.Analytics.Event("方向后方交会");


		// Every lookup below uses a fixed hierarchy path; if an object is renamed or moved, Find
		// returns null and Start throws at the next member access.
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
		//六个输入框附属的label
		Transform mainContainer = GameObject.Find ("Canvas/MainContainer").transform;
		labels = new Text[6];
		for (int i = 1; i <= 6; i++) {
			// labels[0..5] follow Label1..Label6; Update and the end-edit handlers tie each label
			// to its fields by these indices.
			labels [i - 1] = mainContainer.Find ("ShowImage/Label" + i).GetComponent<Text>();
		}
		Transform content = GameObject.Find ("Canvas/MainContainer/ScrollRect/Content/").transform;
		//九个输入框
		inputs = new InputField[9];
		for (int i = 1; i <= 9; i++) {
			inputs [i - 1] = content.Find ("Input" + i).GetComponent<InputField>();
		}
		transform_inputs1 = content.Find ("Inputs1");
		inputs1 = new InputField[3];
		for (int i = 1; i <= 3; i++) {
			inputs1[i-1] = content.Find ("Inputs1/Input"+i).GetComponent<InputField>();
		}
		transform_inputs2 = content.Find ("Inputs2");
		inputs2 = new InputField[3];
		for (int i = 1; i <= 3; i++) {
			inputs2[i-1] = content.Find ("Inputs2/Input"+i).GetComponent<InputField>();
		}
		transform_inputs3 = content.Find ("Inputs3");
		inputs3 = new InputField[3];
		for (int i = 1; i <= 3; i++) {
			inputs3[i-1] = content.Find ("Inputs3/Input"+i).GetComponent<InputField>();
		}
		//计算按钮
		calculateBtn = mainContainer.Find ("CalculateBtn").GetComponent<Button> ();
		//输出结果框
		resultLb = mainContainer.Find ("BottomContainer/Label1").GetComponent<Text> ();
		//清除按钮
		clearBtn = mainContainer.Find ("BottomContainer/Button").GetComponent<Button> ();

		// Both fields of a coordinate pair share one handler, so inputs 0/1, 2/3 and 4/5 restore
		// labels 0, 1 and 2; angle fields 6, 7 and 8 and their sexagesimal groups restore labels
		// 3, 4 and 5.
		inputs [0].onEndEdit.AddListener (input12Ended);
		inputs [1].onEndEdit.AddListener (input12Ended);
		inputs [2].onEndEdit.AddListener (input34Ended);
		inputs [3].onEndEdit.AddListener (input34Ended);
		inputs [4].onEndEdit.AddListener (input56Ended);
		inputs [5].onEndEdit.AddListener (input56Ended);
		inputs [6].onEndEdit.AddListener (input7Ended);
		inputs [7].onEndEdit.AddListener (input8Ended);
		inputs [8].onEndEdit.AddListener (input9Ended);
		for(int i=1;i<=3;i++){
			inputs1 [i - 1].onEndEdit.AddListener (input7Ended);
		}
		for(int i=1;i<=3;i++){
			inputs2 [i - 1].onEndEdit.AddListener (input8Ended);
		}
		for(int i=1;i<=3;i++){
			inputs3 [i - 1].onEndEdit.AddListener (input9Ended);
		}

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
		// The controls are set before the listeners are attached at the end of Start, so assigning
		// isOn here does not run the change handlers or show their alerts.
		settingsToggles [0].isOn = SettingParas.isShowUnit;
		settingsToggles [1].isOn = SettingParas.isSexagesimalForAngle;
		// Only one form of each angle is visible at a time: the single decimal fields in decimal
		// mode, the three-field groups in sexagesimal mode.
		inputs [6].gameObject.SetActive (!SettingParas.isSexagesimalForAngle);
		inputs [7].gameObject.SetActive (!SettingParas.isSexagesimalForAngle);
		inputs [8].gameObject.SetActive (!SettingParas.isSexagesimalForAngle);
		transform_inputs1.gameObject.SetActive (SettingParas.isSexagesimalForAngle);
		transform_inputs2.gameObject.SetActive (SettingParas.isSexagesimalForAngle);
		transform_inputs3.gameObject.SetActive (SettingParas.isSexagesimalForAngle);
		settingsInput.text = "" + SettingParas.Decimal;
		//设置项监听
		settingsToggles[0].onValueChanged.AddListener(settingsToggles1Changed);
		settingsToggles[1].onValueChanged.AddListener(settingsToggles2Changed);
		settingsInput.onEndEdit.AddListener(settingsInputEnded);
	}

	// Update is called once per frame
	void Update () {
		// Each call pairs a field index with the label it blinks. The counter time is shared by
		// all fields and advances once per frame while a field is focused, so it counts frames,
		// not seconds.
		onInputSelected (0, 0);
		onInputSelected (1, 0);
		onInputSelected (2, 1);
		onInputSelected (3, 1);
		onInputSelected (4, 2);
		onInputSelected (5, 2);
		onInputSelected (6, 3);
		onInputSelected (7, 4);
		onInputSelected (8, 5);
		// The sexagesimal groups repeat the same blink logic for labels 3, 4 and 5, because focus
		// on any of a group's three fields counts as editing that angle.
		for (int i = 0; i < 3; i++) {
			if (inputs1 [i].isFocused) {
				if (time > SettingParas.fadeTime) {
					time = 0;
					labels [3].gameObject.SetActive (!labels [3].gameObject.activeInHierarchy);
				} else {
					time++;
				}
			}
		}
		for (int i = 0; i < 3; i++) {
			if (inputs2 [i].isFocused) {
				if (time > SettingParas.fadeTime) {
					time = 0;
					labels [4].gameObject.SetActive (!labels [4].gameObject.activeInHierarchy);
				} else {
					time++;
				}
			}
		}
		for (int i = 0; i < 3; i++) {
			if (inputs3 [i].isFocused) {
				if (time > SettingParas.fadeTime) {
					time = 0;
					labels [5].gameObject.SetActive (!labels [5].gameObject.activeInHierarchy);
				} else {
					time++;
				}
			}
		}

		// Unity reports the Android back button as Escape, so both leave the screen the same way.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			returnBtnClicked ();
		}
	}
	/// <summary>
	/// Flips the label each time the shared counter passes SettingParas.fadeTime while the field is
	/// focused. Example: with fadeTime 30 and time starting at 0, thirty-one frames raise time to
	/// 31, the next frame toggles and resets it, so the label flips on every 32nd focused frame.
	/// </summary>
	void onInputSelected(int inputIndex,int labelIndex){
		if (inputs[inputIndex].isFocused) {
			if (time > SettingParas.fadeTime) {
				time = 0;
				labels[labelIndex].gameObject.SetActive (!labels[labelIndex].gameObject.activeInHierarchy);
			} else {
				time++;
			}
		}
	}
	/// <summary>
	/// The end-edit handlers force the label visible, so a blink cut off by losing focus never
	/// leaves it hidden; the typed text is not used.
	/// </summary>
	void input12Ended(string valueStr){
		labels [0].gameObject.SetActive(true);
	}
	void input34Ended(string valueStr){
		labels [1].gameObject.SetActive(true);
	}
	void input56Ended(string valueStr){
		labels [2].gameObject.SetActive(true);
	}
	void input7Ended(string valueStr){
		labels [3].gameObject.SetActive(true);
	}
	void input8Ended(string valueStr){
		labels [4].gameObject.SetActive(true);
	}
	void input9Ended(string valueStr){
		labels [5].gameObject.SetActive(true);
	}
	void returnBtnClicked(){
		SceneManager.LoadScene ("MainScene");
	}
	/// <summary>
	/// This only shows the settings panel; nothing in this class hides it again.
	/// </summary>
	void settingsBtnClicked(){
		if (!settingsContainer.gameObject.activeInHierarchy) {
			settingsContainer.gameObject.SetActive (true);
		}
	}
	/// <summary>
	/// A field that fails to parse becomes 0 and clears isDataOk, but the calculation still runs
	/// with that zero after the alert. Example: if inputs[3] holds "abc", B becomes (inputs[2], 0),
	/// the alert appears, and a result is still shown.
	/// </summary>
	void calculateBtnClicked(){
		bool isDataOk = true;
		//输入框的字符串转换为浮点数
		double valueDouble1;
		if (!double.TryParse (inputs [0].text, out valueDouble1)) {
			valueDouble1 = 0;
			isDataOk = false;
		}
		double valueDouble2;
		if (!double.TryParse (inputs [1].text, out valueDouble2)) {
			valueDouble2 = 0;
			isDataOk = false;
		}
		// Fields 0-1, 2-3 and 4-5 form A, B and P, each as (first field, second field).
		Coordinate A = new Coordinate(valueDouble1,valueDouble2);

		valueDouble1 = 0;
		valueDouble2 = 0;
		if (!double.TryParse (inputs [2].text, out valueDouble1)) {
			valueDouble1 = 0;
			isDataOk = false;
		}
		if (!double.TryParse (inputs [3].text, out valueDouble2)) {
			valueDouble2 = 0;
			isDataOk = false;
		}
		Coordinate B = new Coordinate(valueDouble1,valueDouble2);

		valueDouble1 = 0;
		valueDouble2 = 0;
		if (!double.TryParse (inputs [4].text, out valueDouble1)) {
			valueDouble1 = 0;
			isDataOk = false;
		}
		if (!double.TryParse (inputs [5].text, out valueDouble2)) {
			valueDouble2 = 0;
			isDataOk = false;
		}
		Coordinate P = new Coordinate(valueDouble1,valueDouble2);

		double a;
		// In sexagesimal mode each angle comes from its group's three fields through
		// Sexagesimal2Decimal; otherwise it comes from the single decimal field. Only the visible
		// form is read, so values left in the hidden form are ignored.
		if (SettingParas.isSexagesimalForAngle) {
			double x, y, z;
			if (!double.TryParse (inputs1 [0].text, out x)) {
				x = 0;
				isDataOk = false;
			}
			if (!double.TryParse (inputs1 [1].text, out y)) {
				y = 0;
				isDataOk = false;
			}
			if (!double.TryParse (inputs1 [2].text, out z)) {
				z = 0;
				isDataOk = false;
			}
			a = MathTools.Sexagesimal2Decimal (x, y, z);
		} else if (!double.TryParse (inputs [6].text, out a)) {
			a = 0;
			isDataOk = false;
		}
		double b;
		if (SettingParas.isSexagesimalForAngle) {
			double x, y, z;
			if (!double.TryParse (inputs2 [0].text, out x)) {
				x = 0;
				isDataOk = false;
			}
			if (!double.TryParse (inputs2 [1].text, out y)) {
				y = 0;
				isDataOk = false;
			}
			if (!double.TryParse (inputs2 [2].text, out z)) {
				z = 0;
				isDataOk = false;
			}
			b = MathTools.Sexagesimal2Decimal (x, y, z);
		} else if (!double.TryParse (inputs [7].text, out b)) {
			b = 0;
			isDataOk = false;
		}
		double c;
		if (SettingParas.isSexagesimalForAngle) {
			double x, y, z;
			if (!double.TryParse (inputs3 [0].text, out x)) {
				x = 0;
				isDataOk = false;
			}
			if (!double.TryParse (inputs3 [1].text, out y)) {
				y = 0;
				isDataOk = false;
			}
			if (!double.TryParse (inputs3 [2].text, out z)) {
				z = 0;
				isDataOk = false;
			}
			c = MathTools.Sexagesimal2Decimal (x, y, z);
		} else if (!double.TryParse (inputs [8].text, out c)) {
			c = 0;
			isDataOk = false;
		}

		//输入数据有问题，全为0
		if (!isDataOk) {
			// This alert only informs the user; execution continues into the calculation.
			alertContainer.fadeText ("有参数格式错误，\n自动处理为0");
		}

		//调用算法
		Coordinate result = IntersectLocation.BackwardIntersect(A,B,P,a,b,c);

		//返回结果至界面
		string resultStr = "";
		// Only the "m" suffix depends on isShowUnit; both branches round the same way through
		// MathTools.Round.
		if( SettingParas.isShowUnit){
			resultStr = "X="+ MathTools.Round(result.x)+ "m" + "\n\n\nY=" + MathTools.Round(result.y)+"m\n";
		}else{
			resultStr = "X="+ MathTools.Round(result.x) + "\n\n\nY=" + MathTools.Round(result.y)+"\n";
		}
		// DOText types the string into resultLb over one second.
		resultLb.DOText (resultStr, 1);

	}
	/// <summary>
	/// Each field must carry a LabelCtrl component, or GetComponent yields null and the call
	/// throws. The hidden decimal angle fields are faded in both modes; the three-field groups are
	/// faded only in sexagesimal mode.
	/// </summary>
	void clearBtnClicked(){
		//锁定的9个输入框
		for (int i = 0; i < 9; i++) {
			inputs [i].transform.GetComponent<LabelCtrl> ().playFadeAnimation ();
		}
		resultLb.GetComponent<LabelCtrl> ().playFadeAnimation2 ();
		//非锁定输入3个角度值
		if (SettingParas.isSexagesimalForAngle) {
			for (int i = 0; i < 3; i++) {
				inputs1 [i].transform.GetComponent<LabelCtrl> ().playFadeAnimation ();
				inputs2 [i].transform.GetComponent<LabelCtrl> ().playFadeAnimation ();
				inputs3 [i].transform.GetComponent<LabelCtrl> ().playFadeAnimation ();
			}
		}
	}
	/// <summary>
	/// Only the six coordinate fields get their Label3 child toggled; the angle fields are left
	/// unchanged.
	/// </summary>
	void settingsToggles1Changed(bool value){
		//参数设置：是否显示单位
		SettingParas.isShowUnit = value;
		inputs [0].transform.Find("Label3").gameObject.SetActive(value);
		inputs [1].transform.Find("Label3").gameObject.SetActive(value);
		inputs [2].transform.Find("Label3").gameObject.SetActive(value);
		inputs [3].transform.Find("Label3").gameObject.SetActive(value);
		inputs [4].transform.Find("Label3").gameObject.SetActive(value);
		inputs [5].transform.Find("Label3").gameObject.SetActive(value);
		alertContainer.fadeText ("参数设置成功");
	}
	/// <summary>
	/// Switching modes converts the angle already entered so it carries over to the form that
	/// becomes visible. Decimal to sexagesimal writes the three integers from Decimal2Sexagesimal
	/// into the group. The reverse parses the three fields and writes the rounded decimal angle
	/// back. A field that fails to parse is read as 0, since TryParse sets its out value to 0 on
	/// failure.
	/// </summary>
	void settingsToggles2Changed(bool value){
		//参数设置：是否采用六十进制
		SettingParas.isSexagesimalForAngle = value;
		if (value) {
			//true
			inputs [6].gameObject.SetActive (false);
			inputs [7].gameObject.SetActive (false);
			inputs [8].gameObject.SetActive (false);
			transform_inputs1.gameObject.SetActive (true);
			transform_inputs2.gameObject.SetActive (true);
			transform_inputs3.gameObject.SetActive (true);
			double a = 0;
			double.TryParse (inputs[6].text, out a);
			int[] angle = MathTools.Decimal2Sexagesimal (a);
			for (int i = 0; i < 3; i++) {
				inputs1 [i].text ="" + angle [i];
			}
			a = 0;
			double.TryParse (inputs[7].text, out a);
			angle = MathTools.Decimal2Sexagesimal (a);
			for (int i = 0; i < 3; i++) {
				inputs2 [i].text ="" + angle [i];
			}
			a = 0;
			double.TryParse (inputs[8].text, out a);
			angle = MathTools.Decimal2Sexagesimal (a);
			for (int i = 0; i < 3; i++) {
				inputs3 [i].text ="" + angle [i];
			}
		} else {
			//false  
			inputs [6].gameObject.SetActive (true);
			inputs [7].gameObject.SetActive (true);
			inputs [8].gameObject.SetActive (true);
			transform_inputs1.gameObject.SetActive (false);
			transform_inputs2.gameObject.SetActive (false);
			transform_inputs3.gameObject.SetActive (false);
			double[] data = new double[3];
			for (int i = 0; i < 3; i++) {
				double.TryParse (inputs1 [i].text, out data [i]);
			}
			inputs [6].text = MathTools.RoundStr(MathTools.Sexagesimal2Decimal (data[0], data[1], data[2]));
			data = new double[3];
			for (int i = 0; i < 3; i++) {
				double.TryParse (inputs2 [i].text, out data [i]);
			}
			inputs [7].text = MathTools.RoundStr(MathTools.Sexagesimal2Decimal (data[0], data[1], data[2]));
			data = new double[3];
			for (int i = 0; i < 3; i++) {
				double.TryParse (inputs3 [i].text, out data [i]);
			}
			inputs [8].text = MathTools.RoundStr(MathTools.Sexagesimal2Decimal (data[0], data[1], data[2]));
		}
		alertContainer.fadeText ("参数设置成功");
	}
	/// <summary>
	/// Integers from 0 to 10 are stored in SettingParas.Decimal. For example, "12" shows the limit
	/// alert and puts the current value back into the field. Text that is not an integer is
	/// ignored: no alert appears and the field keeps what was typed.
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
