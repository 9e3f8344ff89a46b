/*
 * Runs a branch traverse calculation over a list of points that the user builds as a row of dot
 * toggles. Each dot is a TraverseHItem holding a TraversePoint, and the static
 * TraverseHItem.currentVItems is the editor for the selected point. Start wires sprites, the
 * shared point list, the vertical content and the alert window into those static helpers, and
 * OnDestroy clears them. Calculating copies the points into a TraverseCalculation and moves from
 * InputData to SmallResultOutput, where a per-point result list replaces the editor; the add
 * button then toggles between that list and the wider BigResultOutput table. Settings are stored
 * in SettingParas, and in the result modes most of them rebuild the visible list.
 */
using System;
using System.Collections.Generic;
using Algorithm;
using DG.Tweening;
using InterfaceClass;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

//支导线传出
public class GameManager211 : MonoBehaviour
{
    /// <summary>
    /// Current screen state. Being public, its starting value can be set in the inspector; the
    /// return button and the settings handlers check it.
    /// </summary>
    public InterfaceClass.SceneMode mode;
    /// <summary>
    /// Entries 0 and 1 go to TraverseVItems, and entries 2 to 4 are the add, expand and shrink
    /// icons for addBtn, so at least five sprites are needed.
    /// </summary>
    public Sprite[] sprites;

    Button returnBtn;
    Button helpBtn;
    Button settingsBtn;

    Transform settingsContainer;

    ScrollRect scrollRect;
    Scrollbar horizontalBar;

    /// <summary>
    /// Content1 holds the point editor, Content2 the compact result list and Content3 the full
    /// result table; the scroll view is pointed at one of them at a time.
    /// </summary>
    RectTransform verticalContent1;
    RectTransform verticalContent2;
    RectTransform verticalContent3;
    /// <summary>
    /// Parent of the dot toggles in the bottom strip, one dot per point.
    /// </summary>
    Transform horizontalContent;

    Button calculateBtn;
    Button addBtn;
    Image addBtnImage;
    Text resultLb;

    Text traverseAngleLb;

    Toggle[] settingsToggles;
    InputField[] settingsInputs;

    AlertContainer alertContainer;
    AlertWindow alertWindow;

    /// <summary>
    /// Points in route order; this order is the order passed to the calculation.
    /// </summary>
    List<TraverseHItem> hItems = new List<TraverseHItem>();
    TraverseCalculation cal;
    /// <summary>
    /// Results of the last calculation; outputResultLb shows outputs[0] as the total length.
    /// </summary>
    double[] outputs;

    /// <summary>
    /// Reads the static editor of the selected point, which may be null, as destroyContent1 checks.
    /// </summary>
    TraverseVItems currentVItems { get { return TraverseHItem.currentVItems; } }
    int pointsCount { get { return hItems.Count; } }

