/*
 * Runs a Unity scene for entering readings along a closed leveling route and showing the computed
 * results. Start finds the UI objects, creates three starting points (the known benchmark, one
 * turning point and an end point) and wires every button, toggle and input. The scene switches
 * between three modes: data input, a compact result list and a wide result table. setSceneMode and
 * the add button decide which of the three vertical contents is filled and shown, and the add
 * button's listener and icon change with the mode. A calculation gathers each point's LevelPoint
 * into a LevelCalculation, whose stations feed both result views, while static state set on
 * HeightHItem and HeightVItems in Start is cleared in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using Algorithm;
using InterfaceClass;

public class GameManager321: MonoBehaviour {

	//控制类成员区块====================================================================
	public SceneMode mode;

	/// <summary>
	/// Ordered points of the route; index 0 is the starting benchmark, and new turning points are
	/// inserted just before the last entry.
	/// </summary>
	List<HeightHItem> hItems = new List<HeightHItem>();  

	//界面类成员区块====================================================================

	public Sprite[] sprites;

	Button returnBtn;
	Button helpBtn;
	Button settingsBtn;
	Transform settingsContainer;

	ScrollRect scrollRect;
	Scrollbar horizontalBar;

	RectTransform verticalContent1;
	RectTransform verticalContent2;
	RectTransform verticalContent3;
	Transform horizontalContent;

	Button calculateBtn;
	Button addBtn;
	Image addBtnImage;

	Text resultLb;

	Toggle[] settingsToggles;
	InputField[] settingsInputs;


	AlertContainer alertContainer;
	AlertWindow alertWindow;

	//数据成员区块=======================================================================
	LevelCalculation cal;

	/// <summary>
	/// Input rows of the selected point are held as static state on HeightHItem, not on this
	/// object.
	/// </summary>
	HeightVItems currentVItems {
		get { return HeightHItem.currentVItems; }
	}

	int sightsCount{
		get { return SettingParas.sightsCount; }
	}

	int distanceCount {
		get { 
			if (SettingParas.isInputDistance)
				return 1;
			else
				return 0;
		}
	}

	int pointCount{
		get { return hItems.Count; }
	}

	//关键函数区块=======================================================================

	void Start () {
		Umeng.Analytics.Event ("闭合水准路线");
		// Sprites 0 and 1 go to HeightVItems; sprites 2, 3 and 4 are the add, extend and shrink
		// icons of the add button.
		HeightVItems.setSprites (sprites [0], sprites [1]);

		//顶部图标
		var logoContainer = GameObject.Find ("Canvas/LogoContainer").transform;
		returnBtn = logoContainer.Find ("ReturnBtn").GetComponent<Button> ();
		helpBtn = logoContainer.Find ("HelpBtn").GetComponent<Button> ();
		settingsBtn = logoContainer.Find ("SettingsBtn").GetComponent<Button> ();

		returnBtn.onClick.AddListener (returnBtnClicked);
		helpBtn.onClick.AddListener (helpBtnClicked);
		settingsBtn.onClick.AddListener (settingsBtnClicked);

		Transform alertContainerTransform = GameObject.Find("Canvas").transform.Find("AlertContainer").transform;  
		alertContainer = new AlertContainer (alertContainerTransform);

		//上部分
		Transform mainContainer = GameObject.Find ("Canvas/MainContainer").transform;

		scrollRect = mainContainer.Find ("ScrollRect").GetComponent<ScrollRect> ();

		horizontalBar = mainContainer.Find ("HorizontalBar").GetComponent<Scrollbar> ();

		verticalContent1 = mainContainer.Find ("ScrollRect/Content1").transform as RectTransform;
		verticalContent2 = mainContainer.Find ("ScrollRect/Content2").transform as RectTransform;
		verticalContent3 = mainContainer.Find ("ScrollRect/Content3").transform as RectTransform;

		// Point rows are placed in the first vertical content, which is the input view.
		HeightHItem.setVerticalContent (verticalContent1);

		//下部分
		horizontalContent = mainContainer.Find ("BottomContainer/ScrollRect/Content").transform;

		calculateBtn = mainContainer.Find ("CalculateBtn").GetComponent<Button> ();
		addBtn = mainContainer.Find ("BottomContainer/Button").GetComponent<Button> ();
		addBtnImage = mainContainer.Find ("BottomContainer/Button/Image").GetComponent<Image> ();
		resultLb = mainContainer.Find ("BottomContainer/ResultLb").GetComponent<Text> ();

		// The first point is the known benchmark; at calculation time its height is copied into
		// the end point, which closes the route.
		HeightHItem hItem1 = new HeightHItem (LevelPointType.BMPoint, addHorizontalItem ());
		hItems.Add (hItem1);
		hItem1.addVItems (1);

		HeightHItem hItem2 = new HeightHItem (LevelPointType.TurningPoint, addHorizontalItem ());
		hItems.Add (hItem2);

		hItem2 = new HeightHItem (LevelPointType.EndPoint, addHorizontalItem ());
		hItems.Add (hItem2);

		hItem2.relevantHItem = hItem1;
		hItem1.relevantHItem = hItem2;

		calculateBtn.onClick.AddListener (calculateBtnClicked);
		addBtn.onClick.AddListener (addBtnClicked);


		//settings面板
		settingsContainer = GameObject.Find ("Canvas").transform.Find ("SettingsContainer");

		// Toggle1 maps to unit display and Toggle2 to distance input; Input1 to Input3 map to
		// decimal places, allowed misclosure and sights per station, as the initial values below
		// show.
		settingsToggles = new Toggle[2];
		for (int i = 1; i <= 2; i++) {
			settingsToggles [i - 1] = settingsContainer.Find ("Toggle" + i).GetComponent<Toggle> ();
		}

		settingsInputs = new InputField[3];
		for (int i = 1; i <= 3; i++) {
			settingsInputs [i - 1] = settingsContainer.Find ("Input" + i).GetComponentInChildren<InputField> ();
		}

		settingsToggles [0].isOn = SettingParas.isShowUnit;
		settingsToggles [1].isOn = SettingParas.isInputDistance;
		settingsInputs [0].text = "" + SettingParas.Decimal;
		settingsInputs [1].text = "" + SettingParas.fh_allow;
		settingsInputs [2].text = "" + SettingParas.sightsCount;

		settingsToggles [0].onValueChanged.AddListener (settingsToggles1Changed);
		settingsToggles [1].onValueChanged.AddListener (settingsToggles2Changed);
		settingsInputs [0].onEndEdit.AddListener (settingsInputs1Ended);
		settingsInputs [1].onEndEdit.AddListener (settingsInputs2Ended);
		settingsInputs [2].onEndEdit.AddListener (settingsInputs3Ended);

		//AlertWindow
		var panel = GameObject.Find ("Canvas").transform.Find ("AlertWindow");
		var panelCover = GameObject.Find ("Canvas").transform.Find ("AlertCover").gameObject;
		alertWindow = new AlertWindow (panelCover, panel);

		// Confirming the alert window deletes the selected point.
		alertWindow.confirmBtn.onClick.AddListener (deleteCurrentHItem);
		HeightHItem.setAlertWindow (alertWindow);

	}

	/// <summary>
	/// Escape acts as the return button: in a result mode it goes back to input, and only in input
	/// mode does it leave the scene.
	/// </summary>
	void Update () {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			returnBtnClicked ();
		}
	}

	void returnBtnClicked(){
		if (mode == SceneMode.InputData)
			SceneManager.LoadScene ("MainScene");
		else
			setSceneMode (SceneMode.InputData);
	}

	void helpBtnClicked(){
		var panel = GameObject.Find ("Canvas").transform.Find ("HelpImage").gameObject;
		panel.SetActive (!panel.activeInHierarchy);
	}

	void settingsBtnClicked(){
		if (!settingsContainer.gameObject.activeInHierarchy)
			settingsContainer.gameObject.SetActive (true);
	}

	void calculateBtnClicked(){
		// Commits the rows being edited into their point first, so the last edits are included
		// when every point's LevelPoint is collected.
		currentVItems.setLevelPoint ();

		int pointCount = hItems.Count;
		LevelPoint[] levelPoints = new LevelPoint[pointCount];

		for (int i = 0; i < pointCount; i++) {
			levelPoints [i] = hItems [i].levelPoint;
		}
			
		// The route closes on its start: with a benchmark of 50.000 m, the end point is also given
		// 50.000 m before the calculation runs.
		levelPoints [pointCount - 1].height = levelPoints [0].height;

		cal = new LevelCalculation (LevelRouteType.ReturnBranch, levelPoints);

		// Distances are passed to the calculation only when the distance-input setting is on.
		if (SettingParas.isInputDistance) {
			cal.setDistance ();
		}
		cal.calculate ();

		setSceneMode (SceneMode.SmallResultOutput);
	}

	void addBtnClicked(){
		HeightHItem hItem = new HeightHItem (LevelPointType.TurningPoint, addHorizontalItem ());

		// With 3 points, the new one is inserted at index 2 and the count becomes 4. Its toggle,
		// added last under the bottom bar, then moves to sibling index 4-2 = 2, so the dots stay
		// in list order ahead of the end point.
		hItems.Insert (pointCount - 1, hItem);

		hItem.toggle.transform.SetSiblingIndex (pointCount - 2);

		hItem.toggle.isOn = true;


		// The bar holds five dots before it grows. With 7 points, count2 is 2 and the
		// left-anchored width is 2*180 plus the screen width minus 160. The sizeDelta that follows
		// then sets the width to 180 per point (1260) and the height to 210.
		if (pointCount > 5) {
			int count2 = pointCount - 5;

			RectTransform rect = horizontalContent as RectTransform; 
			float itemWidth = 180f;

			float rectWidth = itemWidth * count2 + (Screen.width - 160f);

			rect.SetInsetAndSizeFromParentEdge (RectTransform.Edge.Left, 0f, rectWidth);
			rect.sizeDelta = new Vector2 (itemWidth * pointCount, 210f);
		}
	}

	void extendBtnClicked(){
		mode = SceneMode.BigResultOutput;
		addBtnImage.sprite = sprites [4];
		addBtn.onClick.RemoveAllListeners ();
		addBtn.onClick.AddListener (shrinkBtnClicked);
		horizontalBar.gameObject.SetActive (true);

		// Only the first and second contents are cleared here, so rebuilding a table that is
		// already shown needs destroyContent3 first, as the settings handlers do.
		destroyContent1 ();
		destroyContent2 ();
		verticalContent3.gameObject.SetActive (true);
		scrollRect.horizontal = true;
		scrollRect.horizontalScrollbar = horizontalBar;
		scrollRect.content = verticalContent3;

		// The first point gets one row (kind 0, station 0) and the last gets one (kind 4, station
		// i-1). Each middle point gets two rows: kind 1 with station i-1 and kind 2 with station
		// i. With 3 points that makes 4 rows, using stations 0 and 1.
		for (int i = 0; i < pointCount; i++) {
			ResultItem resultItem = new ResultItem (addBigResultItem (), 7);
			if (i == 0) {
				resultItem.setLabelForBigResult (0, 0, hItems [i].levelPoint, cal.stations [i]);
			} else if (i == pointCount - 1) {
				resultItem.setLabelForBigResult (4, i - 1, hItems [i].levelPoint, cal.stations [i - 1]);
			} else {
				resultItem.setLabelForBigResult (1, i - 1, hItems [i].levelPoint, cal.stations [i - 1]);
				resultItem = new ResultItem (addBigResultItem (), 7);
				resultItem.setLabelForBigResult (2, i, hItems [i].levelPoint, cal.stations [i]);
			}
		}
	}

	void shrinkBtnClicked(){
		mode = SceneMode.SmallResultOutput;
		addBtnImage.sprite = sprites [3];
		addBtn.onClick.RemoveAllListeners ();
		addBtn.onClick.AddListener (extendBtnClicked);
		horizontalBar.gameObject.SetActive (false);

		// The second content is not cleared here, so a rebuild of the compact list must call
		// destroyContent2 first.
		destroyContent1 ();
		destroyContent3 ();
		verticalContent2.gameObject.SetActive (true);
		scrollRect.horizontal = false;
		scrollRect.horizontalScrollbar = null;
		scrollRect.content = verticalContent2;

		// One row per point: the first shows only its point, and each later point also shows
		// station i-1.
		for (int i = 0; i < pointCount; i++) {
			var resultItem = new ResultItem (addSmallResultItem (), 3);
			if(i==0)
				resultItem.setLabelForSmallHResult (hItems [i].levelPoint);
			else
				resultItem.setLabelForSmallHResult2 (hItems [i].levelPoint, cal.stations [i - 1]);
		}
	}

	void settingsToggles1Changed(bool value){
		SettingParas.isShowUnit = value;

		// Unit display is allowed in every mode. Input rows toggle their unit labels, while result
		// views are cleared and rebuilt under the new setting.
		if (mode == SceneMode.InputData)
			currentVItems.setUnitLbActive ();
		else if (mode == SceneMode.SmallResultOutput) {
			destroyContent2 ();
			shrinkBtnClicked ();
		} else if (mode == SceneMode.BigResultOutput) {
			destroyContent3 ();
			extendBtnClicked ();
		}
		alertContainer.fadeText ("参数设置成功");
	}

	void settingsToggles2Changed(bool value){
		// Outside input mode the toggle is set back to the stored value and the setting stays as
		// it was.
		if (mode != SceneMode.InputData) {
			alertContainer.alertText ("请在输入数据时修改此参数");
			settingsToggles [1].isOn = SettingParas.isInputDistance;
			return;
		}

		SettingParas.isInputDistance = value;
		currentVItems.setDistanceInputActive ();

		alertContainer.fadeText ("参数设置成功");
	}

	void settingsInputs1Ended(string valueStr){
		int value=0;
		// Text that is not an integer is ignored and left in the field. A value outside 0 to 10 is
		// rejected and the stored value is shown again. An accepted value rebuilds any result view
		// on screen.
		if (int.TryParse (valueStr, out value)) {
			if (value >= 0 && value <= 10) {
				SettingParas.Decimal = value;
				alertContainer.fadeText ("参数设置成功");
				if (mode == SceneMode.SmallResultOutput) {
					destroyContent2 ();
					shrinkBtnClicked ();
				} else if (mode == SceneMode.BigResultOutput) {
					destroyContent3 ();
					extendBtnClicked ();
				}
			} else {
				alertContainer.alertText ("小数位限制在0~10");
				settingsInputs [0].text = "" + SettingParas.Decimal;
			}
		}
	}

	void settingsInputs2Ended(string valueStr){
		// The allowed misclosure may change only in input mode and must be above zero; text that
		// does not parse is ignored.
		if (mode != SceneMode.InputData) {
			alertContainer.alertText ("请在输入数据时修改此参数");
			settingsInputs [1].text = "" + SettingParas.fh_allow;
			return;
		}
			
		double value=0;
		if (double.TryParse (valueStr, out value)) {
			if (value >0) {
				SettingParas.fh_allow = value;
				alertContainer.fadeText ("参数设置成功");
			} else {
				alertContainer.alertText ("闭合差须大于0");
				settingsInputs [1].text = "" + SettingParas.fh_allow;
			}
		}
	}

	void settingsInputs3Ended(string valueStr){
		if (mode != SceneMode.InputData) {
			alertContainer.alertText ("请在输入数据时修改此参数");
			settingsInputs [2].text = "" + SettingParas.sightsCount;
			return;
		}
			
		int value=0;
		if (int.TryParse (valueStr, out value)) {
			// The selected rows are committed before the count changes, every point is told of the
			// change, and the selected rows are torn down. Invoke rebuilds them 0.05 s later, in a
			// later frame rather than inside this call.
			if (value >= 1 && value <= 3) {
				currentVItems.setLevelPoint ();
				SettingParas.sightsCount = value;
				foreach (var item in hItems) {
					item.sightsCountChanged ();
				}
				currentVItems.destroy2 ();
				Invoke ("addNewVItems", 0.05f);
				alertContainer.fadeText ("参数设置成功");
			} else {
				alertContainer.alertText ("观测次数限制在1~3");
				settingsInputs [2].text = "" + SettingParas.sightsCount;
			}
		}
	}

	void deleteCurrentHItem(){
		// Finds the first point whose toggle is on, moves the selection to the point before it,
		// then destroys that point and removes it from the list.
		int i = 0;
		foreach (var item in hItems) {
			if (item.toggle.isOn)
				break;
			i++;
		}

		if (i < 0)
			i = 0;

		hItems[i].toggle.isOn = false;
		hItems [i - 1].toggle.isOn = true;
		hItems[i].destroy();
		hItems.RemoveAt (i);
	}

	// 场景模式改变函数=================================================================
	void setSceneMode(SceneMode newMode){

		mode = newMode;

		switch(mode){
		// Clears both result contents, restores the add action with sprite 2, and selects the
		// first point so its input rows show.
		case SceneMode.InputData:
			destroyContent2 ();
			destroyContent3 ();
			verticalContent1.gameObject.SetActive (true);
			addBtnImage.sprite = sprites [2];
			addBtn.onClick.RemoveAllListeners ();
			addBtn.onClick.AddListener (addBtnClicked);
			calculateBtn.gameObject.SetActive (true);
			resultLb.gameObject.SetActive (false);
			scrollRect.horizontal = false;
			scrollRect.horizontalScrollbar = null;
			scrollRect.content = verticalContent1;
			horizontalBar.gameObject.SetActive (false);
			horizontalContent.parent.gameObject.SetActive (true);
			hItems [0].toggle.isOn = true;
			break;
		case SceneMode.SmallResultOutput:
			calculateBtn.gameObject.SetActive (false);
			resultLb.gameObject.SetActive (true);
			horizontalContent.parent.gameObject.SetActive (false);
			// The selected point is deselected before shrinkBtnClicked tears down its input rows
			// through destroyContent1.
			currentVItems.hItem.toggle.isOn = false;
			shrinkBtnClicked ();
			outputResultLb ();
			break;
		case SceneMode.BigResultOutput:
			
			extendBtnClicked ();
			break;
		}

	}

	void outputResultLb(){

		// The summary shows the route name and the benchmark height, then the misclosure against
		// the allowed value; it is wrapped by SettingParas.alertStr when cal.isfhInRange is false.
		// It ends with the total length when distances were entered, or otherwise the station
		// count.
		resultLb.text = "线路名：闭合水准路线" ;
		resultLb.text += "\n已知高程：" + hItems [0].levelPoint.id +" "+ MathTools.RoundStr (hItems [0].levelPoint.height) +"m";

		if (cal.isfhInRange ()) {
			resultLb.text += "\n闭合差：" + MathTools.RoundStr (cal.fh) + "mm < " + SettingParas.fh_allow + "mm";
		} else {
			resultLb.text += "\n" + SettingParas.alertStr ("闭合差：" + MathTools.RoundStr (cal.fh) + "mm > " + SettingParas.fh_allow + "mm");
		}

		if(SettingParas.isInputDistance){
			resultLb.text += "\n各测段总长度：" + MathTools.RoundStr (cal.distance_sum) +"m";
		}
		else{
			resultLb.text += "\n总测站数：" + cal.stations.Length + "个";
		}

	}

	//其他函数分区块======================================================================

	public GameObject addHorizontalItem(){
		// Each point adds a dot toggle under the bottom bar; SetParent with false keeps the
		// prefab's local layout instead of its world position.
		GameObject obj = Object.Instantiate ((GameObject)Resources.Load ("Prefabs/DotToggleItem"));
		obj.transform.SetParent (horizontalContent, false);
		return obj;
	}

	public GameObject addSmallResultItem(){
		var item = Object.Instantiate ((GameObject)Resources.Load ("Prefabs/SmallHLabelItem"));
		item.transform.SetParent (verticalContent2, false);
		return item;
	}

	public GameObject addBigResultItem(){
		var item = Object.Instantiate ((GameObject)Resources.Load ("Prefabs/BigHLabelItem"));
		item.transform.SetParent (verticalContent3, false);
		return item;
	}

	/// <summary>
	/// This is the target of the delayed Invoke in settingsInputs3Ended. Invoke finds it by name,
	/// so renaming it breaks that call without a compile error.
	/// </summary>
	void addNewVItems(){
		currentVItems.addNewItems ();
	}

	void destroyContent1(){
		// currentVItems is null when no point is selected; the input view is hidden in either
		// case.
		if (currentVItems != null) {
			currentVItems.destroy ();
		}

		verticalContent1.gameObject.SetActive (false);
	}

	void destroyContent2(){
		// The index starts at 1, so the child at index 0 stays. Object.Destroy waits until the end
		// of the frame, so childCount does not shrink while the loop runs.
		for (int i = 1; i < verticalContent2.childCount; i++) {
			var item = verticalContent2.GetChild (i).gameObject;
			Object.Destroy (item);
		}
		verticalContent2.gameObject.SetActive (false);
	}

	void destroyContent3(){
		for (int i = 1; i < verticalContent3.childCount; i++) {
			var item = verticalContent3.GetChild (i).gameObject;
			Object.Destroy (item);
		}
		verticalContent3.gameObject.SetActive (false);
	}

	void OnDestroy(){
		// Static fields set in Start persist across scene loads, so both classes clear their
		// shared resources here.
		HeightHItem.clearResources ();
		HeightVItems.clearResources ();
	}
}
