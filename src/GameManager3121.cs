/*
 * Runs a Unity scene where the user enters a leveling route as a row of point toggles, computes
 * it, and shows the results in one of three scrollable views. Start finds the UI objects, hooks up
 * the buttons and settings controls, and builds a starting route of a BM point, one turning point
 * and an end point. Points live in hItems in route order, and HeightHItem.currentVItems holds the
 * rows of whichever point is selected. calculateBtnClicked copies each point's levelPoint into a
 * LevelCalculation of type ReturnBranch, keeps it in cal, and switches mode. mode decides which
 * vertical content is shown, what the bottom button does (add, expand or shrink), and which
 * settings may change; settings are stored in the static SettingParas, and changing them rebuilds
 * any result table on screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using Algorithm;
using InterfaceClass;

public class GameManager3121 : MonoBehaviour
{
    /// <summary>
    /// Current view state. It is written only by setSceneMode, extendBtnClicked and
    /// shrinkBtnClicked, and read by the return button, Escape and every settings handler.
    /// </summary>
    public SceneMode mode;
    /// <summary>
    /// Entries 0 and 1 go to HeightVItems. Entry 2 is the add icon, entry 3 is shown while the
    /// button expands the results, and entry 4 is shown while it shrinks them.
    /// </summary>
    public Sprite[] sprites;

    private Button returnBtn;
    private Button helpBtn; 
    private Button settingsBtn;
    private Transform settingsContainer;
    private ScrollRect scrollRect;
    private Scrollbar horizontalBar;
    /// <summary>
    /// Content1 holds the input rows, Content2 the short result table and Content3 the wide result
    /// table. Only one of them is active and set as scrollRect.content at a time.
    /// </summary>
    private RectTransform verticalContent1;
    private RectTransform verticalContent2;
    private RectTransform verticalContent3;
    private Transform horizontalContent;
    private Button calculateBtn;
    private Button addBtn;
    private Image addBtnImage;
    private Text resultLb;
    private Toggle[] settingsToggles;
    private InputField[] settingsInputs;
    private InterfaceClass.AlertContainer alertContainer;
    private InterfaceClass.AlertWindow alertWindow;
    /// <summary>
    /// Set only by calculateBtnClicked. Both result tables and outputResultLb read its stations, fh
    /// and distance_sum, so they need a calculation to have run first.
    /// </summary>
    private Algorithm.LevelCalculation cal;

    /// <summary>
    /// Index 0 is the BM point and the last entry is the EndPoint. Any points added later are
    /// inserted between them.
    /// </summary>
    private List<HeightHItem> hItems = new List<HeightHItem>();

    /// <summary>
    /// This state is static, so it is shared by every HeightHItem and survives until OnDestroy
    /// clears it.
    /// </summary>
    private HeightVItems currentVItems { get { return HeightHItem.currentVItems; } }
    private int sightsCount { get { return SettingParas.sightsCount; } }
    private int distanceCount { get { return SettingParas.isInputDistance ? 1 : 0; } }
    private int pointCount { get { return this.hItems.Count; } }

   
    void Start()
    {
        Umeng.Analytics.Event("往返支闭合水准路线");
        // The sprites are registered before any HeightHItem is built, so the items can use them.
        HeightVItems.setSprites(this.sprites[0], this.sprites[1]);
        //获取界面组件
        Transform logoBar = GameObject.Find("Canvas/LogoContainer").transform;
        this.returnBtn = logoBar.Find("ReturnBtn").GetComponent<Button>();
        this.helpBtn = logoBar.Find("HelpBtn").GetComponent<Button>();
        this.settingsBtn = logoBar.Find("SettingsBtn").GetComponent<Button>();
        //设置子视图
        this.returnBtn.onClick.AddListener(this.returnBtnClicked);
        this.helpBtn.onClick.AddListener(this.helpBtnClicked);
        this.settingsBtn.onClick.AddListener(this.settingsBtnClicked);
        
        //初始化Alert
        Transform alertContainerTrans = GameObject.Find("Canvas").transform.Find("AlertContainer").transform;
        this.alertContainer = new AlertContainer(alertContainerTrans);
        
        //获取界面组件
        Transform mainBar = GameObject.Find("Canvas/MainContainer").transform;
        this.scrollRect = mainBar.Find("ScrollRect").GetComponent<ScrollRect>();
        this.horizontalBar = mainBar.Find("HorizontalBar").GetComponent<Scrollbar>();
        this.verticalContent1 = mainBar.Find("ScrollRect/Content1").transform as RectTransform;
        this.verticalContent2 = mainBar.Find("ScrollRect/Content2").transform as RectTransform;
        this.verticalContent3 = mainBar.Find("ScrollRect/Content3").transform as RectTransform;
        this.horizontalContent = mainBar.Find("BottomContainer/ScrollRect/Content").transform;
        this.calculateBtn = mainBar.Find("CalculateBtn").GetComponent<Button>();
        this.addBtn = mainBar.Find("BottomContainer/Button").GetComponent<Button>();
        this.addBtnImage = mainBar.Find("BottomContainer/Button/Image").GetComponent<Image>();
        this.resultLb = mainBar.Find("BottomContainer/ResultLb").GetComponent<Text>();
        this.calculateBtn.onClick.AddListener(calculateBtnClicked);
        this.addBtn.onClick.AddListener(addBtnClicked);

        // Content1 has to be set before the items are created, so that addVItems puts the first
        // point's rows under the input view.
        HeightHItem.setVerticalContent(verticalContent1);
        HeightHItem item1 = new HeightHItem(LevelPointType.BMPoint, addHorizontalItem());
        this.hItems.Add(item1);
        // Only the BM point gets its vertical rows built here.
        item1.addVItems(1);
        HeightHItem item2 = new HeightHItem(LevelPointType.TurningPoint, addHorizontalItem());
        this.hItems.Add(item2);
        item2 = new HeightHItem(LevelPointType.EndPoint, addHorizontalItem());
        this.hItems.Add(item2);
        // The end point and the BM point are linked to each other, which matches
        // calculateBtnClicked giving the end point the BM height.
        item2.relevantHItem = item1;
        item1.relevantHItem = item2;




        //获取界面组件-settings
        this.settingsContainer = GameObject.Find("Canvas").transform.Find("SettingsContainer");
        this.settingsToggles = new Toggle[2];
        for (int i = 1; i <= 2; i++)
        {
            // The settings objects are found by name, as Toggle1 and Toggle2, then Input1 to
            // Input3.
            this.settingsToggles[i - 1] = this.settingsContainer.Find("Toggle" + i).GetComponent<Toggle>();
        }
        this.settingsInputs = new InputField[3];
        for (int i = 1; i <= 3; i++)
        {
            // GetComponentInChildren is used because each InputField sits below its named
            // container.
            this.settingsInputs[i - 1] = this.settingsContainer.Find("Input" + i).GetComponentInChildren<InputField>();
        }
        
        // The controls are filled from SettingParas before any listener is attached, so setting
        // isOn and text here does not run the handlers.
        this.settingsToggles[0].isOn = SettingParas.isShowUnit;
        this.settingsToggles[1].isOn = SettingParas.isInputDistance;
        this.settingsInputs[0].text = string.Empty + SettingParas.Decimal;
        this.settingsInputs[1].text = string.Empty + SettingParas.fh_allow;
        this.settingsInputs[2].text = string.Empty + SettingParas.sightsCount;
        //设置子视图
        this.settingsToggles[0].onValueChanged.AddListener(settingsToggles1Changed);
        this.settingsToggles[1].onValueChanged.AddListener(settingsToggles2Changed);
        this.settingsInputs[0].onEndEdit.AddListener(settingsInputs1Ended);
        this.settingsInputs[1].onEndEdit.AddListener(settingsInputs2Ended);
        this.settingsInputs[2].onEndEdit.AddListener(settingsInputs3Ended);




        //获取界面组件-alert
        Transform alertTrans = GameObject.Find("Canvas").transform.Find("AlertWindow");
        var alertCover = GameObject.Find("Canvas").transform.Find("AlertCover").gameObject;
        this.alertWindow = new AlertWindow(alertCover, alertTrans);
        //设置子视图
        this.alertWindow.confirmBtn.onClick.AddListener(deleteCurrentHItem);
        HeightHItem.setAlertWindow(this.alertWindow);
    }

    void Update()
    {
        // Escape does the same thing as the return button.
        if (Input.GetKeyDown(KeyCode.Escape))
            returnBtnClicked();
    }

    private void returnBtnClicked()
    {
        // In input mode this leaves for MainScene. From either result view it goes back to input
        // instead.
        if(mode == SceneMode.InputData) 
            UnityEngine.SceneManagement.SceneManager.LoadScene("MainScene");
        else
            setSceneMode(SceneMode.InputData);
    }
    private void helpBtnClicked()
    {
        GameObject helpImage = GameObject.Find("Canvas").transform.Find("HelpImage").gameObject;
        helpImage.SetActive(!helpImage.activeInHierarchy);
    }
    private void settingsBtnClicked()
    {
        // The settings panel is only ever opened here. Nothing in this class closes it.
        if (!this.settingsContainer.gameObject.activeInHierarchy)
            this.settingsContainer.gameObject.SetActive(true);
    }
    private void calculateBtnClicked()
    {

        //构造准备好的点列
        this.currentVItems.setLevelPoint();
        int count = this.hItems.Count;
        Algorithm.LevelPoint[] levelPoints = new Algorithm.LevelPoint[count];
        for (int i = 0; i < count; i++)
        {
            levelPoints[i] = this.hItems[i].levelPoint;
        }
        // The route returns to its start, so the end point takes the known height. For example, a
        // BM at 50.000 m gives the end point 50.000 m before the calculation runs.
        levelPoints[count - 1].height = levelPoints[0].height;

        cal = new Algorithm.LevelCalculation(LevelRouteType.ReturnBranch, levelPoints);
        // Distances are passed to the calculation only when the distance-input setting is on.
        if (SettingParas.isInputDistance)
            cal.setDistance();
        cal.calculate();
        setSceneMode(SceneMode.SmallResultOutput);
    }
    private void addBtnClicked()
    {
        HeightHItem item = new HeightHItem(LevelPointType.TurningPoint, addHorizontalItem());
        // The new point is inserted before the last entry so the EndPoint stays last. For example,
        // [BM, TP, End] becomes [BM, TP, new, End]. pointCount is read after the insert, so 4 - 2
        // = 2 moves the new toggle, which was appended as the last child, to just before the End
        // toggle.
        this.hItems.Insert(pointCount - 1, item);
        item.toggle.transform.SetSiblingIndex(this.pointCount - 2);
        item.toggle.isOn = true;
        // From the sixth point onward the strip is widened. With 7 points, extendCount is 2, so
        // the inset width is 360 + Screen.width - 160, and then sizeDelta overrides the size to
        // 1260 x 210.
        if (this.pointCount > 5)
        {
            int extendCount = this.pointCount - 5;
            var theContent = this.horizontalContent as RectTransform;
            float itemWidth = 180;
            float sizeDeltaX = itemWidth * extendCount + (Screen.width - 160);
            theContent.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, sizeDeltaX);
            theContent.sizeDelta = new Vector2(180 * this.pointCount, 210);
        }
    }
    private void extendBtnClicked()
    {
        // Builds the wide table and turns the bottom button into the shrink button.
        this.mode = SceneMode.BigResultOutput;
        this.addBtnImage.sprite = sprites[4];
        this.addBtn.onClick.RemoveAllListeners();
        this.addBtn.onClick.AddListener(shrinkBtnClicked);
        this.horizontalBar.gameObject.SetActive(true);

        destroyContent1();
        destroyContent2();
        this.verticalContent3.gameObject.SetActive(true);
        this.scrollRect.horizontal = true;
        this.scrollRect.horizontalScrollbar = this.horizontalBar;
        this.scrollRect.content = this.verticalContent3;

        // The first point gets one row using stations[0], and the last point gets one row using
        // stations[i-1]. Each middle point gets two rows, one with stations[i-1] and one with
        // stations[i]. For example, 4 points give 6 rows using stations 0, 0, 1, 1, 2, 2.
        for (int i = 0; i < this.pointCount; i++)
        {
            ResultItem item = new ResultItem(addBigResultItem(), 7);
            if (i == 0)
            {
                item.setLabelForBigResult(0, 0, hItems[i].levelPoint, this.cal.stations[i]);
            }
            else if (i == this.pointCount - 1)
            {
                item.setLabelForBigResult(4, i - 1, hItems[i].levelPoint, this.cal.stations[i - 1]);
            }
            else
            {
                item.setLabelForBigResult(1, i - 1, hItems[i].levelPoint, this.cal.stations[i - 1]);
                item = new ResultItem(addBigResultItem(), 7);
                item.setLabelForBigResult(2, i, hItems[i].levelPoint, this.cal.stations[i]);
            }
        }
    }
    private void shrinkBtnClicked()
    {
        // Builds the short table with one row per point and turns the bottom button into the
        // expand button.
        this.mode = SceneMode.SmallResultOutput;
        this.addBtnImage.sprite = sprites[3];
        this.addBtn.onClick.RemoveAllListeners();
        this.addBtn.onClick.AddListener(extendBtnClicked);
        this.horizontalBar.gameObject.SetActive(false);

        destroyContent1();
        destroyContent3();
        this.verticalContent2.gameObject.SetActive(true);
        this.scrollRect.horizontal = false;
        this.scrollRect.horizontalScrollbar = null;
        this.scrollRect.content = this.verticalContent2;

        for (int i = 0; i < this.pointCount; i++)
        {
            ResultItem item = new ResultItem(addSmallResultItem(), 3);
            if (i == 0)
            {
                // The first point has no preceding station, so its row shows only the point.
                item.setLabelForSmallHResult(this.hItems[i].levelPoint);
            }
            else
            {
                item.setLabelForSmallHResult2(this.hItems[i].levelPoint, this.cal.stations[i - 1]);
            }
        }
    }


    /// <summary>
    /// The unit setting can change in any mode. In a result view the table is cleared and rebuilt
    /// so the new setting shows up.
    /// </summary>
    private void settingsToggles1Changed(bool value)
    {
        SettingParas.isShowUnit = value;
        if (mode == SceneMode.InputData)
            currentVItems.setUnitLbActive();
        else if (mode == SceneMode.SmallResultOutput)
        {
            destroyContent2();
            shrinkBtnClicked();
        }
        else if (mode == SceneMode.BigResultOutput)
        {
            destroyContent3();
            extendBtnClicked();
        }
        alertContainer.fadeText("参数设置成功");
    }
    private void settingsToggles2Changed(bool value)
    {
        // Outside input mode the change is refused and the toggle is put back to the stored value.
        if (mode != SceneMode.InputData)
        {
            alertContainer.alertText("请在输入数据时修改此参数");
            settingsToggles[1].isOn = SettingParas.isInputDistance;
            return;
        }
        
        SettingParas.isInputDistance = value;
        currentVItems.setDistanceInputActive();
        alertContainer.fadeText("参数设置成功");
    }
    private void settingsInputs1Ended(string valueStr)
    {
        int result = 0;
        // Text that does not parse as an integer is ignored: no alert appears and the field keeps
        // what was typed.
        if (int.TryParse(valueStr, out result))
        {
            // Accepts 0 to 10 decimal places. Any result table on screen is rebuilt to use the new
            // rounding.
            if (result >= 0 && result <= 10)
            {
                SettingParas.Decimal = result;
                alertContainer.fadeText("参数设置成功");

                if (this.mode == SceneMode.SmallResultOutput)
                {
                    destroyContent2();
                    shrinkBtnClicked();
                }
                else if (mode == SceneMode.BigResultOutput)
                {
                    destroyContent3();
                    extendBtnClicked();
                }
            }
            else
            {
                alertContainer.alertText("小数位限制在0~10");
                settingsInputs[0].text = string.Empty + SettingParas.Decimal;
            }
        }
    }
    private void settingsInputs2Ended(string valueStr)
    {
        // The allowed closure can only be changed during input. If the text does not parse,
        // nothing is changed.
        if (mode != SceneMode.InputData)
        {
            alertContainer.alertText("请在输入数据时修改此参数");
            settingsInputs[1].text = string.Empty + SettingParas.fh_allow;
            return;
        }
        
        double result = 0;
        if (double.TryParse(valueStr, out result))
        {
            // The value must be strictly positive, so 0 is rejected.
            if (result > 0)
            {
                SettingParas.fh_allow = result;
                alertContainer.fadeText("参数设置成功");
            }
            else
            {
                alertContainer.alertText("闭合差须大于0");
                settingsInputs[1].text = string.Empty + SettingParas.fh_allow;
            }
        }
    }
    private void settingsInputs3Ended(string valueStr)
    {
        if (mode != SceneMode.InputData)
        {
            alertContainer.alertText("请在输入数据时修改此参数");
            settingsInputs[2].text = string.Empty + SettingParas.sightsCount;
            return;
        }
        
        int result = 0;
        if (int.TryParse(valueStr, out result))
        {
            // Accepts 1 to 3 observations, and only while in input mode.
            if (result >= 1 && result <= 3)
            {
                // The current rows are saved before the count changes. Each point then adjusts to
                // the new count, and the visible rows are removed and rebuilt.
                currentVItems.setLevelPoint();
                SettingParas.sightsCount = result;
                foreach (var item in this.hItems)
                {
                    item.sightsCountChanged();
                }
                currentVItems.destroy2();
                // Invoke finds the method by its name, so renaming addNewVItems stops the rebuild;
                // the rows are rebuilt 0.05 s later.
                this.Invoke("addNewVItems", 0.05f);
                alertContainer.fadeText("参数设置成功");
            }
            else
            {
                alertContainer.alertText("观测次数限制在1~3");
                settingsInputs[2].text = string.Empty + SettingParas.sightsCount;
            }
        }
    }


    /// <summary>
    /// Finds the first point whose toggle is on, moves the selection to the point before it, and
    /// then destroys the found point and removes it from hItems.
    /// </summary>
    private void deleteCurrentHItem()
    {
        int index = 0;
        foreach (var item in hItems)
        {
            if(item.toggle.isOn)
                break;
            index++;
        }
        if(index < 0) index = 0;
        hItems[index].toggle.isOn = false;
        hItems[index - 1].toggle.isOn = true;
        hItems[index].destroy();
        hItems.RemoveAt(index);
    }
    private void setSceneMode(SceneMode newMode)
    {
        // Each case shows one content, hides the others, and points the bottom button and the
        // scroll rect at what that mode needs.
        this.mode = newMode;

        switch (this.mode)
        {
            case SceneMode.InputData:
                destroyContent2();
                destroyContent3();

                verticalContent1.gameObject.SetActive(true);
                this.addBtnImage.sprite = sprites[2];
                this.addBtn.onClick.RemoveAllListeners();
                // The earlier listener (expand or shrink) is removed, so the button only adds
                // points again.
                this.addBtn.onClick.AddListener(addBtnClicked);
                this.calculateBtn.gameObject.SetActive(true);
                this.resultLb.gameObject.SetActive(false);
                this.scrollRect.horizontal = false;
                this.scrollRect.horizontalScrollbar = null;
                this.scrollRect.content = this.verticalContent1;
                this.horizontalBar.gameObject.SetActive(false);
                this.horizontalContent.parent.gameObject.SetActive(true);

                // Going back to input always selects the first point.
                this.hItems[0].toggle.isOn = true;
                break;
            case SceneMode.SmallResultOutput:
                this.calculateBtn.gameObject.SetActive(false);
                this.resultLb.gameObject.SetActive(true);
                this.horizontalContent.parent.gameObject.SetActive(false);
                // The selected point is turned off before the short table is built.
                this.currentVItems.hItem.toggle.isOn = false;
                shrinkBtnClicked();
                outputResultLb();
                break;
            case SceneMode.BigResultOutput:
                extendBtnClicked();
                break;
        }
    }
    private void outputResultLb()
    {
        // The summary shows the line name, the known point and its height, and the closure fh
        // against fh_allow, wrapped by alertStr when it is out of range. The last line is the
        // total length when distances were entered, and the station count otherwise.
        this.resultLb.text = "线路名：闭合水准路线";
        this.resultLb.text += "\n已知高程：" + this.hItems[0].levelPoint.id + " " + MathTools.RoundStr(this.hItems[0].levelPoint.height) + "m";
        if (this.cal.isfhInRange())
        {
            this.resultLb.text += "\n闭合差：" + MathTools.RoundStr(this.cal.fh) + "mm < " + SettingParas.fh_allow + "mm";
        }
        else
        {
            this.resultLb.text += "\n" + SettingParas.alertStr("闭合差：" + MathTools.RoundStr(this.cal.fh) + "mm > " + SettingParas.fh_allow + "mm");
        }
        if (SettingParas.isInputDistance)
            this.resultLb.text += "\n各测段总长度：" + MathTools.RoundStr(this.cal.distance_sum);
        else
            this.resultLb.text += "\n总测站数：" + this.cal.stations.Length + "个";
    }


    public GameObject addHorizontalItem()
    {
        // Each call loads the prefab by path from Resources and parents it without keeping its
        // world position, so the layout of the content decides where it goes.
        GameObject obj = Instantiate(Resources.Load("Prefabs/DotToggleItem")) as GameObject;
        obj.transform.SetParent(this.horizontalContent, false);
        return obj;
    }
    public GameObject addSmallResultItem()
    {
        GameObject obj = Instantiate(Resources.Load("Prefabs/SmallHLabelItem")) as GameObject;
        obj.transform.SetParent(this.verticalContent2, false);
        return obj;
    }
    public GameObject addBigResultItem()
    {
        GameObject obj = Instantiate(Resources.Load("Prefabs/BigHLabelItem")) as GameObject;
        obj.transform.SetParent(this.verticalContent3, false);
        return obj;
    }


    /// <summary>
    /// Called only through Invoke in settingsInputs3Ended.
    /// </summary>
    private void addNewVItems()
    {
        currentVItems.addNewItems();
    }
    private void destroyContent1()
    {
        // currentVItems can be null, so it is checked before its rows are destroyed.
        if (this.currentVItems != null)
            this.currentVItems.destroy();
        this.verticalContent1.gameObject.SetActive(false);
    }
    private void destroyContent2()
    {
        // The loop starts at 1, so child 0 of the content stays, while every later child is
        // destroyed and the content is hidden.
        for (int i = 1; i < this.verticalContent2.childCount; i++)
        {
            var obj = this.verticalContent2.GetChild(i).gameObject;
            GameObject.Destroy(obj);
        }
        this.verticalContent2.gameObject.SetActive(false);
    }
    private void destroyContent3()
    {
        for (int i = 1; i < this.verticalContent3.childCount; i++)
        {
            var obj = this.verticalContent3.GetChild(i).gameObject;
            GameObject.Destroy(obj);
        }
        this.verticalContent3.gameObject.SetActive(false);
    }


    void OnDestroy()
    {
        // The static state of HeightHItem and HeightVItems outlives the scene, so it is cleared
        // here before the next scene load.
        HeightHItem.clearResources();
        HeightVItems.clearResources();
    }
}