    // Use this for initialization
    void Start()
    {
        Umeng.Analytics.Event("支导线");

        // Static state shared with TraverseHItem and TraverseVItems is set first, including a
        // reference to this same hItems list, which this class keeps appending to.
        TraverseVItems.setSprites(sprites[0], sprites[1]);
        TraverseVItems.setHItems(hItems);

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
        scrollRect = mainContainer.Find("ScrollRect").GetComponent<ScrollRect>();
        horizontalBar = mainContainer.Find("HorizontalBar").GetComponent<Scrollbar>();
        verticalContent1 = mainContainer.Find("ScrollRect/Content1").transform as RectTransform;
        verticalContent2 = mainContainer.Find("ScrollRect/Content2").transform as RectTransform;
        verticalContent3 = mainContainer.Find("ScrollRect/Content3").transform as RectTransform;
        TraverseHItem.setVerticalContent(verticalContent1);
        horizontalContent = mainContainer.Find("BottomContainer/ScrollRect/Content").transform;

        calculateBtn = mainContainer.Find("CalculateBtn").GetComponent<Button>();
        addBtn = mainContainer.Find("BottomContainer/Button").GetComponent<Button>();
        addBtnImage = mainContainer.Find("BottomContainer/Button/Image").GetComponent<Image>();
        resultLb = mainContainer.Find("BottomContainer/ResultLb").GetComponent<Text>();

        traverseAngleLb = verticalContent3.Find("SmallTitle/Label2").GetComponent<Text>();
        // The table header names the angle side from the stored left/right setting.
        if (SettingParas.isTraverseLeft)
        {
            traverseAngleLb.text = "转折角(左)";
        }
        else
        {
            traverseAngleLb.text = "转折角(右)";
        }
        //原始点1-BS1 2-BS2 4-ZD
        TraverseHItem point1 = new TraverseHItem(1, addHorizontalItem());
        hItems.Add(point1);
        point1.addVItems(1);

        TraverseHItem point2 = new TraverseHItem(2, addHorizontalItem());
        hItems.Add(point2);

        // point2 is reused for the third point; the earlier one is already held in hItems.
        point2 = new TraverseHItem(4, addHorizontalItem());
        hItems.Add(point2);

        calculateBtn.onClick.AddListener(calculateBtnClicked);
        addBtn.onClick.AddListener(addBtnClicked);

        settingsContainer = GameObject.Find("Canvas").transform.Find("SettingsContainer");
        settingsToggles = new Toggle[3];
        for (int i = 1; i <= 3; i++)
        {
            settingsToggles[i - 1] = settingsContainer.Find("Toggle" + i).GetComponent<Toggle>();
        }
        settingsInputs = new InputField[3];
        for (int i = 1; i <= 3; i++)
        {
            settingsInputs[i - 1] = settingsContainer.Find("Input" + i).GetComponentInChildren<InputField>();
        }

        // Controls are synced before their listeners are attached, so these assignments trigger no
        // handler.
        settingsToggles[0].isOn = SettingParas.isShowUnit;
        settingsToggles[1].isOn = SettingParas.isSexagesimalForAngle;
        settingsToggles[2].isOn = SettingParas.isTraverseLeft;
        settingsInputs[0].text = "" + SettingParas.Decimal;
        settingsInputs[1].text = "" + SettingParas.fb_allow;
        settingsInputs[2].text = "" + SettingParas.T_allow;

        settingsToggles[0].onValueChanged.AddListener(settingsToggles1Changed);
        settingsToggles[1].onValueChanged.AddListener(settingsToggles2Changed);
        settingsToggles[2].onValueChanged.AddListener(settingsToggles3Changed);
        settingsInputs[0].onEndEdit.AddListener(settingsInputs1Ended);
        settingsInputs[1].onEndEdit.AddListener(settingsInputs2Ended);
        settingsInputs[2].onEndEdit.AddListener(settingsInputs3Ended);

        Transform alertWindowObj = GameObject.Find("Canvas").transform.Find("AlertWindow");
        GameObject alertCover = GameObject.Find("Canvas").transform.Find("AlertCover").gameObject;
        alertWindow = new AlertWindow(alertCover, alertWindowObj);
        // The alert window's confirm button deletes the selected point.
        alertWindow.confirmBtn.onClick.AddListener(deleteCurrentHItem);
        TraverseHItem.setAlertWindow(alertWindow);
    }

    void Update()
    {
        if (Input.GetKeyDown("escape"))
        {
            returnBtnClicked();
        }
    }

    void returnBtnClicked() //按下返回键
    {
        // In either result mode the return key goes back to data input instead of leaving the
        // scene.
        if (mode == SceneMode.InputData)
        {
            SceneManager.LoadScene("MainScene");
        }
        else
        {
            setSceneMode(SceneMode.InputData);
        }
    }

    void helpBtnClicked()   //按下帮助键
    {
        Transform helpImage = GameObject.Find("Canvas").transform.Find("HelpImage");
        helpImage.gameObject.SetActive(!helpImage.gameObject.activeInHierarchy);
    }

    void settingsBtnClicked()   //按下参数设置键
    {
        if (!settingsContainer.gameObject.activeInHierarchy)
        {
            settingsContainer.gameObject.SetActive(true);
        }
    }

