/*
 * Drives a scene for entering a leveling route as a row of points and then showing its computed
 * results. Start creates three HeightHItem points in a horizontal strip and wires the buttons and
 * settings fields. The hItems list keeps route order, with new points inserted before the last
 * one. Calculate copies each point's levelPoint into a LevelCalculation and switches to result
 * output. The scene has three modes, each showing one of three scroll contents, and the add
 * button's icon and listener change with the mode. Settings are written to static SettingParas,
 * and shared per-point state lives in statics on HeightHItem and HeightVItems.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using Algorithm;
using InterfaceClass;

public class GameManager331 : MonoBehaviour {

    /// <summary>
    /// Current scene mode. returnBtnClicked and the settings handlers branch on it; setSceneMode,
    /// extendBtnClicked and shrinkBtnClicked change it.
    /// </summary>
    public SceneMode mode;
    /// <summary>
    /// Entries 0 and 1 go to HeightVItems.setSprites, 2 is the add icon during input, 3 is the icon
    /// in the small result view and 4 is the icon in the big result view, so at least five sprites
    /// are required.
    /// </summary>
    public Sprite[] sprites;

    private Button returnBtn, helpBtn, settingsBtn;
    private Transform settingsContainer;
    private ScrollRect scrollRect;
    private Scrollbar horizontalBar;
    private RectTransform verticalContent1, verticalContent2, verticalContent3;
    private Transform horizontalContent;
    private Button calculateBtn, addBtn;
    private Image addBtnImage;
    private Text resultLb;
    private Toggle[] settingsToggles;
    private InputField[] settingsInputs;

    private AlertContainer alertContainer;
    private AlertWindow alertWindow;
    /// <summary>
    /// Points in route order. The first and last are created in Start and stay at the ends, because
    /// addBtnClicked inserts before the last entry.
    /// </summary>
    private List<HeightHItem> hItems = new List<HeightHItem>();

    /// <summary>
    /// Created only by calculateBtnClicked, and read by the result views and outputResultLb, so
    /// those must run after a calculation.
    /// </summary>
    private LevelCalculation cal;

    #region 私有属性

    /// <summary>
    /// Reads a static on HeightHItem, so every call through this property acts on whichever
    /// vertical item set that static currently holds.
    /// </summary>
    private HeightVItems currentVItems
    {
        get { return HeightHItem.currentVItems; }
    }

    private int sightsCount
    {
        get { return SettingParas.sightsCount; }
    }

    private int distanceCount
    {
        get {
            if (SettingParas.isInputDistance) return 1;
            return 0;
        }
    }

    private int pointCount
    {
        get { return hItems.Count; }
    }

    #endregion

    void Start()
    {
        //友盟统计
        Umeng.Analytics.Event("附合水准路线");

        //自定义图片
        HeightVItems.setSprites(sprites[0], sprites[1]);

        //Logo区域
        Transform logo = GameObject.Find("Canvas/LogoContainer").transform;
        returnBtn = logo.Find("ReturnBtn").GetComponent<Button>();
        helpBtn = logo.Find("HelpBtn").GetComponent<Button>();
        settingsBtn = logo.Find("SettingsBtn").GetComponent<Button>();

        returnBtn.onClick.AddListener(returnBtnClicked);
        helpBtn.onClick.AddListener(helpBtnClicked);
        settingsBtn.onClick.AddListener(settingsBtnClicked);

        //获取提示容器
        Transform alertContainerTrans = GameObject.Find("Canvas").transform.Find("AlertContainer");
        alertContainer = new AlertContainer(alertContainerTrans);

        //需要访问的组件
        Transform common = GameObject.Find("Canvas/MainContainer").transform;
        scrollRect = common.Find("ScrollRect").GetComponent<ScrollRect>();
        horizontalBar = common.Find("HorizontalBar").GetComponent<Scrollbar>();
        verticalContent1 = common.Find("ScrollRect/Content1").transform as RectTransform;
        verticalContent2 = common.Find("ScrollRect/Content2").transform as RectTransform;
        verticalContent3 = common.Find("ScrollRect/Content3").transform as RectTransform;
        // Set before any HeightHItem is constructed below.
        HeightHItem.setVerticalContent(verticalContent1);
        horizontalContent = common.Find("BottomContainer/ScrollRect/Content").transform;
        calculateBtn = common.Find("CalculateBtn").GetComponent<Button>();
        addBtn = common.Find("BottomContainer/Button").GetComponent<Button>();
        addBtnImage = common.Find("BottomContainer/Button/Image").GetComponent<Image>();
        resultLb = common.Find("BottomContainer/ResultLb").GetComponent<Text>();

        //已知高程点，水平容器
        HeightHItem hItem0 = new HeightHItem(LevelPointType.BMPoint, addHorizontalItem());
        hItems.Add(hItem0);
        // Only the first point is given a vertical item set here.
        hItem0.addVItems(1);

        //一个测站作业容器
        HeightHItem hItem1 = new HeightHItem(LevelPointType.TurningPoint, addHorizontalItem());
        hItems.Add(hItem1);

        //已知高程点B，水平容器
        HeightHItem hItem2 = new HeightHItem(5, addHorizontalItem());
        hItems.Add(hItem2);

        calculateBtn.onClick.AddListener(calculateBtnClicked);
        addBtn.onClick.AddListener(addBtnClicked);

        //初始化设置区域
        settingsContainer = GameObject.Find("Canvas").transform.Find("SettingsContainer");
        settingsToggles = new Toggle[2];
        // Loops are 1-based to match the child names Toggle1–Toggle2 and Input1–Input3, storing at
        // i - 1.
        for (int i = 1; i <= 2; i++)
            settingsToggles[i - 1] = settingsContainer.Find("Toggle" + i).GetComponent<Toggle>();
        settingsInputs = new InputField[3];
        for(int i = 1; i <= 3; i++)
            settingsInputs[i - 1] = settingsContainer.Find("Input" + i).GetComponentInChildren<InputField>();

        //载入参数
        settingsToggles[0].isOn = SettingParas.isShowUnit;
        settingsToggles[1].isOn = SettingParas.isInputDistance;
        settingsInputs[0].text = "" + SettingParas.Decimal;
        settingsInputs[1].text = "" + SettingParas.fh_allow;
        settingsInputs[2].text = "" + SettingParas.sightsCount;

        settingsToggles[0].onValueChanged.AddListener(settingsToggles1Changed);
        settingsToggles[1].onValueChanged.AddListener(settingsToggles2Changed);
        settingsInputs[0].onEndEdit.AddListener(settingsInputs1Ended);
        settingsInputs[1].onEndEdit.AddListener(settingsInputs2Ended);
        settingsInputs[2].onEndEdit.AddListener(settingsInputs3Ended);

        //获取弹窗
        Transform alertTrans = GameObject.Find("Canvas").transform.Find("AlertWindow");
        GameObject alertCover = GameObject.Find("Canvas").transform.Find("AlertCover").gameObject;
        alertWindow = new AlertWindow(alertCover, alertTrans);
        // Confirming the alert window deletes the currently selected point.
        alertWindow.confirmBtn.onClick.AddListener(deleteCurrentHItem);
        HeightHItem.setAlertWindow(alertWindow);

    }

    void Update()
    {
        // Escape also reports the Android back button in Unity, so back behaves like the return
        // button.
        if (Input.GetKeyDown(KeyCode.Escape))
            returnBtnClicked();
    }

    #region Logo区域的三个按钮

    void returnBtnClicked()
    {
        // Leaves the scene only from data input. From either result view it goes back to input.
        if (mode == SceneMode.InputData)
            SceneManager.LoadScene("MainScene");
        else
            setSceneMode(SceneMode.InputData);
    }

    void helpBtnClicked()
    {
        GameObject image = GameObject.Find("Canvas").transform.Find("HelpImage").gameObject;
        image.SetActive(!image.activeInHierarchy);
    }

    void settingsBtnClicked()
    {
        if (!settingsContainer.gameObject.activeInHierarchy)
            settingsContainer.gameObject.SetActive(true);
    }

    #endregion

    #region 设置区域

    /// <summary>
    /// The unit setting is saved, then applied to whatever is showing. In a result view, that view
    /// is cleared and rebuilt with the same method that built it.
    /// </summary>
    void settingsToggles1Changed(bool value)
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

    void settingsToggles2Changed(bool value)
    {
        // Outside data input the change is refused, and the toggle is set back to the stored
        // value.
        if (mode != SceneMode.InputData)
        {
            alertContainer.alertText("请在输入数据时修改此参数");
            settingsToggles[1].isOn = SettingParas.isInputDistance;
        }
        else
        {
            SettingParas.isInputDistance = value;
            currentVItems.setDistanceInputActive();
            alertContainer.fadeText("参数设置成功");
        }
    }

    void settingsInputs1Ended(string valueStr)
    {
        // Text that is not an integer changes nothing and gets no message.
        int value = 0;
        if (int.TryParse(valueStr, out value))
        {
            // Accepts 0 to 10 decimals. A value of 11 shows an alert and the field is reset to the
            // stored value.
            if (value >= 0 && value <= 10)
            {
                SettingParas.Decimal = value;
                alertContainer.fadeText("参数设置成功");

                if (mode == SceneMode.SmallResultOutput)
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
                settingsInputs[0].text = "" + SettingParas.Decimal;
            }
        }
    }

    void settingsInputs2Ended(string valueStr)
    {
        // The misclosure allowance can only change during input, and it must be strictly positive,
        // so 0 is rejected.
        if (mode != SceneMode.InputData)
        {
            alertContainer.alertText("请在输入数据时修改此参数");
            settingsInputs[1].text = "" + SettingParas.fh_allow;
        }
        else
        {
            double value = 0;
            if (double.TryParse(valueStr, out value))
            {
                if (value > 0)
                {
                    SettingParas.fh_allow = value;
                    alertContainer.fadeText("参数设置成功");
                }
                else
                {
                    alertContainer.alertText("闭合差须大于0");
                    settingsInputs[1].text = "" + SettingParas.fh_allow;
                }
            }
        }
    }

    void settingsInputs3Ended(string valueStr)
    {
        if (mode != SceneMode.InputData)
        {
            alertContainer.alertText("请在输入数据时修改此参数");
            settingsInputs[2].text = "" + SettingParas.sightsCount;
        }
        else
        {
            int value = 0;
            if (int.TryParse(valueStr, out value))
            {
                // Valid counts are 1 to 3. The current point's level data is set before the count
                // changes, then every point is told of the change. After that, the current
                // vertical items are torn down and rebuilt.
                if (value >= 1 && value <= 3)
                {
                    currentVItems.setLevelPoint();
                    SettingParas.sightsCount = value;
                    foreach (HeightHItem item in hItems)
                        item.sightsCountChanged();

                    currentVItems.destroy2();
                    // Invoke finds addNewVItems by name and runs it 0.05 s later, so renaming that
                    // method would silently stop the rebuild.
                    Invoke("addNewVItems", 0.05f);
                    alertContainer.fadeText("参数设置成功");
                }
                else
                {
                    alertContainer.alertText("观测次数限制在1~3");
                    settingsInputs[2].text = "" + SettingParas.sightsCount;
                }
            }
        }
    }

    #endregion

    #region CalResultContainer

    void calculateBtnClicked()
    {
        // Updates the current point's data first, then copies every point's levelPoint in list
        // order, so route order equals hItems order.
        currentVItems.setLevelPoint();
        int hCount = hItems.Count;
        LevelPoint[] points = new LevelPoint[hCount];
        for (int i = 0; i < hCount; i++)
            points[i] = hItems[i].levelPoint;
        cal = new LevelCalculation(LevelRouteType.Connexio, points);

        // Segment distances are used only when distance input is on.
        if (SettingParas.isInputDistance)
            cal.setDistance();

        cal.calculate();
        setSceneMode(SceneMode.SmallResultOutput);
    }

    void addBtnClicked()
    {

        // Insert goes at the old Count - 1, just before the last point. With 3 points the new one
        // lands at index 2, Count becomes 4, and its toggle, which addHorizontalItem appended last
        // in the strip, is moved to sibling index 2 so the strip matches the list.
        HeightHItem hItem = new HeightHItem(LevelPointType.TurningPoint, addHorizontalItem());
        hItems.Insert(pointCount - 1, hItem);
        hItem.toggle.transform.SetSiblingIndex(pointCount - 2);
        hItem.toggle.isOn = true;
        // The strip is widened once there are more than five points. With 7 points, length is 2
        // and the first call anchors it to the left edge. The second call then leaves its size at
        // 180 × 7 = 1260 by 210.
        if (pointCount > 5)
        {
            int length = pointCount - 5;
            RectTransform t = horizontalContent as RectTransform;
            float width = 180;
            float right = width * length + (Screen.width - 160);
            t.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, right);
            t.sizeDelta = new Vector2(180 * pointCount, 210);
        }
    }

    /// <summary>
    /// Builds the wide result table. The first and last points get one row each, and every middle
    /// point gets two rows: one paired with station i - 1 and one with station i. With 4 points and
    /// 3 stations that gives 1 + 2 + 2 + 1 = 6 rows, and cal.stations needs at least pointCount - 1
    /// entries.
    /// </summary>
    void extendBtnClicked()
    {
        mode = SceneMode.BigResultOutput;

        addBtnImage.sprite = sprites[4];
        // Listeners are replaced, not added, so the add button toggles between the extend and
        // shrink views.
        addBtn.onClick.RemoveAllListeners();
        addBtn.onClick.AddListener(shrinkBtnClicked);

        horizontalBar.gameObject.SetActive(true);

        // Clears both other views first, so only verticalContent3 is populated and shown.
        destroyContent1();
        destroyContent2();

        verticalContent3.gameObject.SetActive(true);
        scrollRect.horizontal = true;
        scrollRect.horizontalScrollbar = horizontalBar;
        scrollRect.content = verticalContent3;

        for(int i = 0; i < pointCount; i++)
        {
            ResultItem item = new ResultItem(addBigResultItem(), 7);
            if(i == 0)
            {
                item.setLabelForBigResult(0, 0, hItems[i].levelPoint, cal.stations[i]);
            }
            else if(i == pointCount - 1)
            {
                item.setLabelForBigResult(4, i - 1, hItems[i].levelPoint, cal.stations[i - 1]);
            }
            else
            {
                item.setLabelForBigResult(1, i - 1, hItems[i].levelPoint, cal.stations[i - 1]);
                item = new ResultItem(addBigResultItem(), 7);
                item.setLabelForBigResult(2, i, hItems[i].levelPoint, cal.stations[i]);
            }
        }
    }

    /// <summary>
    /// Builds the narrow result list, one row per point. Each row after the first also shows the
    /// station just before that point, stations[i - 1].
    /// </summary>
    void shrinkBtnClicked()
    {
        mode = SceneMode.SmallResultOutput;
        addBtnImage.sprite = sprites[3];
        addBtn.onClick.RemoveAllListeners();
        addBtn.onClick.AddListener(extendBtnClicked);

        horizontalBar.gameObject.SetActive(false);

        destroyContent1();
        destroyContent3();

        verticalContent2.gameObject.SetActive(true);
        // Turns horizontal scrolling off and detaches the scrollbar, since only the wide table
        // scrolls sideways.
        scrollRect.horizontal = false;
        scrollRect.horizontalScrollbar = null;
        scrollRect.content = verticalContent2;

        for(int i = 0; i < pointCount; i++)
        {
            ResultItem item = new ResultItem(addSmallResultItem(), 3);
            if (i == 0)
            {
                item.setLabelForSmallHResult(hItems[i].levelPoint);
            }
            else
            {
                item.setLabelForSmallHResult2(hItems[i].levelPoint, cal.stations[i - 1]);
            }  
        }
    }

    #endregion

    #region 自定义方法

    void setSceneMode(SceneMode newMode)
    {
        // The mode is stored before the switch, because the called helpers also set mode and read
        // it.
        mode = newMode;
        switch (mode)
        {
            case SceneMode.InputData:
                // Returning to input removes both result views and restores the add listener, the
                // calculate button and the point strip.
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

                //静默状态下，打开删除弹窗时，虽然弹窗出来了，但页面上没有内容
                //不知道为什么，但下面这行代码可以解决这个问题
                hItems[0].toggle.isOn = true;

                break;
            case SceneMode.SmallResultOutput:
                calculateBtn.gameObject.SetActive(false);
                resultLb.gameObject.SetActive(true);
                horizontalContent.parent.gameObject.SetActive(false);

                // The current point is deselected while the input view is hidden for results.
                currentVItems.hItem.toggle.isOn = false;

                // Builds the list before writing the summary, which reads cal and the end points.
                shrinkBtnClicked();
                outputResultLb();
                break;
            case SceneMode.BigResultOutput:
                // The big view is built entirely by extendBtnClicked.
                extendBtnClicked();
                break;
        }
    }

    void outputResultLb()
    {
        // The summary shows the route name, the IDs and heights of the first and last points, and
        // the misclosure against the allowance. Its last line is the total distance when distances
        // were entered, otherwise the number of stations.
        resultLb.text = "线路名：" + "附合水准路线";
        resultLb.text += "\n已知高程：" + hItems[0].levelPoint.id + " " + MathTools.RoundStr(hItems[0].levelPoint.height) + "m";
        int endIndex = pointCount - 1;
        resultLb.text += " ; " + hItems[endIndex].levelPoint.id + " " + MathTools.RoundStr(hItems[endIndex].levelPoint.height) + "m";
        // When the misclosure is outside the allowance, the whole line is passed through
        // SettingParas.alertStr.
        if (cal.isfhInRange())
            resultLb.text += "\n闭合差：" + MathTools.RoundStr(cal.fh) + "mm < " + SettingParas.fh_allow + "mm";
        else
            resultLb.text += "\n" + SettingParas.alertStr("闭合差：" + MathTools.RoundStr(cal.fh) + "mm > " + SettingParas.fh_allow + "mm");
        if (SettingParas.isInputDistance)
            resultLb.text += "\n各测段总长度：" + MathTools.RoundStr(cal.distance_sum) + "m";
        else
            resultLb.text += "\n总测站数：" + cal.stations.Length + "个";
    }

    #endregion
    
    #region 定义容器的工厂方法

    public GameObject addHorizontalItem()
    {
        // Each call loads the prefab from Resources and makes a new instance. Parenting with
        // worldPositionStays false keeps the prefab's local layout inside the target container.
        GameObject prefab = Instantiate<GameObject>((GameObject)Resources.Load("Prefabs/DotToggleItem"));
        prefab.transform.SetParent(horizontalContent, false);
        return prefab;
    }

    public GameObject addSmallResultItem()
    {
        GameObject prefab = Instantiate<GameObject>((GameObject)Resources.Load("Prefabs/SmallHLabelItem"));
        prefab.transform.SetParent(verticalContent2, false);
        return prefab;
    }

    public GameObject addBigResultItem()
    {
        GameObject prefab = Instantiate<GameObject>((GameObject)Resources.Load("Prefabs/BigHLabelItem"));
        prefab.transform.SetParent(verticalContent3, false);
        return prefab;
    }

    /// <summary>
    /// Invoke target used to rebuild the current vertical items after the sights count changes.
    /// </summary>
    void addNewVItems()
    {
        currentVItems.addNewItems();
    }
    #endregion

    #region 窗口操作方法

    void deleteCurrentHItem()
    {
        // The index of the first point whose toggle is on. When none is on, index ends equal to
        // Count.
        int index = 0;
        foreach(HeightHItem item in hItems)
        {
            if (item.toggle.isOn) break;
            index++;
        }
        if (index < 0) index = 0;

        // Selection moves to the previous point before the selected one is destroyed and removed,
        // so the list and strip stay in step.
        hItems[index].toggle.isOn = false;
        hItems[index - 1].toggle.isOn = true;

        hItems[index].destroy();
        hItems.RemoveAt(index);
    }

    #endregion

    #region 窗口显示方法
    //容器框架与显示窗口的方法
    void destroyContent1()
    {
        // Destroys the current vertical items only when the static is set, then hides the input
        // content.
        if (currentVItems != null)
            currentVItems.destroy();
        verticalContent1.gameObject.SetActive(false);
    }

    void destroyContent2()
    {
        // Starts at 1 so child 0 is kept. Destroy takes effect only at the end of the frame, so
        // childCount stays the same during the loop.
        for (int i = 1; i < verticalContent2.childCount; i++)
        {
            GameObject o = verticalContent2.GetChild(i).gameObject;
            Destroy(o);
        }
        verticalContent2.gameObject.SetActive(false);
    }

    void destroyContent3()
    {
        // Same rule as destroyContent2: child 0 is kept and the other rows are removed when the
        // frame ends.
        for (int i = 1; i < verticalContent3.childCount; i++)
        {
            GameObject o = verticalContent3.GetChild(i).gameObject;
            Destroy(o);
        }
        verticalContent3.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        // Releases the static state on HeightHItem and HeightVItems that Start filled through
        // their static setters, so it does not outlive this scene.
        HeightHItem.clearResources();
        HeightVItems.clearResources();
    }
    
    #endregion

}
