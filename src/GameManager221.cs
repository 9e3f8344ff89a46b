/*
 * Runs a Unity scene where the user enters a closed traverse and views its computed results. Start
 * looks up the UI, attaches listeners, builds four starting point items (the first and last linked
 * to each other) and copies SettingParas values into the settings controls. The calculate button
 * opens a second window whose two buttons choose exterior or interior angles. That choice then
 * runs calculate, which passes the points to TraverseCalculation and keeps its outputs. The shared
 * mode field decides which handler the add button runs and which content is shown: input rows
 * (Content1), the short result list (Content2) or the wide result table (Content3).
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using InterfaceClass;
using Algorithm;

/// <summary>
/// Several handlers read mode, hItems, cal and outputs, so a result view must only be built after
/// calculate has filled cal and outputs.
/// </summary>
public class GameManager221 : MonoBehaviour
{
    //界面模式
    public SceneMode mode = SceneMode.InputData;

    //界面上的图片
    public Sprite[] sprites;

    // Logo Container
    private Button returnBtn;
    private Button helpBtn;
    private Button settingsBtn;

    // Settings Container
    private Transform settingsContainer;
    /// <summary>
    /// Index 0 holds isShowUnit, index 1 isSexagesimalForAngle and index 2 isTraverseLeft; they are
    /// read from Toggle1 to Toggle3.
    /// </summary>
    private Toggle[] settingsToggles;
    /// <summary>
    /// Index 0 edits Decimal, index 1 fb_allow and index 2 T_allow; they are read from Input1 to
    /// Input3.
    /// </summary>
    private InputField[] settingsInputs;

    // 通知窗口控件
    private AlertContainer alertContainer;

    // 确认窗口控件
    private AlertWindow alertWindow;

    // 第二个确认窗口
    private Transform alertWindow2;
    /// <summary>
    /// Btn1 (index 0) runs the calculation with exterior angles and Btn2 (index 1) with interior
    /// angles.
    /// </summary>
    private Button[] alertBtns;
    /// <summary>
    /// Is written by alertBtn1Clicked or alertBtn2Clicked just before calculate copies it onto the
    /// calculation object.
    /// </summary>
    private bool isInterior;//计算内角还是外角，用于第二个确认窗口的回调

    // MainContainer
    private ScrollRect scrollRect;
    /// <summary>
    /// Is shown and attached to scrollRect only in BigResultOutput mode, where the wide table needs
    /// horizontal scrolling.
    /// </summary>
    private Scrollbar horizontalBar;
    /// <summary>
    /// Content1 holds the input rows, Content2 the short result list and Content3 the wide result
    /// table; only one is active at a time.
    /// </summary>
    private RectTransform verticalContent1;
    private RectTransform verticalContent2;
    private RectTransform verticalContent3;
    /// <summary>
    /// Holds the dot toggles, one per point; its parent is hidden in result modes and shown again
    /// in input mode.
    /// </summary>
    private Transform horizontalContent;
    private Button calculateBtn;
    private Button addBtn;//继续添加按钮
    private Image addBtnImage;
    /// <summary>
    /// Is visible only in result modes, where outputResultLb writes the summary into it.
    /// </summary>
    private Text resultLb;
    private Text traverseAngleLb;

    // 横向排列部分
    private List<TraverseHItem> hItems = new List<TraverseHItem>();
    /// <summary>
    /// Reads static state kept on TraverseHItem, so it can be null; destroyContent1 checks for
    /// that.
    /// </summary>
    private TraverseVItems currentVItems
    {
        get { return TraverseHItem.currentVItems; }
    }
    /// <summary>
    /// Counts every item, including the closing last one. calculate declares a local of the same
    /// name that leaves the last item out.
    /// </summary>
    private int pointsCount
    {
        get { return hItems.Count; }
    }

    //导线计算
    private TraverseCalculation cal;
    //计算的结果
    private double[] outputs;

    // Use this for initialization
    void Start()
    {
        // Records an analytics event each time the scene starts.
        Umeng.Analytics.Event("闭合导线");

        //初始化静态资源
        TraverseVItems.setSprites(sprites[0], sprites[1]);
        TraverseVItems.setHItems(hItems);

        // LogoContainer
        var logoContainer = GameObject.Find("Canvas/LogoContainer").transform;
        returnBtn = logoContainer.Find("ReturnBtn").GetComponent<Button>();
        helpBtn = logoContainer.Find("HelpBtn").GetComponent<Button>();
        settingsBtn = logoContainer.Find("SettingsBtn").GetComponent<Button>();
        returnBtn.onClick.AddListener(returnBtnClicked);
        helpBtn.onClick.AddListener(helpBtnClicked);
        settingsBtn.onClick.AddListener(settingsBtnClicked);

        // 刚初始化时显示通知的文字容器
        var alertTransform = GameObject.Find("Canvas").transform.Find("AlertContainer").transform;
        alertContainer = new AlertContainer(alertTransform);

        //MainContainer
        var mainContainer = GameObject.Find("Canvas/MainContainer").transform;
        scrollRect = mainContainer.Find("ScrollRect").GetComponent<ScrollRect>();
        horizontalBar = mainContainer.Find("HorizontalBar").GetComponent<Scrollbar>();
        verticalContent1 = mainContainer.Find("ScrollRect/Content1").transform as RectTransform;
        verticalContent2 = mainContainer.Find("ScrollRect/Content2").transform as RectTransform;
        verticalContent3 = mainContainer.Find("ScrollRect/Content3").transform as RectTransform;
        // Gives TraverseHItem the input content as its parent for vertical rows.
        TraverseHItem.setVerticalContent(verticalContent1);

        horizontalContent = mainContainer.Find("BottomContainer/ScrollRect/Content").transform;
        calculateBtn = mainContainer.Find("CalculateBtn").GetComponent<Button>();
        addBtn = mainContainer.Find("BottomContainer/Button").GetComponent<Button>();
        addBtnImage = mainContainer.Find("BottomContainer/Button/Image").GetComponent<Image>();
        resultLb = mainContainer.Find("BottomContainer/ResultLb").GetComponent<Text>();
        traverseAngleLb = verticalContent3.Find("SmallTitle/Label2").GetComponent<Text>();
        // Sets the column title from the current left/right setting; settingsToggles3Changed later
        // updates the same label.
        if (SettingParas.isTraverseLeft)
            traverseAngleLb.text = "转折角(左)";
        else
            traverseAngleLb.text = "转折角(右)";

        // Seeds the list with a type-5 first item, two type-3 middle items and a type-6 last item.
        // Type 3 is also the type addBtnClicked uses for new middle points. deleteCurrentHItem
        // never goes below these four items.
        var itemA = new TraverseHItem(5,
            addHorizontalItem());
        hItems.Add(itemA);
        var item5 = new TraverseHItem(3,
            addHorizontalItem());
        hItems.Add(item5);
        var item10 = new TraverseHItem(3,
            addHorizontalItem());
        hItems.Add(item10);
        var itemB = new TraverseHItem(6,
            addHorizontalItem());
        hItems.Add(itemB);
        //连接两个垂直部件
        itemA.relevantHItem = itemB;
        itemB.relevantHItem = itemA;
        // Builds the vertical input rows for the first item, passing 5 as the argument.
        itemA.addVItems(5);

        calculateBtn.onClick.AddListener(calculateBtnClicked);
        addBtn.onClick.AddListener(addBtnClicked);

        // 连接setting container
        settingsContainer = GameObject.Find("Canvas").transform.Find("SettingsContainer");

        //Toggle和input栏
        settingsToggles = new Toggle[3];
        // The child names are numbered from 1 while the array starts at 0, hence i - 1.
        for (int i = 1; i <= 3; i++)
        {
            settingsToggles[i - 1] = settingsContainer.Find("Toggle" + i).GetComponent<Toggle>();
        }
        settingsInputs = new InputField[3];
        for (int i = 1; i <= 3; i++)
        {
            settingsInputs[i - 1] =
                settingsContainer.Find("Input" + i).GetComponentInChildren<InputField>();
        }

        // The controls are filled before any listener is attached. Setting Toggle.isOn raises
        // onValueChanged, so attaching listeners first would run the handlers and show "success"
        // alerts at start-up.
        settingsToggles[0].isOn = SettingParas.isShowUnit;
        settingsToggles[1].isOn = SettingParas.isSexagesimalForAngle;
        settingsToggles[2].isOn = SettingParas.isTraverseLeft;
        // Prepending string.Empty converts the number to its text form.
        settingsInputs[0].text = string.Empty + SettingParas.Decimal;
        settingsInputs[1].text = string.Empty + SettingParas.fb_allow;
        settingsInputs[2].text = string.Empty + SettingParas.T_allow;
        settingsToggles[0].onValueChanged.AddListener(settingsToggles1Changed);
        settingsToggles[1].onValueChanged.AddListener(settingsToggles2Changed);
        settingsToggles[2].onValueChanged.AddListener(settingsToggles3Changed);
        settingsInputs[0].onEndEdit.AddListener(settingsInputs1Ended);
        settingsInputs[1].onEndEdit.AddListener(settingsInputs2Ended);
        settingsInputs[2].onEndEdit.AddListener(settingsInputs3Ended);

        // 确认窗口
        var alertWindowCover = GameObject.Find("Canvas").transform.Find("AlertWindow");
        var coverObj = GameObject.Find("Canvas").transform.Find("AlertCover").gameObject;
        alertWindow = new AlertWindow(coverObj, alertWindowCover);
        // The first confirm window is shared with TraverseHItem, and its confirm button deletes
        // the selected point.
        alertWindow.confirmBtn.onClick.AddListener(deleteCurrentHItem);
        TraverseHItem.setAlertWindow(alertWindow);

        // 第二个确认窗口
        alertWindow2 = GameObject.Find("Canvas").transform.Find("AlertWindow2");
        alertBtns = new Button[2];
        alertBtns[0] = alertWindow2.Find("Btn1").GetComponent<Button>();
        alertBtns[1] = alertWindow2.Find("Btn2").GetComponent<Button>();
        // Both buttons close the window and start the calculation; they differ only in the
        // isInterior value they set.
        alertBtns[0].onClick.AddListener(alertBtn1Clicked);
        alertBtns[1].onClick.AddListener(alertBtn2Clicked);
    }

    // Update is called once per frame
    void Update()
    {
        // The Escape key, which is also the Android back key in Unity, behaves like the return
        // button.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            returnBtnClicked();
        }
    }

    #region button event

    /// <summary>
    /// In input mode this leaves for MainScene; from either result mode it returns to data entry
    /// without reloading the scene.
    /// </summary>
    private void returnBtnClicked()
    {
        //如果是从主菜单进入
        if (mode == SceneMode.InputData)
            SceneManager.LoadScene("MainScene");
        else
            //回到输入界面
            setSceneMode(SceneMode.InputData);
    }

    private void helpBtnClicked()
    {
        GameObject helpContainer = GameObject.Find("Canvas").transform.Find("HelpImage").gameObject;
        // Each press flips the help image between shown and hidden.
        helpContainer.SetActive(!helpContainer.activeInHierarchy);
    }

    private void settingsBtnClicked()
    {
        // Only opens the settings panel; this handler never closes it.
        if (!settingsContainer.gameObject.activeInHierarchy)
            settingsContainer.gameObject.SetActive(true);
    }

    /// <summary>
    /// The calculation waits until one of the two buttons in the second window picks the angle
    /// type.
    /// </summary>
    private void calculateBtnClicked()
    {
        //弹出窗口
        alertWindow.cover.SetActive(true);
        alertWindow2.gameObject.SetActive(true);
    }

    /// <summary>
    /// 必须有两个确认点
    /// 
    /// 依次记录观测角
    /// 0：起始点（已知点）
    /// 1（未知点）
    /// 2（未知点）（始终和1相等）
    /// 3-content（未知点）
    /// length-1（已知点）
    /// 1到length-1的点即为观测点
    /// </summary>
    private void calculate()
    {
        //数据转换
        currentVItems.setTraversePoint();
        // Leaves the last item out, because it closes the loop back to the first point. For
        // example, 5 items give 4 points, taken from indexes 0 to 3.
        int pointsCount = hItems.Count - 1;
        Algorithm.TraversePoint[] points = new Algorithm.TraversePoint[pointsCount];
        for (int i = 0; i < pointsCount; i++)
        {
            points[i] = hItems[i].point;
        }

        //计算
        cal = new TraverseCalculation(TraverseRouteType.Close,
        points, SettingParas.isTraverseLeft);
        // Must be set before cal.calculate(); its value comes from whichever alert button was
        // pressed.
        cal.isInteriorAngle = isInterior;
        // outputResultLb reads the outputs as: 0 angular misclosure in radians, 1 total length, 2
        // and 3 fx and fy, 4 f, and 5 relative closure T.
        outputs = cal.calculate();

        // Switching mode builds the short result list and the summary label from the new outputs.
        setSceneMode(SceneMode.SmallResultOutput);
    }

    private void addBtnClicked()
    {
        var newHItem = new TraverseHItem(3,
            addHorizontalItem());
        // pointsCount is read before the insert, so with 4 items the new item goes to index 3 and
        // the closing item stays last.
        hItems.Insert(pointsCount - 1, newHItem);
        newHItem.toggle.transform.SetSiblingIndex(pointsCount - 1);
        // Selects the new point, so its rows become the ones being edited.
        newHItem.toggle.isOn = true;

        // With more than 5 dots the strip is widened. For 6 items: index = 1, offsetX = 180 +
        // Screen.width - 160, and the width is 180 × 6 = 1080 with height 210.
        if (pointsCount > 5)
        {
            //计算content
            int index = pointsCount - 5;
            RectTransform rectTr = horizontalContent as RectTransform;

            float itemWidth = 180.0f;
            float offsetX = itemWidth * index + Screen.width - 160.0f;

            // Pins the strip to the left edge; the sizeDelta line after it then sets the final
            // size.
            rectTr.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0f, offsetX);
            rectTr.sizeDelta = new Vector2(itemWidth * pointsCount, 210);
        }

    }

    private void extendBtnClicked()
    {
        // Switches to the wide table and changes the add button into a shrink button.
        mode = SceneMode.BigResultOutput;
        addBtnImage.sprite = sprites[4];
        addBtn.onClick.RemoveAllListeners();
        addBtn.onClick.AddListener(shrinkBtnClicked);

        horizontalBar.gameObject.SetActive(true);
        // Clears the input rows and the short list before Content3 is filled, so only one content
        // stays active.
        destroyContent1();
        destroyContent2();
        verticalContent3.gameObject.SetActive(true);
        scrollRect.horizontal = true;
        scrollRect.horizontalScrollbar = horizontalBar;
        scrollRect.content = verticalContent3;

        // Adds one row per item. The last row shows the first item's point with the last item's
        // typeIndex, so the table ends where it began.
        for (int i = 0; i < pointsCount; i++)
        {
            var resultItem = new ResultItem(addBigResultItem(), 10);
            if (i == pointsCount - 1)
                resultItem.setLabelForBigResult2(hItems[i].typeIndex,
                    hItems[0].point);
            else
                resultItem.setLabelForBigResult2(hItems[i].typeIndex,
                    hItems[i].point);
        }
    }

    private void shrinkBtnClicked()
    {
        // Mirrors extendBtnClicked: it changes the button back to extend and fills the short list
        // in Content2.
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

        // Uses the same closing rule as the wide table: the last row shows hItems[0].point.
        for (int i = 0; i < pointsCount; i++)
        {
            var resultItem = new ResultItem(addSmallResultItem(), 3);
            if (i == pointsCount - 1)
                resultItem.setLabelForSmallHResult(hItems[0].point);
            else
                resultItem.setLabelForSmallHResult(hItems[i].point);
        }
    }

    /// <summary>
    /// 是否显示单位
    /// </summary>
    private void settingsToggles1Changed(bool value)
    {
        // In input mode only the unit labels change; in a result mode the visible list or table is
        // cleared and built again so the new setting shows.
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

    /// <summary>
    /// 是否使用度分秒的角度类型
    /// </summary>
    private void settingsToggles2Changed(bool value)
    {
        // Rebuilds the visible result view so angles switch between degree-minute-second and
        // decimal form.
        SettingParas.isSexagesimalForAngle = value;
        if (mode == SceneMode.InputData)
            currentVItems.setAngleStyle();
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
    /// 切换左前角和右前角
    /// </summary>
    private void settingsToggles3Changed(bool value)
    {
        // The setting and the title label change in every mode. In result modes an extra alert
        // asks the user to change it during input, and the existing outputs are not recomputed.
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
            alertContainer.alertText("请在输入数据时修改此参数");
    }

    private void settingsInputs1Ended(string valueStr)
    {
        // Only whole numbers from 0 to 10 are accepted. "12" shows an alert and puts back the
        // previous value, while text that fails to parse is ignored and left in the field. A valid
        // value rebuilds whichever result view is showing.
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
                settingsInputs[0].text = string.Empty + SettingParas.Decimal;
            }
        }
    }

    private void settingsInputs2Ended(string valueStr)
    {
        // This limit can be changed only in input mode; otherwise the typed text is replaced by
        // the stored value.
        if (mode != SceneMode.InputData)
        {
            alertContainer.alertText("请在输入数据时修改此参数");
            settingsInputs[1].text = string.Empty + SettingParas.fb_allow;
            return;
        }

        double value = 0.0;
        if (double.TryParse(valueStr, out value))
        {
            // The value must be above zero; "0" or "-5" is rejected and the old value is restored.
            if (value > 0)
            {
                SettingParas.fb_allow = value;
                alertContainer.fadeText("参数设置成功");
            }
            else
            {
                alertContainer.alertText("闭合差须大于0");
                settingsInputs[1].text = string.Empty + SettingParas.fb_allow;
            }
        }
    }

    private void settingsInputs3Ended(string valueStr)
    {
        // Follows the same rules as settingsInputs2Ended, applied to T_allow and Input3.
        if (mode != SceneMode.InputData)
        {
            alertContainer.alertText("请在输入数据时修改此参数");
            settingsInputs[2].text = string.Empty + SettingParas.T_allow;
            return;
        }

        double value = 0.0;
        if (double.TryParse(valueStr, out value))
        {
            if (value > 0)
            {
                SettingParas.T_allow = value;
                alertContainer.fadeText("参数设置成功");
            }
            else
            {
                alertContainer.alertText("闭合差须大于0");
                settingsInputs[2].text = string.Empty + SettingParas.T_allow;
            }
        }
    }

    private void deleteCurrentHItem()
    {
        // More than four items are required, so the first, the last and at least two middle points
        // remain after a deletion.
        if (pointsCount > 4)
        {
            // Finds the position of the first item whose toggle is on, which is the point being
            // edited.
            int index = 0;
            foreach (var item in hItems)
            {
                if (item.toggle.isOn)
                    break;
                index++;
            }
            if (index < 0)
                index = 0;

            // The selection moves to the preceding item before the selected item is destroyed and
            // removed from the list.
            hItems[index].toggle.isOn = false;
            hItems[index - 1].toggle.isOn = true;
            hItems[index].destroy();
            hItems.RemoveAt(index);
        }
        else
        {
            alertContainer.alertText("删除失败，必须保证有两个未知点\n以构成一个闭合的多边形");
        }
    }

    private void alertBtn1Clicked()
    {
        alertWindow.cover.SetActive(false);
        alertWindow2.gameObject.SetActive(false);
        // Exterior angles are used for the calculation.
        isInterior = false;
        calculate();
    }

    private void alertBtn2Clicked()
    {
        alertWindow.cover.SetActive(false);
        alertWindow2.gameObject.SetActive(false);
        // Interior angles are used for the calculation.
        isInterior = true;
        calculate();
    }

    #endregion

    private void setSceneMode(SceneMode newMode)
    {
        // Every mode change goes through here, except the direct switches between the two result
        // views made by the extend and shrink buttons.
        mode = newMode;
        switch (mode)
        {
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

                // Returning to input turns the first point's toggle back on.
                hItems[0].toggle.isOn = true;
                break;
            case SceneMode.SmallResultOutput:
                calculateBtn.gameObject.SetActive(false);
                resultLb.gameObject.SetActive(true);
                horizontalContent.parent.gameObject.SetActive(false);

                // The current point is deselected before the short list and summary are built.
                currentVItems.hItem.toggle.isOn = false;
                shrinkBtnClicked();
                outputResultLb();
                break;
            case SceneMode.BigResultOutput:
                // The wide view is set up entirely by extendBtnClicked.
                extendBtnClicked();
                break;
        }
    }

    //将计算结果输出到结果标签中
    private void outputResultLb()
    {
        // Starts a new summary on each call, replacing any earlier text.
        resultLb.text = "线路名：闭合附合导线控制测量";

        //角度闭合差
        string angle = string.Empty;
        if (SettingParas.isSexagesimalForAngle)
        {
            // outputs[0] is in radians and is shown either as degrees-minutes-seconds or as
            // decimal degrees, depending on the setting.
            angle = MathTools.Rad2SexagesimalDegStr(outputs[0]);
        }
        else
        {
            angle = MathTools.Rad2DegStr(outputs[0]);
        }
        // The comparison is made by cal.isFbInRange. An out-of-range line is passed through
        // SettingParas.alertStr before it is added.
        if (cal.isFbInRange(outputs))
        {
            resultLb.text += "\n角度闭合差fβ：" + angle + " < " +
            SettingParas.fb_allow + "″";
        }
        else
        {
            // The angle variable is reused to hold the whole warning line.
            angle = "\n角度闭合差fβ：" + angle + ">" +
            SettingParas.fb_allow + "″";
            resultLb.text += SettingParas.alertStr(angle);
        }

        //导线全长
        resultLb.text += "\n导线全长[D]：" + MathTools.Round(outputs[1]) + "m";

        //坐标增量闭合差
        resultLb.text += "\nfx=" + MathTools.Round(outputs[2]) + "m" +
        " fy=" + MathTools.Round(outputs[3]) + "m" +
        " f=" + MathTools.Round(outputs[4]) + "m";

        //导线相对闭合差
        if (cal.isTInRange(outputs))
        {
            // T is formatted by MathTools.FractionStr and checked against T_allow by
            // cal.isTInRange.
            resultLb.text += "\n导线全长相对闭合差T：" + MathTools.FractionStr(outputs[5]) + " < " +
            SettingParas.T_allow;
        }
        else
        {
            angle = "\n导线全长相对闭合差T：" + MathTools.FractionStr(outputs[5]) + " > " +
            SettingParas.T_allow;
            resultLb.text += SettingParas.alertStr(angle);
        }
    }

    #region 一些在代码层面生成对象的方法

    public GameObject addHorizontalItem()
    {
        // Loads the prefab from Resources on each call. SetParent with false keeps the prefab's
        // local layout under the new parent.
        var go = Instantiate<GameObject>((GameObject)Resources.Load("Prefabs/DotToggleItem"));
        go.transform.SetParent(horizontalContent, false);
        return go;
    }

    public GameObject addSmallResultItem()
    {
        var go = Instantiate<GameObject>((GameObject)Resources.Load("Prefabs/SmallTLabelItem"));
        go.transform.SetParent(verticalContent2, false);
        return go;
    }

    public GameObject addBigResultItem()
    {
        var go = Instantiate<GameObject>((GameObject)Resources.Load("Prefabs/BigTLabelItem2"));
        go.transform.SetParent(verticalContent3, false);
        return go;
    }

    private void destroyContent1()
    {
        // currentVItems may be null, for example when no point is selected.
        if (currentVItems != null)
            currentVItems.destroy();
        verticalContent1.gameObject.SetActive(false);
    }

    private void destroyContent2()
    {
        // Starts at 1, so the child at index 0 stays. Destroy takes effect at the end of the
        // frame, so childCount does not shrink while the loop runs.
        for (int i = 1; i < verticalContent2.childCount; i++)
        {
            var item = verticalContent2.GetChild(i).gameObject;
            GameObject.Destroy(item);
        }
        verticalContent2.gameObject.SetActive(false);
    }

    private void destroyContent3()
    {
        // Keeps child 0 for the same reason; Start finds SmallTitle/Label2 inside this content by
        // name.
        for (int i = 1; i < verticalContent3.childCount; i++)
        {
            var item = verticalContent3.GetChild(i).gameObject;
            GameObject.Destroy(item);
        }
        verticalContent3.gameObject.SetActive(false);
    }

    #endregion

    /// <summary>
    /// Clears the static state that Start registered on both item classes, for example when
    /// returning to MainScene.
    /// </summary>
    void OnDestroy()
    {
        TraverseHItem.clearResources();
        TraverseVItems.clearResources();
    }
}
