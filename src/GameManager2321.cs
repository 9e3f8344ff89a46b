/*
 * Runs a Unity scene for a traverse calculation of route type SingleConnexio. The user enters data
 * for a list of traverse points, presses calculate, and sees the results in either a compact or an
 * expanded result list. Start looks up every UI object by hierarchy path, creates the initial
 * point items, wires all listeners, and registers sprites, the point list, the vertical content
 * and the alert window with the static TraverseHItem and TraverseVItems types. The mode field
 * tracks the current view; setSceneMode, shrinkBtnClicked and extendBtnClicked decide which of the
 * three vertical contents is shown and which listener the bottom button carries. Settings handlers
 * write to SettingParas and rebuild whichever result list is on screen.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using Algorithm;
using InterfaceClass;
public class GameManager2321 : MonoBehaviour {

	/// <summary>
	/// Indices used here: 0 and 1 go to TraverseVItems, 2 is the add icon, 3 is shown in the
	/// compact result view and 4 in the expanded view.
	/// </summary>
	public Sprite[] sprites;
	/// <summary>
	/// Selects which vertical content is shown and how the return button, the Escape key and the
	/// settings handlers behave.
	/// </summary>
	public SceneMode mode = SceneMode.InputData;

	private Button returnBtn;
	private Button helpBtn;
	private Button settingsBtn;
	private Transform settingsContainer;

	private ScrollRect scrollRect;
	private Scrollbar horizontalBar;
	/// <summary>
	/// Content1 holds the point input form, Content2 the compact results and Content3 the expanded
	/// results; only one is active at a time.
	/// </summary>
	private RectTransform verticalContent1;
	private RectTransform verticalContent2;
	private RectTransform verticalContent3;
	/// <summary>
	/// Holds one toggle item per traverse point, in the same order as hItems.
	/// </summary>
	private Transform horizontalContent;

	private Button calculateBtn;
	private Button addBtn;
	private Image addBtnImage;
	private Text resultLb;

	private Text traverseAngleLb;

	private Toggle[] settingsToggles;
	private InputField[] settingsInputs;

	private AlertContainer alertContainer;
	private AlertWindow alertWindow;

	private TraverseCalculation cal;
	private double[] outputs;

	private List<TraverseHItem> hItems = new List<TraverseHItem>();


	/// <summary>
	/// Shared static selection owned by TraverseHItem, so it may be null when no point is selected.
	/// </summary>
	TraverseVItems currentVItems {
		get { return TraverseHItem.currentVItems; }
	}
	int pointsCount {
		get { return hItems.Count; }
	}

	// Use this for initialization
	void Start () {
		Umeng.Analytics.Event("单定向附合导线");
		TraverseVItems.setSprites(sprites[0], sprites[1]);
		// The list is handed over while still empty; the items are added to it just below.
		TraverseVItems.setHItems(hItems);

		var logoContainer = GameObject.Find("Canvas/LogoContainer").transform;
		returnBtn = logoContainer.Find("ReturnBtn").GetComponent<Button>();
		helpBtn = logoContainer.Find("HelpBtn").GetComponent<Button>();
		settingsBtn = logoContainer.Find("SettingsBtn").GetComponent<Button>();
		returnBtn.onClick.AddListener(returnBtnClicked);
		helpBtn.onClick.AddListener(helpBtnClicked);
		settingsBtn.onClick.AddListener(settingsBtnClicked);
		
		var alertContainerTrans = GameObject.Find("Canvas").transform.Find("AlertContainer").transform;
		alertContainer = new AlertContainer(alertContainerTrans);
			
		var mainContainer = GameObject.Find("Canvas/MainContainer").transform;
		scrollRect = mainContainer.Find("ScrollRect").GetComponent<ScrollRect>();
		horizontalBar = mainContainer.Find("HorizontalBar").GetComponent<Scrollbar>();
		verticalContent1 = mainContainer.Find("ScrollRect/Content1").transform as RectTransform;
		verticalContent2 = mainContainer.Find("ScrollRect/Content2").transform as RectTransform;
		verticalContent3 = mainContainer.Find("ScrollRect/Content3").transform as RectTransform;
		TraverseHItem.setVerticalContent(verticalContent1);

		horizontalContent = mainContainer.Find("BottomContainer/ScrollRect/Content").transform as RectTransform;
		calculateBtn = mainContainer.Find("CalculateBtn").GetComponent<Button>();

		addBtn = mainContainer.Find("BottomContainer/Button").GetComponent<Button>();
		addBtnImage = mainContainer.Find("BottomContainer/Button/Image").GetComponent<Image>();
		resultLb = mainContainer.Find("BottomContainer/ResultLb").GetComponent<Text>();
		traverseAngleLb = verticalContent3.Find("SmallTitle/Label2").GetComponent<Text>();

		if (SettingParas.isTraverseLeft) {
			traverseAngleLb.text = "转折角(左)";
		}
		else {
			traverseAngleLb.text = "转折角(右)";
		}

		// Four points are created, and only the first gets vertical items. Later points are always
		// inserted before the last one.
		var item = new TraverseHItem(1, addHorizontalItem());
		hItems.Add(item);
		item.addVItems(1);

		item = new TraverseHItem(2, addHorizontalItem());
		hItems.Add(item);

		item = new TraverseHItem(3, addHorizontalItem());
		hItems.Add(item);

		item = new TraverseHItem(9, addHorizontalItem());
		hItems.Add(item);



		calculateBtn.onClick.AddListener(calculateBtnClicked);
		addBtn.onClick.AddListener(addBtnClicked);



		settingsContainer = GameObject.Find("Canvas").transform.Find("SettingsContainer");
		settingsToggles = new Toggle[3];
		for (int i = 1; i <= 3; ++i) {
			settingsToggles[i-1] = settingsContainer.Find("Toggle"+i).GetComponent<Toggle>();
		}

		settingsInputs = new InputField[3];
		for (int i = 1; i <= 3; ++i) {
			settingsInputs[i-1] = settingsContainer.Find("Input"+i).GetComponentInChildren<InputField>();
		}



		// Fields are filled before the listeners are attached, so these assignments do not fire
		// the change handlers.
		settingsToggles[0].isOn = SettingParas.isShowUnit;
		settingsToggles[1].isOn = SettingParas.isSexagesimalForAngle;
		settingsToggles[2].isOn = SettingParas.isTraverseLeft;
		
		settingsInputs[0].text = ""+SettingParas.Decimal;
		settingsInputs[1].text = ""+SettingParas.fb_allow;
		settingsInputs[2].text = ""+SettingParas.T_allow;

		settingsToggles[0].onValueChanged.AddListener(settingsToggles1Changed);
		settingsToggles[1].onValueChanged.AddListener(settingsToggles2Changed);
		settingsToggles[2].onValueChanged.AddListener(settingsToggles3Changed);
		
		settingsInputs[0].onEndEdit.AddListener(settingsInputs1Ended);
		settingsInputs[1].onEndEdit.AddListener(settingsInputs2Ended);
		settingsInputs[2].onEndEdit.AddListener(settingsInputs3Ended);
		
		var alertWindowTrans = GameObject.Find("Canvas").transform.Find("AlertWindow");
		var alertCover = GameObject.Find("Canvas").transform.Find("AlertCover").gameObject;
		alertWindow = new AlertWindow(alertCover, alertWindowTrans);
		// Confirming the alert deletes whichever point is currently selected.
		alertWindow.confirmBtn.onClick.AddListener(deleteCurrentHItem);

		TraverseHItem.setAlertWindow(alertWindow);

	}





	// Update is called once per frame
	void Update () {
		// Escape behaves like the return button on the logo bar.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			returnBtnClicked();			
		}
		
	}
	
	/// <summary>
	/// From input mode this leaves for MainScene; from either result view it returns to data input.
	/// </summary>
	void returnBtnClicked() {
		if (mode == SceneMode.InputData) {
			SceneManager.LoadScene("MainScene");
		}
		else {
			setSceneMode(SceneMode.InputData);
		}
	}
	
	void helpBtnClicked() {
		var helpImage = GameObject.Find("Canvas").transform.Find("HelpImage").gameObject;
		helpImage.SetActive(!helpImage.activeInHierarchy);
	}
	
	void settingsBtnClicked() {
		if (!settingsContainer.gameObject.activeInHierarchy) {
			settingsContainer.gameObject.SetActive(true);
		}
	}


	void calculateBtnClicked() {
		// Writes the values currently shown in the form into the selected point before the points
		// are gathered. Without this, the latest edits would not be included in the calculation.
		currentVItems.setTraversePoint();
		
		int iCount = hItems.Count;
		var points = new TraversePoint[iCount];
		for (int i = 0; i < iCount; ++i) {
			points[i] = hItems[i].point;
		}
		
		// Results are read by index in outputResultLb: 0 total length, 1 to 3 the closures fx, fy
		// and f, and 4 the relative closure T.
		cal = new TraverseCalculation(TraverseRouteType.SingleConnexio, points, SettingParas.isTraverseLeft);
		outputs = cal.calculate();
		
		setSceneMode(SceneMode.SmallResultOutput);
	}


	void addBtnClicked() {
		var item = new TraverseHItem(3, addHorizontalItem());
		// Inserts before the current last point, so the final point keeps its place. For example,
		// with 4 points the new item goes to index 3 and the old last moves to index 4.
		hItems.Insert(pointsCount-1, item);
		item.toggle.transform.SetSiblingIndex(pointsCount-1);
		item.toggle.isOn = true;
		
		// Above five points the strip is widened. With 6 points, count is 1 and the inset width is
		// 180 + Screen.width − 160. The sizeDelta line then sets the final size to 180 × 6 = 1080
		// wide and 210 high.
		if (pointsCount > 5) {
			var count = pointsCount - 5;
			var tf = horizontalContent as RectTransform;
			const float width = 180;
			float newWidth = width*count + (Screen.width - 160);
			tf.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, newWidth);
			tf.sizeDelta = new Vector2(width*pointsCount, 210);
			
		}
		
	}

	/// <summary>
	/// Switches to the expanded result view and rebinds the bottom button so its next click shrinks
	/// back.
	/// </summary>
	void extendBtnClicked() {

		mode = SceneMode.BigResultOutput;
		addBtnImage.sprite = sprites[4];
		addBtn.onClick.RemoveAllListeners();
		addBtn.onClick.AddListener(shrinkBtnClicked);
		
		horizontalBar.gameObject.SetActive(true);

		// The input form and the compact list are cleared before the expanded rows are built, so
		// only Content3 is active and scrollable.
		destroyContent1();
		destroyContent2();
		verticalContent3.gameObject.SetActive(true);

		scrollRect.horizontal = true;
		scrollRect.horizontalScrollbar = horizontalBar;
		scrollRect.content = verticalContent3;

		// Builds one row per point in hItems order. ResultItem formats the row using the current
		// SettingParas.
		for (int i = 0; i < pointsCount; i++) {
			
			
			var tItem = new ResultItem(addBigResultItem(), 10);
			tItem.setLabelForBigResult2(hItems[i].typeIndex, hItems[i].point);
			
			
		}


	}
	
	/// <summary>
	/// Switches to the compact result view and rebinds the bottom button so its next click expands.
	/// setSceneMode also calls it when entering SmallResultOutput.
	/// </summary>
	void shrinkBtnClicked() {
		mode = SceneMode.SmallResultOutput;

		addBtnImage.sprite = sprites[3];
		addBtn.onClick.RemoveAllListeners();
		addBtn.onClick.AddListener(extendBtnClicked);
		
		horizontalBar.gameObject.SetActive(false);
		
		destroyContent1();
		destroyContent3();
		verticalContent2.gameObject.SetActive(true);
		
		scrollRect.horizontal = false;
		scrollRect.horizontalScrollbar = null;
		scrollRect.content = verticalContent2;
		
		for (int i = 0; i < pointsCount; i++) {
			
			
			var tItem = new ResultItem(addSmallResultItem(), 3);
			tItem.setLabelForSmallHResult(hItems[i].point);
			
		}
	}




	
	/// <summary>
	/// Result lists are rebuilt by destroying them and re-running the view builder, so the rows
	/// pick up the new unit setting.
	/// </summary>
	void settingsToggles1Changed(bool value) {
		SettingParas.isShowUnit = value;
		if (mode == SceneMode.InputData) {
			currentVItems.setUnitLbActive();
		}
		else if (mode == SceneMode.SmallResultOutput) {
			destroyContent2();
			shrinkBtnClicked();
		}
		else if (mode == SceneMode.BigResultOutput) {
			destroyContent3();
			extendBtnClicked();
		}

		alertContainer.fadeText("参数设置成功");
	}
	
	/// <summary>
	/// Same rebuild pattern as the unit toggle, here for the angle display format.
	/// </summary>
	void settingsToggles2Changed(bool value) {
		SettingParas.isSexagesimalForAngle = value;
		if (mode == SceneMode.InputData) {
			currentVItems.setAngleStyle();
		}
		else if (mode == SceneMode.SmallResultOutput) {
			destroyContent2();
			shrinkBtnClicked();
		}
		else if (mode == SceneMode.BigResultOutput) {
			destroyContent3();
			extendBtnClicked();
		}
		
		alertContainer.fadeText("参数设置成功");
	}	
	
	/// <summary>
	/// The setting and the label change in every mode. Outside input mode, a second alert is shown
	/// after the change has already been stored.
	/// </summary>
	void settingsToggles3Changed(bool value) {
		SettingParas.isTraverseLeft = value;
		if (value) {
			alertContainer.fadeText("参数设置成功，\n转折角在前进方向左侧");
			traverseAngleLb.text = "转折角(左)";
		}
		else {
			alertContainer.fadeText("参数设置成功，\n转折角在前进方向右侧");
			traverseAngleLb.text = "转折角(右)";
		}

		if (mode != SceneMode.InputData) {
			alertContainer.alertText("请在输入数据时修改此参数");
		}
	}
	
	
	/// <summary>
	/// Accepts integers from 0 to 10 and rebuilds any visible result list with the new precision.
	/// Unparsable text is ignored, and the field is not reset.
	/// </summary>
	void settingsInputs1Ended(string valueStr) {
		
		int value = 0;
		if(int.TryParse(valueStr, out value)) {
			if (value >= 0 && value <= 10) {
				SettingParas.Decimal = value;
				alertContainer.fadeText("参数设置成功");
				
				if (mode == SceneMode.SmallResultOutput) {
					destroyContent2();
					shrinkBtnClicked();
				}
				else if (mode == SceneMode.BigResultOutput) {
					destroyContent3();
					extendBtnClicked();
				}
				
				
				
			}
			else {
				alertContainer.alertText("小数位限制在0~10");
				settingsInputs[0].text = ""+SettingParas.Decimal;
			}
		}
		
	}
	
	/// <summary>
	/// Only accepted during data input. Elsewhere, the field is reset to the stored value. A value
	/// must parse and be above 0.
	/// </summary>
	void settingsInputs2Ended(string valueStr) {
		
		if (mode != SceneMode.InputData) {
			alertContainer.alertText("请在输入数据时修改此参数");
			settingsInputs[1].text = ""+SettingParas.fb_allow;
			return;
		}
		
		double value = 0;
		if(double.TryParse(valueStr, out value)) {
			if (value > 0) {
				SettingParas.fb_allow = value;
				alertContainer.fadeText("参数设置成功");
				
				
			}
			else {
				alertContainer.alertText("闭合差须大于0");
				settingsInputs[1].text = ""+SettingParas.fb_allow;
			}
		}
		
	}
	
	/// <summary>
	/// Same rules as the previous input: data input mode only, and the value must be greater than
	/// 0.
	/// </summary>
	void settingsInputs3Ended(string valueStr) {
		
		if (mode != SceneMode.InputData) {
			alertContainer.alertText("请在输入数据时修改此参数");
			settingsInputs[2].text = ""+SettingParas.T_allow;
			return;
		}
		
		double value = 0;
		if(double.TryParse(valueStr, out value)) {
			if (value > 0) {
				SettingParas.T_allow = value;
				alertContainer.fadeText("参数设置成功");
				
				
			}
			else {
				alertContainer.alertText("闭合差须大于0");
				settingsInputs[2].text = ""+SettingParas.T_allow;
			}
		}
		
	}





	/// <summary>
	/// Finds the first item whose toggle is on. It deselects that item, selects the previous one,
	/// then destroys it and removes it from the list.
	/// </summary>
	void deleteCurrentHItem() {
		int n = 0;
		foreach (var item in hItems) {
			if (item.toggle.isOn) break;
			n++;
		}

		if (n < 0) n = 0;
		hItems[n].toggle.isOn = false;
		hItems[n-1].toggle.isOn = true;
		hItems[n].destroy();
		hItems.RemoveAt(n);
	}


	/// <summary>
	/// Sets mode and then reconfigures the shared widgets for that mode. The order in each case
	/// matters, because the view builders called here also read and change mode.
	/// </summary>
	void setSceneMode(SceneMode newMode) {
		mode = newMode;
		
		switch (mode) {
		case SceneMode.InputData:
			destroyContent2();
			destroyContent3();
			
			verticalContent1.gameObject.SetActive(true);
			
			addBtnImage.sprite = sprites[2];
			addBtn.onClick.RemoveAllListeners();
			addBtn.onClick.AddListener(addBtnClicked);
			
			calculateBtn.gameObject.SetActive(true);
			resultLb.gameObject.SetActive(false);
			
			scrollRect.horizontal = false;
			scrollRect.horizontalScrollbar = null;
			scrollRect.content = verticalContent1;
			
			horizontalBar.gameObject.SetActive(false);
			horizontalContent.parent.gameObject.SetActive(true);

			
			// Selecting the first point reloads the input form for it.
			hItems[0].toggle.isOn = true;
			break;
		case SceneMode.SmallResultOutput:
			calculateBtn.gameObject.SetActive(false);
			resultLb.gameObject.SetActive(true);			
			horizontalContent.parent.gameObject.SetActive(false);



			// Deselects the current point before shrinkBtnClicked destroys the input form through
			// destroyContent1.
			currentVItems.hItem.toggle.isOn = false;

			shrinkBtnClicked();
			outputResultLb();
			break;
		case SceneMode.BigResultOutput:


			extendBtnClicked();

			
			break;
		}
	}

	/// <summary>
	/// Builds the summary text from outputs. The T line is marked with SettingParas.alertStr only
	/// when cal.isTInRange reports that T is out of range.
	/// </summary>
	void outputResultLb() {
		resultLb.text = "线路名：单定向附合导线控制测量";
		string answerStr = string.Empty;
		resultLb.text += "\n导线全长[D]："+outputs[0].Round()+"m";
		resultLb.text += "\nfx="+outputs[1].Round()+"m"+" fy="+outputs[2].Round()+"m"+" f="+outputs[3].Round()+"m";
		if (cal.isTInRange(outputs)) {
			resultLb.text += "\n导线全长相对闭合差T："+outputs[4].FractionStr()+" < "+SettingParas.T_allow;
		}
		else {
			answerStr = "\n导线全长相对闭合差T："+outputs[4].FractionStr()+" > "+SettingParas.T_allow;
			resultLb.text += SettingParas.alertStr(answerStr);
		}
	}



    /// <summary>
    /// Loads the prefab and parents it to the horizontal strip. worldPositionStays is false, so the
    /// item keeps its prefab layout.
    /// </summary>
    public GameObject addHorizontalItem() {
        var verticalItemPrefabs = Resources.Load("Prefabs/DotToggleItem") as GameObject;
        var verticalItem = Instantiate(verticalItemPrefabs);
        verticalItem.transform.SetParent(horizontalContent, false);
		return verticalItem;
    }

	public GameObject addSmallResultItem() {
		var verticalItemPrefabs = Resources.Load("Prefabs/SmallTLabelItem") as GameObject;
		var verticalItem = Instantiate(verticalItemPrefabs);
		verticalItem.transform.SetParent(verticalContent2, false);
		return verticalItem;
	}
	
	public GameObject addBigResultItem() {
		var verticalItemPrefabs = Resources.Load("Prefabs/BigTLabelItem2") as GameObject;
		var verticalItem = Instantiate(verticalItemPrefabs);
		verticalItem.transform.SetParent(verticalContent3, false);
		return verticalItem;
	}	



	
	/// <summary>
	/// Destroys the input items of the selected point, if any, and hides the form.
	/// </summary>
	void destroyContent1() {
		if (currentVItems != null)
			currentVItems.destroy();

		verticalContent1.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Starts at child 1, so child 0 is kept. Destroy is deferred to the end of the frame, so
	/// childCount does not shrink while the loop runs.
	/// </summary>
	void destroyContent2() {
		for(int i = 1; i < verticalContent2.childCount; ++i) {
			var obj = verticalContent2.GetChild(i).gameObject;
			Destroy(obj);
		}
		verticalContent2.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Same as destroyContent2; child 0 of Content3 holds the SmallTitle header whose label Start
	/// updates.
	/// </summary>
	void destroyContent3() {
		for(int i = 1; i < verticalContent3.childCount; ++i) {
			var obj = verticalContent3.GetChild(i).gameObject;
			Destroy(obj);
		}
		verticalContent3.gameObject.SetActive(false);
	}




	/// <summary>
	/// Releases the static state that Start registered on TraverseHItem and TraverseVItems.
	/// </summary>
	void OnDestroy () {
		TraverseHItem.clearResources();
		TraverseVItems.clearResources();
	}

}