    void calculateBtnClicked()  //按下计算键
    {
        currentVItems.setTraversePoint(); //最后输入框的点data传出
        //整理点数据
        int pointsCount = hItems.Count;
        TraversePoint[] traversePoints = new TraversePoint[pointsCount];
        for (int i = 0; i < pointsCount; i++)
        {
            traversePoints[i] = hItems[i].point;
        }

        // Uses the branch route type, and the left/right flag decides which side the turning
        // angles are taken on.
        cal = new TraverseCalculation(TraverseRouteType.Branch, traversePoints, SettingParas.isTraverseLeft);
        outputs = cal.calculate();

        setSceneMode(SceneMode.SmallResultOutput);
    }

    void addBtnClicked()    //按下加号
    {
        // Type 4 marks the new last point, and switching its toggle on makes it the selected
        // point.
        TraverseHItem point1 = new TraverseHItem(4, addHorizontalItem());
        hItems.Add(point1);
        point1.toggle.isOn = true;
        // The previous last point becomes type 3 unless it is one of the first two, which keep
        // types 1 and 2. For example, with points 1,2,4, adding one gives a count of 4 and index 2
        // changes from 4 to 3, so the route reads 1,2,3,4.
        if (pointsCount - 2 > 1) hItems[pointsCount - 2].typeIndex = 3;

        // Up to five dots fit the strip; beyond that, the content is widened so it can scroll.
        if (pointsCount > 5)
        {
            int addPoint = pointsCount - 5;
            RectTransform rt = horizontalContent as RectTransform;
            float addWidth = 180f;
            // For seven points, addPoint is 2 and width is 360 + Screen.width - 160. The inset
            // call anchors the content to the left edge, then sizeDelta sets the final size at 180
            // per dot by 210, here 1260 by 210.
            float width = addWidth * addPoint + (Screen.width - 160);
            rt.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, width);
            rt.sizeDelta = new Vector2(180f * pointsCount, 210);
        }
    }

    void extendBtnClicked() //全屏模式
    {
        // Mode is set directly rather than through setSceneMode, because setSceneMode's
        // BigResultOutput case calls this method.
        mode = SceneMode.BigResultOutput;
        addBtnImage.sprite = sprites[4];
        // Listeners are cleared first, so the button runs only the shrink handler.
        addBtn.onClick.RemoveAllListeners();
        addBtn.onClick.AddListener(shrinkBtnClicked);

        horizontalBar.gameObject.SetActive(true);

        // Content3 is not cleared here, so callers that rebuild an open table call destroyContent3
        // first, or its rows would be doubled.
        destroyContent1();
        destroyContent2();
        verticalContent3.gameObject.SetActive(true);
        
        scrollRect.horizontal = true;
        scrollRect.horizontalScrollbar = horizontalBar;
        scrollRect.content = verticalContent3;

        for (int j = 0; j < pointsCount; j++)
        {
            // Adds one row per point, built from that point's type and its TraversePoint.
            ResultItem item = new ResultItem(addBigResultItem(), 8);
            Debug.Log(hItems[j].id + ":" + hItems[j].typeIndex);
            item.setLabelForBigResult1(hItems[j].typeIndex, hItems[j].point);
        }
    }

    void shrinkBtnClicked() //缩小模式
    {
        mode = SceneMode.SmallResultOutput;
        addBtnImage.sprite = sprites[3];
        addBtn.onClick.RemoveAllListeners();
        addBtn.onClick.AddListener(extendBtnClicked);

        horizontalBar.gameObject.SetActive(false);

        // Content2 is not cleared here; the settings handlers call destroyContent2 first so the
        // rows are not added twice.
        destroyContent1();
        destroyContent3();
        verticalContent2.gameObject.SetActive(true);

        scrollRect.horizontal = false;
        scrollRect.horizontalScrollbar = null;
        scrollRect.content = verticalContent2;

        for (int j = 0; j < pointsCount; j++)
        {
            ResultItem item = new ResultItem(addSmallResultItem(), 3);
            item.setLabelForSmallHResult(hItems[j].point);
        }
    }

    /// <summary>
    /// 启用/禁用单位
    /// </summary>
    void settingsToggles1Changed(bool value)
    {
        SettingParas.isShowUnit = value;

        // In input mode only the editor's unit labels change; in the result modes the open list is
        // destroyed and rebuilt under the new setting.
        if (mode == SceneMode.InputData)
        {
            currentVItems.setUnitLbActive();
        }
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

    /// <summary>
    /// 启用/禁用度分秒
    /// </summary>
    void settingsToggles2Changed(bool value)
    {
        SettingParas.isSexagesimalForAngle = value;
        // Same pattern as the unit toggle: the editor switches its angle form, or the open result
        // list is rebuilt.
        if (mode == SceneMode.InputData)
        {
            currentVItems.setAngleStyle();
        }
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

    /// <summary>
    /// 转折角在前进方向左侧/右侧
    /// </summary>
    void settingsToggles3Changed(bool value)
    {
        // The setting and the header label change in every mode. Outside input mode a second alert
        // follows, asking for the change to be made while entering data.
        SettingParas.isTraverseLeft = value;
        if (value)
        {
            alertContainer.fadeText("参数设置成功，\n转折角在前进方向左侧");
            traverseAngleLb.text = "转折角(左)";
        }
        else
        {
            alertContainer.fadeText("参数设置成功，\n转折角在前进方向右侧");
            traverseAngleLb.text = "转折角(右)";
        }
        if (mode != SceneMode.InputData)
        {
            alertContainer.alertText("请在输入数据时修改此参数");
        }
    }

    /// <summary>
    /// 更改设置的小数位
    /// </summary>
    void settingsInputs1Ended(string valueStr)
    {
        int value = 0;
        if (int.TryParse(valueStr, out value))
        {
            // Range is 0 to 10 inclusive. Out-of-range values reset the field to the stored value,
            // and non-integer text is ignored.
            if (value >= 0 && value <= 10)
            {
                SettingParas.Decimal = value;
                alertContainer.fadeText("参数设置成功");

                // A new decimal count rebuilds an open result list; in input mode nothing is
                // redrawn here.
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
        // This limit can be changed only in input mode; otherwise the field is reset and nothing
        // is stored.
        if (mode != SceneMode.InputData)
        {
            alertContainer.alertText("请在输入数据时修改此参数");
            settingsInputs[1].text = "" + SettingParas.fb_allow;
            return;
        }

        double value = 0;
        if (double.TryParse(valueStr, out value))
        {
            // The value must be strictly positive. Zero or a negative value is rejected and the
            // field is reset; unparsable text is ignored.
            if (value > 0)
            {
                SettingParas.fb_allow = value;
                alertContainer.fadeText("参数设置成功");
            }
            else
            {
                alertContainer.alertText("闭合差须大于0");
                settingsInputs[1].text = "" + SettingParas.fb_allow;
            }
        }
    }

    void settingsInputs3Ended(string valueStr)
    {
        if (mode != SceneMode.InputData)
        {
            alertContainer.alertText("请在输入数据时修改此参数");
            settingsInputs[2].text = "" + SettingParas.T_allow;
            return;
        }

        double value = 0;
        if (double.TryParse(valueStr, out value))
        {
            // Same rule as settingsInputs2Ended, applied to T_allow.
            if (value > 0)
            {
                SettingParas.T_allow = value;
                alertContainer.fadeText("参数设置成功");
            }
            else
            {
                alertContainer.alertText("闭合差须大于0");
                settingsInputs[2].text = "" + SettingParas.T_allow;
            }
        }
    }

    void deleteCurrentHItem()   //删除点
    {
        // Counts up to the first point whose dot is on, which is the selected point.
        int tempIndex = 0; //temp point index
        foreach (var item in hItems)
        {
            if (item.toggle.isOn == true)
            {
                break;
            }
            tempIndex++;
        }
        if (tempIndex < 0) tempIndex = 0; //虽说不应该出现temp坐标是-1，不过以防万一还是单独判断防止游戏中止

        // The selection moves to the previous point before the selected one is destroyed and
        // removed from hItems.
        hItems[tempIndex].toggle.isOn = false;
        // If the last point is removed and the one before it is not among the first two, that
        // point becomes type 4, the new last. For example, with points 1,2,3,3,4 and index 4
        // selected, index 3 becomes type 4, is selected, and index 4 is removed.
        if (tempIndex == pointsCount - 1 && tempIndex - 1 > 1) //判定删除项的上一项
        {
            hItems[tempIndex - 1].typeIndex = 4;
        }
        hItems[tempIndex - 1].toggle.isOn = true;
        hItems[tempIndex].destroy();
        hItems.RemoveAt(tempIndex);
    }

    void setSceneMode(SceneMode newMode)    //切换模式
    {
        mode = newMode;
        switch (mode)
        {
            case SceneMode.InputData:
                // Returning to input clears both result lists, shows Content1 again, rebinds
                // addBtn to adding points and turns the first point's dot on.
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
                hItems[0].toggle.isOn = true;
                break;
            case SceneMode.SmallResultOutput:
                calculateBtn.gameObject.SetActive(false);
                resultLb.gameObject.SetActive(true);

                horizontalContent.parent.gameObject.SetActive(false);
                // The selected point's dot is switched off before the compact list is built.
                currentVItems.hItem.toggle.isOn = false;

                // shrinkBtnClicked also rebinds addBtn to the expand handler.
                shrinkBtnClicked();
                outputResultLb();
                break;
            case SceneMode.BigResultOutput:
                extendBtnClicked();
                break;
        }
    }

    void outputResultLb()       //输出结果
    {
        resultLb.text = "线路名：支导线控制测量";
        // outputs[0] is labelled as the total route length in metres.
        resultLb.text += ("\n导线全长[D]：" + MathTools.Round(outputs[0]) + "m");
    }

    public GameObject addHorizontalItem()   //加底部小圆点
    {
        // Each call loads and instantiates a prefab from Resources. SetParent with false keeps the
        // prefab's local layout under the new parent.
        GameObject itemGO = GameObject.Instantiate((GameObject)Resources.Load("Prefabs/DotToggleItem"));
        itemGO.transform.SetParent(horizontalContent, false);
        return itemGO;
    }

    public GameObject addSmallResultItem()  //生成缩小之后的角度列表
    {
        GameObject itemGO = GameObject.Instantiate((GameObject)Resources.Load("Prefabs/SmallTLabelItem"));
        itemGO.transform.SetParent(verticalContent2, false);
        return itemGO;
    }

    public GameObject addBigResultItem()    //生成全屏之后的角度列表
    {
        GameObject itemGO = GameObject.Instantiate((GameObject)Resources.Load("Prefabs/BigTLabelItem1"));
        itemGO.transform.SetParent(verticalContent3, false);
        return itemGO;
    }

    private void destroyContent1()
    {
        // The editor is destroyed only when one exists.
        if (currentVItems != null) currentVItems.destroy();

        verticalContent1.gameObject.SetActive(false);
    }

    private void destroyContent2()
    {
        // Child 0 is kept, because the loop starts at 1. Destroy takes effect at the end of the
        // frame, so childCount stays fixed while this loop runs.
        for (int i = 1; i < verticalContent2.childCount; i++)
        {
            GameObject item = verticalContent2.GetChild(i).gameObject;
            GameObject.Destroy(item);
        }

        verticalContent2.gameObject.SetActive(false);
    }


    private void destroyContent3()
    {
        // Same as destroyContent2: child 0 stays, and later rows are removed at the end of the
        // frame.
        for (int i = 1; i < verticalContent3.childCount; i++)
        {
            GameObject item = verticalContent3.GetChild(i).gameObject;
            GameObject.Destroy(item);
        }

        verticalContent3.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        // The static state set up in Start is cleared so it does not outlive this scene.
        TraverseHItem.clearResources();
        TraverseVItems.clearResources();
    }
}
