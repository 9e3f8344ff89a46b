/*
 * Runs one scene in which the user enters leveling points, computes a branch route with
 * LevelCalculation, and shows the results as a small or a big table. Start looks up every UI
 * object by its hierarchy path, creates two points, and wires the buttons, settings controls and
 * delete dialog. The scene then moves between InputData, SmallResultOutput and BigResultOutput
 * through setSceneMode and the add button, whose sprite and listener change with the mode. Point
 * data lives in hItems, while the rows of the selected point are shared through the static
 * HeightHItem.currentVItems. Settings live in the static SettingParas, and some of them may be
 * changed only during input.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using Algorithm;
using InterfaceClass;

/// <summary>
/// 无往返支水准路线管理类
/// </summary>
public class GameManager3111 : MonoBehaviour
{
    /// <summary>
    /// 场景模式
    /// </summary>
    public SceneMode mode;
    /// <summary>
    /// 视图Sprite数组
    /// </summary>
    public Sprite[] sprites;
    
    //返回按钮
    private Button returnBtn;
    //帮助按钮
    private Button helpBtn;
    //设置按钮
    private Button settingsBtn;
    //设置容器
    private Transform settingsContainer;
    //滚动条
    private ScrollRect scrollRect;
    /// <summary>
    /// Shown only in the big result view, where the scroll rect also scrolls sideways.
    /// </summary>
    private Scrollbar horizontalBar;
    //各数据容器
    private RectTransform verticalContent1;
    /// <summary>
    /// verticalContent1 holds the input rows of the selected point, verticalContent2 the small
    /// result table and verticalContent3 the big one; only the one for the current mode is active.
    /// </summary>
    private RectTransform verticalContent2;
    private RectTransform verticalContent3;
    /// <summary>
    /// Holds one toggle item per point, in the same order as hItems.
    /// </summary>
    private Transform horizontalContent;
    //计算按钮
    private Button calculateBtn;
    //添加按钮
    private Button addBtn;
    /// <summary>
    /// Its sprite follows the mode: sprites[2] in input, sprites[3] in the small table and
    /// sprites[4] in the big table.
    /// </summary>
    private Image addBtnImage;
    //计算结果
    private Text resultLb;
    //参数设置相关
    private Toggle[] settingsToggles;
    private InputField[] settingsInputs;
    private AlertContainer alertContainer;
    private AlertWindow alertWindow;

    //水准点列表
    private List<HeightHItem> hItems = new List<HeightHItem>();
    /// <summary>
    /// Rebuilt on every calculate click; both result views read cal.stations, so they can only be
    /// built after calculateBtnClicked has run.
    /// </summary>
    private LevelCalculation cal;

    #region 公共接口
    /// <summary>
    /// The point rows currently open; they are held at type level by HeightHItem, so this class
    /// reaches them only through this property.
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
        // 1 when distances are entered, otherwise 0.
        get { return SettingParas.isInputDistance ? 1 : 0; }
    }
    private int pointCount
    {
        get { return hItems.Count; }
    }
    #endregion

    // Use this for initialization
    void Start()
    {
        Umeng.Analytics.Event("无往返支水准路线");
        //global
        HeightVItems.setSprites(sprites[0], sprites[1]);
        Transform logoContainer = GameObject.Find("Canvas/LogoContainer").transform;
        returnBtn = logoContainer.Find("ReturnBtn").GetComponent<Button>();
        returnBtn.onClick.AddListener(returnBtnClicked);
        helpBtn = logoContainer.Find("HelpBtn").GetComponent<Button>();
        helpBtn.onClick.AddListener(helpBtnClicked);
        settingsBtn = logoContainer.Find("SettingsBtn").GetComponent<Button>();
        settingsBtn.onClick.AddListener(settingsBtnClicked);
        //alertContainer
        Transform alertContainerTf = GameObject.Find("Canvas").transform.Find("AlertContainer");
        alertContainer = new AlertContainer(alertContainerTf);
        //1.input
        //temp init
        Transform mainContainer = GameObject.Find("Canvas/MainContainer").transform;
        scrollRect = mainContainer.Find("ScrollRect").GetComponent<ScrollRect>();
        horizontalBar = mainContainer.Find("HorizontalBar").GetComponent<Scrollbar>();
        verticalContent1 = mainContainer.Find("ScrollRect/Content1").transform as RectTransform;
        verticalContent2 = mainContainer.Find("ScrollRect/Content2").transform as RectTransform;
        verticalContent3 = mainContainer.Find("ScrollRect/Content3").transform as RectTransform;
        // Set before any HeightHItem is created, so the rows of new points have a parent to go
        // into.
        HeightHItem.setVerticalContent(verticalContent1);
        horizontalContent = mainContainer.Find("BottomContainer/ScrollRect/Content").transform;
        calculateBtn = mainContainer.Find("CalculateBtn").GetComponent<Button>();
        addBtn = mainContainer.Find("BottomContainer/Button").GetComponent<Button>();
        addBtnImage = mainContainer.Find("BottomContainer/Button/Image").GetComponent<Image>();
        resultLb = mainContainer.Find("BottomContainer/ResultLb").GetComponent<Text>();
        //dotItem init 
        //水准点1
        HeightHItem dotItem1 = new HeightHItem(LevelPointType.BMPoint, addHorizontalItem());
        hItems.Add(dotItem1);
        dotItem1.addVItems(1);
        //水准点2
        HeightHItem dotItem2 = new HeightHItem(3, addHorizontalItem());
        hItems.Add(dotItem2);
        calculateBtn.onClick.AddListener(calculateBtnClicked);
        addBtn.onClick.AddListener(addBtnClicked);
        //2.setting
        //settings temp
        settingsContainer = GameObject.Find("Canvas").transform.Find("SettingsContainer");
        settingsToggles = new Toggle[2];
        // The scene objects are named from 1 (Toggle1, Input1…), while the arrays are indexed from
        // 0.
        for (int i = 1; i <= 2; i++)
        {
            settingsToggles[i - 1] = settingsContainer.Find("Toggle" + i).GetComponent<Toggle>();
        }
        settingsInputs = new InputField[3];
        for (int i = 1; i <= 3; i++)
        {
            settingsInputs[i - 1] = settingsContainer.Find("Input" + i).GetComponentInChildren<InputField>();
        }
        //init values
        settingsToggles[0].isOn = SettingParas.isShowUnit;
        settingsToggles[1].isOn = SettingParas.isInputDistance;
        settingsInputs[0].text = "" + SettingParas.Decimal;
        settingsInputs[1].text = "" + SettingParas.fh_allow;
        settingsInputs[2].text = "" + SettingParas.sightsCount;
        //添加监听
        settingsToggles[0].onValueChanged.AddListener(settingsToggles1Changed);
        settingsToggles[1].onValueChanged.AddListener(settingsToggles2Changed);
        settingsInputs[0].onEndEdit.AddListener(settingsInputs1Ended);
        settingsInputs[1].onEndEdit.AddListener(settingsInputs2Ended);
        settingsInputs[2].onEndEdit.AddListener(settingsInputs3Ended);
        //3.deleting
        Transform alertWindowTf = GameObject.Find("Canvas").transform.Find("AlertWindow");
        Transform alertCoverTf = GameObject.Find("Canvas").transform.Find("AlertCover");
        alertWindow = new AlertWindow(alertCoverTf.gameObject, alertWindowTf);
        // Confirming the dialog deletes the selected point; HeightHItem gets the same window so
        // that its items can open it.
        alertWindow.confirmBtn.onClick.AddListener(deleteCurrentHItem);
        HeightHItem.setAlertWindow(alertWindow);
    }

    // Update is called once per frame
    void Update()
    {
        //返回键
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The Escape key behaves exactly like the return button.
            returnBtnClicked();
        }
    }

    #region button clicked
    private void returnBtnClicked()
    {
        // From input the scene is left for MainScene; from either result view it goes back to
        // input.
        if (mode == SceneMode.InputData)
        {
            SceneManager.LoadScene("MainScene");
        }
        else
        {
            setSceneMode(SceneMode.InputData);
        }
    }
    private void helpBtnClicked()
    {
        GameObject temp = GameObject.Find("Canvas").transform.Find("HelpImage").gameObject;
        temp.SetActive(!temp.activeInHierarchy);
    }
    private void settingsBtnClicked()
    {
        if (!settingsContainer.gameObject.activeInHierarchy)
        {
            settingsContainer.gameObject.SetActive(true);
        }
    }
    private void calculateBtnClicked()
    {
        // Writes the open rows into their point first, so the selected point's latest edits are
        // included in the array below.
        currentVItems.setLevelPoint();
        int length = hItems.Count;
        LevelPoint[] levelPoints = new LevelPoint[length];
        for (int i = 0; i < length; i++)
        {
            levelPoints[i] = hItems[i].levelPoint;
        }
        // Points are passed in hItems order, with index 0 as the first point.
        cal = new LevelCalculation(LevelRouteType.GeneralBranch, levelPoints);
        if (SettingParas.isInputDistance)
        {
            cal.setDistance();
        }
        cal.calculate();
        setSceneMode(SceneMode.SmallResultOutput);
    }
    /// <summary>
    /// 增加HItem，删除HItem，扩展视图，收缩视图
    /// </summary>
    private void addBtnClicked()
    {
        // The new point becomes the selected one, and the point that was last before it is changed
        // to a TurningPoint. With only two points nothing changes, so the first point stays a
        // BMPoint. For example, after adding a third point, hItems[1] becomes a TurningPoint.
        HeightHItem dotItem = new HeightHItem(3, addHorizontalItem());
        hItems.Add(dotItem);
        dotItem.toggle.isOn = true;
        if (pointCount != 2)
        {
            hItems[pointCount - 2].typeIndex = LevelPointType.TurningPoint;
        }
        //activity scrollrect
        if (pointCount > 5)
        {
            int more = pointCount - 5;
            RectTransform temp = horizontalContent as RectTransform;
            float itemWidth = 180f;
            float distance = itemWidth * more + (Screen.width - 160f);
            temp.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, distance);
            temp.sizeDelta = new Vector2(180 * pointCount, 210);
        }
    }
    private void extendBtnClicked()
    {
        // The mode is set here because this method is reached both from setSceneMode and from the
        // add button; shrinkBtnClicked sets its mode the same way.
        mode = SceneMode.BigResultOutput;
        // From here the add button switches to the small table instead of adding points.
        addBtnImage.sprite = sprites[4];
        addBtn.onClick.RemoveAllListeners();
        addBtn.onClick.AddListener(shrinkBtnClicked);
        horizontalBar.gameObject.SetActive(true);
        destroyContent1();
        destroyContent2();
        verticalContent3.gameObject.SetActive(true);
        scrollRect.horizontal = true;
        scrollRect.horizontalScrollbar = horizontalBar;
        scrollRect.content = verticalContent3;
        //content3
        for (int i = 0; i < pointCount; i++)
        {
            ResultItem rItem;
            if (i == 0)
            {
                rItem = new ResultItem(addBigResultItem(), 7);
                rItem.setLabelForBigResult(0, 0, hItems[i].levelPoint, cal.stations[i]);
            }
            else if (i == pointCount - 1)
            {
                rItem = new ResultItem(addBigResultItem(), 7);
                rItem.setLabelForBigResult(3, i - 1, hItems[i].levelPoint, cal.stations[i - 1]);
            }
            else
            {
                rItem = new ResultItem(addBigResultItem(), 7);
                rItem.setLabelForBigResult(1, i - 1, hItems[i].levelPoint, cal.stations[i - 1]);
                rItem = new ResultItem(addBigResultItem(), 7);
                rItem.setLabelForBigResult(2, i, hItems[i].levelPoint, cal.stations[i]);
            }
        }
    }
    private void shrinkBtnClicked()
    {
        mode = SceneMode.SmallResultOutput;
        // Mirrors extendBtnClicked: the add button now switches back to the big table, and the
        // sideways scrolling is turned off.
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
        //content2
        for (int i = 0; i < pointCount; i++)
        {
            ResultItem rItem = new ResultItem(addSmallResultItem(), 3);
            if (i == 0)
            {
                rItem.setLabelForSmallHResult(hItems[i].levelPoint);
            }
            else
            {
                rItem.setLabelForSmallHResult(hItems[i].levelPoint, cal.stations[i - 1]);
            }
        }
    }
    #endregion

    #region toggles and inputs listener
    private void settingsToggles1Changed(bool value)
    {
        SettingParas.isShowUnit = value;
        // Unit display affects every view, so the current view is rebuilt: in input only the unit
        // labels change, and in a result view the table is cleared and drawn again.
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
    private void settingsToggles2Changed(bool value)
    {
        // Whether distances are entered can only change during input; otherwise the toggle is set
        // back to the stored value.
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
        // The number of decimals must be 0 to 10, and a result table that is showing is redrawn
        // with it. Text that does not parse as an integer changes nothing.
        int value = 0;
        if (int.TryParse(valueStr, out value))
        {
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
    private void settingsInputs2Ended(string valueStr)
    {
        // The allowed closure value can only change during input and must be above zero; a bad
        // value puts the stored one back into the field.
        if (mode != SceneMode.InputData)
        {
            alertContainer.alertText("请在输入数据时修改此参数");
            settingsInputs[1].text = "" + SettingParas.fh_allow;
            return;
        }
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
    private void settingsInputs3Ended(string valueStr)
    {
        // The sight count, 1 to 3, can only change during input. The open rows are saved first,
        // then every point is told about the new count. The rows are removed and rebuilt 0.05 s
        // later through Invoke, which finds addNewVItems by its name string, so renaming that
        // method breaks the rebuild.
        if (mode != SceneMode.InputData)
        {
            alertContainer.alertText("请在输入数据时修改此参数");
            settingsInputs[2].text = "" + SettingParas.sightsCount;
            return;
        }
        int value = 0;
        if (int.TryParse(valueStr, out value))
        {
            if (value >= 1 && value <= 3)
            {
                currentVItems.setLevelPoint();
                SettingParas.sightsCount = value;
                foreach (HeightHItem dotItem in hItems)
                {
                    dotItem.sightsCountChanged();
                }
                currentVItems.destroy2();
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
    #endregion

    #region delete current HItem (called by HItem)
    //deleteCurrentItem
    private void deleteCurrentHItem()
    {
        // index ends as the position of the first point whose toggle is on.
        int index = 0;
        foreach (HeightHItem item in hItems)
        {
            if (item.toggle.isOn)
            {
                break;
            }
            index++;
        }
        if (index < 0)
        {
            index = 0;
        }
        // Selection moves to the point before the deleted one, and only then is the deleted one
        // destroyed and removed from the list.
        hItems[index].toggle.isOn = false;
        hItems[index - 1].toggle.isOn = true;
        hItems[index].destroy();  //delete current
        hItems.RemoveAt(index);
    }
    #endregion

    #region scene mode
    private void setSceneMode(SceneMode newMode)
    {
        // mode is stored before the switch because the helpers called below, and later listeners,
        // read it.
        mode = newMode;
        switch (mode)
        {
            case SceneMode.InputData:
                destroyContent2();
                destroyContent3();
                // Both result tables are cleared and the input layout is restored; selecting the
                // first point opens its rows again.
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
                //horizontalContent rebuild
                horizontalContent.parent.gameObject.SetActive(true);
                hItems[0].toggle.isOn = true;
                break;
            case SceneMode.SmallResultOutput:
                calculateBtn.gameObject.SetActive(false);
                resultLb.gameObject.SetActive(true);
                horizontalContent.parent.gameObject.SetActive(false);
                // The selected point's toggle is turned off before the small table is built, and
                // the summary label is filled after it.
                currentVItems.hItem.toggle.isOn = false;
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
        // The summary shows the route name and the first point's id and height in metres. It then
        // shows either the total distance or the number of stations, which is the length of
        // cal.stations.
        resultLb.text = "线路名：无往返支水准路线";
        resultLb.text += "\n已知高程：" + hItems[0].levelPoint.id + " " + MathTools.RoundStr(hItems[0].levelPoint.height) + "m";
        if (SettingParas.isInputDistance)
        {
            resultLb.text += "\n各测段总长度：" + MathTools.RoundStr(cal.distance_sum) + "m";
        }
        else
        {
            resultLb.text += "\n总测站数：" + cal.stations.Length + "个";
        }
    }
    #endregion

    #region add new item
    public GameObject addHorizontalItem()
    {
        // Each item is loaded from Resources and parented with worldPositionStays false, so it
        // takes its layout from the container rather than keeping its world position.
        GameObject temp = Instantiate((GameObject)Resources.Load("Prefabs/DotToggleItem"));
        temp.transform.SetParent(horizontalContent, false);
        return temp;
    }
    public GameObject addSmallResultItem()
    {
        GameObject temp = Instantiate((GameObject)Resources.Load("Prefabs/SmallHLabelItem"));
        temp.transform.SetParent(verticalContent2, false);
        return temp;
    }
    public GameObject addBigResultItem()
    {
        GameObject temp = Instantiate((GameObject)Resources.Load("Prefabs/BigHLabelItem"));
        temp.transform.SetParent(verticalContent3, false);
        return temp;
    }
    private void addNewVItems()
    {
        currentVItems.addNewItems();
    }
    #endregion

    #region destroy contents
    private void destroyContent1()
    {
        // Only the open point's rows are destroyed; the container itself is just hidden.
        if (currentVItems != null)
        {
            currentVItems.destroy();
        }
        verticalContent1.gameObject.SetActive(false);
    }
    private void destroyContent2()
    {
        // Starts at 1, so the first child of the container is kept. Destroy takes effect at the
        // end of the frame, so childCount does not shrink while the loop runs.
        for (int i = 1; i < verticalContent2.childCount; i++)
        {
            GameObject temp = verticalContent2.GetChild(i).gameObject;
            Destroy(temp);
        }
        verticalContent2.gameObject.SetActive(false);
    }
    private void destroyContent3()
    {
        // Same as destroyContent2: the first child stays and the rest are destroyed.
        for (int i = 1; i < verticalContent3.childCount; i++)
        {
            GameObject temp = verticalContent3.GetChild(i).gameObject;
            Destroy(temp);
        }
        verticalContent3.gameObject.SetActive(false);
    }
    #endregion

    //clear resources
    void OnDestroy()
    {
        // Resets the type-level state of both classes (the content, alert window and sprites set
        // in Start) when this object is destroyed.
        HeightHItem.clearResources();
        HeightVItems.clearResources();
    }
}
