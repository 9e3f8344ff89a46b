/*
 * Runs a Unity scene where the user enters traverse points, computes a traverse of route type
 * DoubleConnexio and shows the results. Start wires up the UI and seeds five points into hItems, a
 * list it shares with TraverseHItem and TraverseVItems through their static setters, and each
 * point has a toggle in the horizontal strip. The scene moves between three modes through
 * setSceneMode: InputData, SmallResultOutput once calculateBtnClicked has filled outputs, and
 * BigResultOutput. The add button has one runtime listener, swapped between add, extend and shrink
 * to match the mode. Settings handlers write SettingParas and rebuild whichever view is showing,
 * and OnDestroy clears the static state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Algorithm;
using InterfaceClass;

public class GameManager2311 : MonoBehaviour
{
    /// <summary>
    /// Current view, read by the return button, the settings handlers and outputs rebuilding; only
    /// setSceneMode, extendBtnClicked and shrinkBtnClicked assign it.
    /// </summary>
    public SceneMode mode;

    /// <summary>
    /// Indices 0 and 1 are handed to TraverseVItems; 2, 3 and 4 become the add button's image in
    /// input, small-result and big-result mode, so at least five sprites are required.
    /// </summary>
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

    Text traverseAngleLb;

    List<TraverseHItem> hItems = new List<TraverseHItem>();   
    /// <summary>
    /// Read from TraverseHItem's static state, so it follows whichever point is selected; it can be
    /// null, which destroyContent1 checks.
    /// </summary>
    private TraverseVItems currentVItems => TraverseHItem.currentVItems;
    private int pointsCount => hItems.Count;

    Toggle[] settingsToggles;
    InputField[] settingsInputs;

    AlertContainer alertContainer;

    AlertWindow alertWindow;

    /// <summary>
    /// Kept after calculation because outputResultLb calls its range checks on the stored outputs.
    /// </summary>
    TraverseCalculation cal;

    /// <summary>
    /// Result array from the calculation: index 0 is the angle misclosure in radians, 1 the total
    /// length, 2 to 4 fx, fy and f, and 5 the relative misclosure T.
    /// </summary>
    double[] outputs;

    void Start()
    {
        Umeng.Analytics.Event("双定向附合导线");
        // Static setters: these values live on the types, not on this instance, which is why
        // OnDestroy must clear them.
        TraverseVItems.setSprites(sprites[0], sprites[1]);
        // The same list object is passed, so points later inserted or removed here are the ones
        // TraverseHItem and TraverseVItems see.
        TraverseVItems.setHItems(hItems);

        Transform logo = GameObject.Find("Canvas/LogoContainer").transform;
        returnBtn = logo.Find("ReturnBtn").GetComponent<Button>();
        helpBtn = logo.Find("HelpBtn").GetComponent<Button>();
        settingsBtn = logo.Find("SettingsBtn").GetComponent<Button>();
        returnBtn.onClick.AddListener(returnBtnClicked);
        helpBtn.onClick.AddListener(helpBtnClicked);
        settingsBtn.onClick.AddListener(settingsBtnClicked);

        Transform alertContainerTransform = GameObject.Find("Canvas").transform.Find("AlertContainer").transform;
        alertContainer = new AlertContainer(alertContainerTransform);

        //滚动区域
        Transform content = GameObject.Find("Canvas/MainContainer").transform;
        scrollRect = content.Find("ScrollRect").GetComponent<ScrollRect>();
        horizontalBar = content.Find("HorizontalBar").GetComponent<Scrollbar>();
        verticalContent1 = content.Find("ScrollRect/Content1").transform as RectTransform;
        verticalContent2 = content.Find("ScrollRect/Content2").transform as RectTransform;
        verticalContent3 = content.Find("ScrollRect/Content3").transform as RectTransform;
        TraverseHItem.setVerticalContent(verticalContent1);
        horizontalContent = content.Find("BottomContainer/ScrollRect/Content").transform;

        //底下按钮
        calculateBtn = content.Find("CalculateBtn").GetComponent<Button>();
        addBtn = content.Find("BottomContainer/Button").GetComponent<Button>();
        addBtnImage = content.Find("BottomContainer/Button/Image").GetComponent<Image>();
        resultLb = content.Find("BottomContainer/ResultLb").GetComponent<Text>();

        // The turning-angle column header in the big result table shows left or right from the
        // saved setting.
        traverseAngleLb = verticalContent3.Find("SmallTitle/Label2").GetComponent<Text>();
        if (SettingParas.isTraverseLeft)
        {
            traverseAngleLb.text = "转折角(左)";
        }
        else
        {
            traverseAngleLb.text = "转折角(右)";
        }

        //添加转折点
        TraverseHItem point1 = new TraverseHItem(1, addHorizontalItem());
        hItems.Add(point1);
        point1.addVItems(1);
        TraverseHItem point2 = new TraverseHItem(2, addHorizontalItem());
        hItems.Add(point2);
        TraverseHItem point3 = new TraverseHItem(3, addHorizontalItem());
        hItems.Add(point3);        
        TraverseHItem point7 = new TraverseHItem(7, addHorizontalItem());
        hItems.Add(point7);
        TraverseHItem point8 = new TraverseHItem(8, addHorizontalItem());
        hItems.Add(point8);

        calculateBtn.onClick.AddListener(calculateBtnClicked);
        addBtn.onClick.AddListener(addBtnClicked);

        //设置界面
        settingsContainer = GameObject.Find("Canvas").transform.Find("SettingsContainer");
        //选项
        settingsToggles = new Toggle[3];
        // Children are looked up by name, Toggle1 to Toggle3 and Input1 to Input3, so the array
        // order matches the handler numbering.
        for (int i = 1; i <= 3; i++)
        {
            settingsToggles[i - 1] = settingsContainer.Find("Toggle" + i).GetComponent<Toggle>();
        }
        //编辑框
        settingsInputs = new InputField[3];
        for (int i = 1; i <= 3; i++)
        {
            settingsInputs[i - 1] = settingsContainer.Find("Input" + i).GetComponentInChildren<InputField>();
        }
        //初始值
        settingsToggles[0].isOn = SettingParas.isShowUnit;
        settingsToggles[1].isOn = SettingParas.isSexagesimalForAngle;
        settingsToggles[2].isOn = SettingParas.isTraverseLeft;

        settingsInputs[0].text = "" + SettingParas.Decimal;
        settingsInputs[1].text = "" + SettingParas.fb_allow;
        settingsInputs[2].text = "" + SettingParas.T_allow;
        //监听器
        settingsToggles[0].onValueChanged.AddListener(settingsToggles1Changed);
        settingsToggles[1].onValueChanged.AddListener(settingsToggles2Changed);
        settingsToggles[2].onValueChanged.AddListener(settingsToggles3Changed);
        settingsInputs[0].onEndEdit.AddListener(settingsInputs1Ended);
        settingsInputs[1].onEndEdit.AddListener(settingsInputs2Ended);
        settingsInputs[2].onEndEdit.AddListener(settingsInputs3Ended);

        //警告窗口
        Transform alertWindowTransform = GameObject.Find("Canvas").transform.Find("AlertWindow").transform;
        GameObject alertCover = GameObject.Find("Canvas").transform.Find("AlertCover").gameObject;
        alertWindow = new AlertWindow(alertCover, alertWindowTransform);
        // Confirming the alert window removes whichever point is selected.
        alertWindow.confirmBtn.onClick.AddListener(deleteCurrentHItem);

        //传入水平按钮，为将来删除做准备
        TraverseHItem.setAlertWindow(alertWindow);
    }

    void Update()
    {
        // Escape behaves like the return button: back to input from a result view, otherwise leave
        // to MainScene.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            returnBtnClicked();
        }
    }

    void returnBtnClicked()
    {
        if (mode == SceneMode.InputData)
        {
            SceneManager.LoadScene("MainScene");
        }
        else
        {
            setSceneMode(SceneMode.InputData);
        }
    }

    void helpBtnClicked()
    {
        GameObject image = GameObject.Find("Canvas").transform.Find("HelpImage").gameObject;
        image.SetActive(!image.activeInHierarchy);
    }

    void settingsBtnClicked()
    {
        if (!settingsContainer.gameObject.activeInHierarchy)
        {
            settingsContainer.gameObject.SetActive(true);
        }
    }

    void calculateBtnClicked()
    {
        //更新转折点数据
        currentVItems.setTraversePoint();

        //计算
        int length = hItems.Count;
        // Points are copied in list order, so the strip order is the route order the calculation
        // sees.
        TraversePoint[] traverse_points = new TraversePoint[length];
        for (int i = 0; i < length; i++)
        {
            traverse_points[i] = hItems[i].point;
        }
        // The turning-angle side comes from the current setting, which is why the settings panel
        // only accepts that change during input.
        cal = new TraverseCalculation(TraverseRouteType.DoubleConnexio, traverse_points, SettingParas.isTraverseLeft);
        outputs = cal.calculate();

        //显示计算结果
        setSceneMode(SceneMode.SmallResultOutput);
    }

    void addBtnClicked()
    {
        //添加水平选项
        TraverseHItem point = new TraverseHItem(3, addHorizontalItem());
        // pointsCount is read before the insert, so new points always land before the last two;
        // e.g. [1,2,3,7,8] becomes [1,2,3,new,7,8].
        hItems.Insert(pointsCount - 2, point);
        point.toggle.transform.SetSiblingIndex(pointsCount - 2);
        // Turning the new toggle on makes the new point the selected one.
        point.toggle.isOn = true;

        //添加一个选项，水平滚动条向右延伸
        if (pointsCount > 5)
        {
            // Only points beyond the first five widen the strip; e.g. 6 points on a 1080-wide
            // screen give 180 + 920 = 1100.
            int minus = pointsCount - 5;
            RectTransform content = horizontalContent as RectTransform;
            float initialWidth = 180;
            float width = initialWidth * minus + (Screen.width - 160f);
            content.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, width);
            // Assigned after the inset call, so the final size is 180 per point by 210, e.g. 1080
            // for 6 points.
            content.sizeDelta = new Vector2(180 * pointsCount, 210);
        }
    }

    void extendBtnClicked()
    {
        mode = SceneMode.BigResultOutput;

        addBtnImage.sprite = sprites[4];
        // RemoveAllListeners clears only listeners added from code, so exactly one of add, extend
        // or shrink is bound at a time.
        addBtn.onClick.RemoveAllListeners();
        addBtn.onClick.AddListener(shrinkBtnClicked);

        horizontalBar.gameObject.SetActive(true);

        // Drops the input panel and the small table before filling the big table, so only one
        // content is active under the ScrollRect.
        destroyContent1();
        destroyContent2();
        verticalContent3.gameObject.SetActive(true);

        scrollRect.horizontal = true;
        scrollRect.horizontalScrollbar = horizontalBar;
        scrollRect.content = verticalContent3;

        // One big-table row per point, built from each point's type index and computed data.
        for (int i = 0; i < pointsCount; ++i)
        {
            ResultItem smallLabelItem = new ResultItem(addBigResultItem(), 10);
            smallLabelItem.setLabelForBigResult2(hItems[i].typeIndex, hItems[i].point);
        }
    }

    void shrinkBtnClicked()
    {
        mode = SceneMode.SmallResultOutput;
        addBtnImage.sprite = sprites[3];
        addBtn.onClick.RemoveAllListeners();
        // Here the add button becomes the extend button, so small and big views toggle from the
        // same button.
        addBtn.onClick.AddListener(extendBtnClicked);

        horizontalBar.gameObject.SetActive(false);

        // Content2 itself is not cleared here, so callers that rebuild the small table clear it
        // first.
        destroyContent1();
        destroyContent3();
        verticalContent2.gameObject.SetActive(true);

        scrollRect.horizontal = false;
        scrollRect.horizontalScrollbar = null;
        scrollRect.content = verticalContent2;

        for (int i = 0; i < pointsCount; ++i)
        {
            ResultItem smallLabelItem = new ResultItem(addSmallResultItem(), 3);
            smallLabelItem.setLabelForSmallHResult(hItems[i].point);
        }
    }

    #region 设置界面响应函数
    void settingsToggles1Changed(bool value)
    {
        SettingParas.isShowUnit = value;
        // In input mode only the labels change; in result modes the table is cleared and rebuilt
        // so the new setting shows.
        if (mode == SceneMode.InputData)
        {
            currentVItems.setUnitLbActive();
        }
        else if (mode == SceneMode.SmallResultOutput)
        {
            // Needed because shrinkBtnClicked does not clear content2, so the old rows would stay
            // alongside the new ones.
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
        SettingParas.isSexagesimalForAngle = value;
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

    void settingsToggles3Changed(bool value)
    {
        // The value and header are stored before the mode check, so outside input mode the change
        // still takes effect and the alert is only added on top.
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

    void settingsInputs1Ended(string valueStr)
    {
        int value = 0;
        // Text that is not an integer is ignored: no message, and the field keeps what was typed.
        if (int.TryParse(valueStr, out value))
        {
            // A valid value also rebuilds any shown result table so numbers use the new number of
            // decimal places.
            if (value >= 0 && value <= 10) //小数位取值为0-10
            {
                //成功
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
        // Tolerances only change during input; elsewhere the field is reset to the stored value.
        if (mode != SceneMode.InputData)
        {
            alertContainer.alertText("请在输入数据时修改此参数");
            settingsInputs[1].text = "" + SettingParas.fb_allow;
            return;
        }
        double value = 0d;
        if (double.TryParse(valueStr, out value))
        {
            // Zero and negative tolerances are rejected and the field is restored.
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
        double value = 0d;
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
                settingsInputs[2].text = "" + SettingParas.T_allow;
            }
        }
    }
    #endregion

    /// <summary>
    /// 删除当前控制点
    /// </summary>
    void deleteCurrentHItem()
    {
        //从小到大依次筛选。
        int deleteIndex = 0;       
        // Stops at the first point whose toggle is on; if none is on, deleteIndex ends equal to
        // the list count.
        foreach (TraverseHItem item in hItems)
        {
            if (item.toggle.isOn)
            {
                break;
            }
            ++deleteIndex;
        }
        if (deleteIndex < 0)
        {
            deleteIndex = 0;
        }

        //删除指定控制点
        hItems[deleteIndex].toggle.isOn = false;
        // Selects the previous point before the chosen one is destroyed; e.g. with [1,2,3,new,7,8]
        // and new selected, index 3 is removed and index 2 selected.
        hItems[deleteIndex - 1].toggle.isOn = true;
        hItems[deleteIndex].destroy();
        hItems.RemoveAt(deleteIndex);
    }

    void setSceneMode(SceneMode newMode)
    {
        mode = newMode;
        // Each case sets the active content, the add button and the scroll setup together, so
        // switching modes leaves no stale view.
        switch (mode)
        {
            case SceneMode.InputData:
                // Results are cleared on return to input; they are rebuilt on the next
                // calculation.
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
                // Shows the point strip again, which the small result view hides.
                horizontalContent.parent.gameObject.SetActive(true);
                //输入第一个数据时只能输入x1，y1，α起
                hItems[0].toggle.isOn = true;               
                break;
            case SceneMode.SmallResultOutput:
                calculateBtn.gameObject.SetActive(false);
                resultLb.gameObject.SetActive(true);
                horizontalContent.parent.gameObject.SetActive(false);
                //再传入第一个输入框这样才能把输入框中内容同水平按钮对应起来
                currentVItems.hItem.toggle.isOn = false;
                // Builds the small table and binds the add button to extend.
                shrinkBtnClicked();
                outputResultLb();
                break;
            case SceneMode.BigResultOutput:
                extendBtnClicked();
                break;
        }
    }

    void outputResultLb()
    {
        resultLb.text = "线路名：双定向附合导线控制测量";

        string fb = string.Empty;       
        // outputs[0] is in radians and is shown either as degrees, minutes and seconds or as
        // decimal degrees.
        if (SettingParas.isSexagesimalForAngle)
        {
            fb = MathTools.Rad2SexagesimalDegStr(outputs[0]);
        }
        else
        {
            fb = MathTools.Rad2DegStr(outputs[0]);
        }
        // The range checks come from the calculation object, while the shown bound is the
        // SettingParas tolerance in arc seconds.
        if (cal.isFbInRange(outputs))
        {
            resultLb.text += "\n角度闭合差fβ：" + fb + " < " + SettingParas.fb_allow + "″";
        }
        else
        {
            fb = "\n角度闭合差fβ：" + fb + ">" + SettingParas.fb_allow + "″";
            // Out-of-range lines are wrapped by SettingParas.alertStr before being appended.
            resultLb.text += SettingParas.alertStr(fb);
        }

        resultLb.text += "\n导线全长[D]：" + MathTools.Round(outputs[1]) + "m";
        resultLb.text += "\nfx=" + MathTools.Round(outputs[2]) + "m fy=" + MathTools.Round(outputs[3]) + "m f=" + MathTools.Round(outputs[4]) + "m";

        // T is shown as a fraction string and compared against T_allow the same way as the angle
        // misclosure.
        string fTotal = MathTools.FractionStr(outputs[5]);
        if (cal.isTInRange(outputs))
        {
            resultLb.text += "\n导线全长相对闭合差T：" + fTotal + " < " + SettingParas.T_allow;
        }
        else
        {
            fb = "\n导线全长相对闭合差T：" + fTotal + " > " + SettingParas.T_allow;
            resultLb.text += SettingParas.alertStr(fb);
        }
    }

    #region Scene相关
    /// <summary>
    /// 水平滚动区域，添加一个转折点
    /// </summary>
    public GameObject addHorizontalItem()
    {
        // Each call loads the prefab from Resources and parents it without keeping world position,
        // so it takes the strip's layout.
        GameObject item = GameObject.Instantiate((GameObject)Resources.Load("Prefabs/DotToggleItem"));
        item.transform.SetParent(horizontalContent, false);
        return item;
    }

    /// <summary>
    /// 添加小结果Item
    /// </summary>
    public GameObject addSmallResultItem()
    {
        // Rows go under content2, which destroyContent2 clears starting at its second child.
        GameObject item = GameObject.Instantiate((GameObject)Resources.Load("Prefabs/SmallTLabelItem"));
        item.transform.SetParent(verticalContent2, false);
        return item;
    }

    /// <summary>
    /// 添加大结果Item
    /// </summary>
    public GameObject addBigResultItem()
    {
        GameObject item = GameObject.Instantiate((GameObject)Resources.Load("Prefabs/BigTLabelItem2"));
        item.transform.SetParent(verticalContent3, false);
        return item;
    }
    #endregion

    #region 清空内容
    /// <summary>
    /// 清空Content1的所有内容
    /// </summary>
    void destroyContent1()
    {     
        if (currentVItems != null)
        {
            currentVItems.destroy();
        }
        verticalContent1.gameObject.SetActive(false);
    }

    /// <summary>
    /// 清空Content2的所有内容
    /// </summary>
    void destroyContent2()
    {
        // Starts at 1 so the first child stays; Destroy is deferred to the end of the frame, so
        // childCount does not shrink while looping.
        for (int i = 1; i < verticalContent2.childCount; ++i)
        {
            GameObject item = verticalContent2.GetChild(i).gameObject;
            GameObject.Destroy(item);
        }
        verticalContent2.gameObject.SetActive(false);
    }

    /// <summary>
    /// 清空Content3的所有内容
    /// </summary>
    void destroyContent3()
    {
        // Same pattern as content2: child 0, which holds SmallTitle with the turning-angle label,
        // is kept.
        for (int i = 1; i < verticalContent3.childCount; ++i)
        {
            GameObject item = verticalContent3.GetChild(i).gameObject;
            GameObject.Destroy(item);
        }
        verticalContent3.gameObject.SetActive(false);
    }
    #endregion

    void OnDestroy()
    {
        // Clears the static state set in Start so a reloaded scene does not keep references to
        // destroyed objects.
        TraverseHItem.clearResources();
        TraverseVItems.clearResources();
    }
}
