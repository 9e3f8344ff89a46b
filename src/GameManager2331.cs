/*
 * Runs one Unity scene for a traverse calculation. Start finds the canvas UI, wires up the
 * buttons, toggles and inputs, and seeds three station items into hItems. The user edits stations
 * on the input page and presses calculate, which opens a bearing dialog. Its confirm button runs
 * calculate, which gathers each station's point, sets the first point's azimuth and passes the
 * array to TraverseCalculation. setSceneMode then switches between the input view, the compact
 * result view and the wide result view, each a separate content RectTransform swapped into one
 * ScrollRect. Settings live in static SettingParas, and the station list is shared with
 * TraverseHItem and TraverseVItems through static setters that OnDestroy clears.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
using Algorithm;
using InterfaceClass;
using System;

public class GameManager2331 : MonoBehaviour
{
    /// <summary>
    /// Current view. It is set by setSceneMode, extendBtnClicked and shrinkBtnClicked, and read by
    /// the settings handlers to decide which content to rebuild.
    /// </summary>
    public SceneMode mode;
    /// <summary>
    /// Indices 0 and 1 go to TraverseVItems. Index 2 is the add icon on the input page, 3 is the
    /// icon shown while the compact results are up, and 4 is the icon shown while the wide results
    /// are up.
    /// </summary>
    public Sprite[] sprites;

    //LogoContainer
    private Button returnBtn;
    private Button helpBtn;
    private Button settingsBtn;
    //SettingsContainer
    private Transform settingsContainer;
    //MainContainer
    private ScrollRect scrollRect;
    private Scrollbar horizontalBar;
    /// <summary>
    /// Content for the input page of the selected station; the ScrollRect shows it in InputData
    /// mode.
    /// </summary>
    private RectTransform verticalContent1;
    /// <summary>
    /// Content for one compact result row per station; rebuilt by shrinkBtnClicked.
    /// </summary>
    private RectTransform verticalContent2;
    /// <summary>
    /// Content for one wide result row per station, scrolled horizontally; rebuilt by
    /// extendBtnClicked.
    /// </summary>
    private RectTransform verticalContent3;
    /// <summary>
    /// Holds one toggle per station. addBtnClicked resizes it as stations are added.
    /// </summary>
    private Transform horizontalContent;
    private Button calculateBtn;
    private Button addBtn;
    private Image addBtnImage;
    private Text resultLb;
    private Text traverseAngleLb;
    
    //settingsContainer
    private Toggle[] settingsToggles;
    private InputField[] settingsInputs;

    //AlertWindow
    private AlertContainer alertContainer;
    private AlertWindow alertWindow;
    private Transform alertWindow2;
    private InputField[] alertInputs;
    private Text[] alertLbs;
    private Button[] alertBtns;
    //calculation and results
    TraverseCalculation cal;
    private double[] outputs;
    /// <summary>
    /// Ordered station list. The first and last entries stay at the ends because addBtnClicked
    /// inserts before the last one. The same list object is handed to TraverseVItems in Start, so
    /// it must not be replaced.
    /// </summary>
    private List<TraverseHItem> hItems = new List<TraverseHItem>();

    /// <summary>
    /// Reads the static selection held by TraverseHItem, not per-instance state, so it changes
    /// whenever another station toggle is switched on.
    /// </summary>
    private TraverseVItems currentVItems
    {
        get { return TraverseHItem.currentVItems; }
    }
    private int pointsCount
    {
        get { return hItems.Count; }
    }

    // Use this for initialization
    void Start()
    {
        // Records an analytics event each time the scene starts.
        Umeng.Analytics.Event("无定向附合导线");
        // The sprites and the shared station list are registered before any TraverseHItem is built
        // further down, so those items can use them.
        TraverseVItems.setSprites(sprites[0], sprites[1]);
        TraverseVItems.setHItems(hItems);

        GameObject Obj_LogoContainer = GameObject.Find("Canvas/LogoContainer");
        Transform LogoContainer = Obj_LogoContainer.transform;
        returnBtn = LogoContainer.Find("ReturnBtn").GetComponent<Button>();
        helpBtn = LogoContainer.Find("HelpBtn").GetComponent<Button>();
        settingsBtn = LogoContainer.Find("SettingsBtn").GetComponent<Button>();
        returnBtn.onClick.AddListener(returnBtnClicked);
        helpBtn.onClick.AddListener(helpBtnClicked);
        settingsBtn.onClick.AddListener(settingsBtnClicked);

        Transform Obj_AlertContainer = GameObject.Find("Canvas").transform.Find("AlertContainer").transform;
        alertContainer = new AlertContainer(Obj_AlertContainer);

        GameObject Obj_MainContainer = GameObject.Find("Canvas/MainContainer");
        Transform MainContainer = Obj_MainContainer.transform;
        scrollRect = MainContainer.Find("ScrollRect").GetComponent<ScrollRect>();
        horizontalBar = MainContainer.Find("HorizontalBar").GetComponent<Scrollbar>();
        verticalContent1 = MainContainer.Find("ScrollRect/Content1").transform as RectTransform;
        verticalContent2 = MainContainer.Find("ScrollRect/Content2").transform as RectTransform;
        verticalContent3 = MainContainer.Find("ScrollRect/Content3").transform as RectTransform;
        // Registered before the first station is created, so its rows have a parent.
        TraverseHItem.setVerticalContent(verticalContent1);

        horizontalContent = MainContainer.Find("BottomContainer/ScrollRect/Content").transform;
        calculateBtn = MainContainer.Find("CalculateBtn").GetComponent<Button>();
        addBtn = MainContainer.Find("BottomContainer/Button").GetComponent<Button>();
        addBtnImage = MainContainer.Find("BottomContainer/Button/Image").GetComponent<Image>();
        resultLb = MainContainer.Find("BottomContainer/ResultLb").GetComponent<Text>();
        traverseAngleLb = verticalContent3.Find("SmallTitle/Label2").GetComponent<Text>();
        // The angle column header follows the left/right setting loaded from SettingParas;
        // settingsToggles3Changed keeps it in step later.
        if (SettingParas.isTraverseLeft)
        {
            traverseAngleLb.text = "转折角(左)"; 
        }
        else
        { traverseAngleLb.text = "转折角(右)"; }
        //------------first page
        TraverseHItem firstItem = new TraverseHItem(10, addHorizontalItem());
        hItems.Add(firstItem);
        firstItem.addVItems(10);

        TraverseHItem secondItem = new TraverseHItem(3, addHorizontalItem());
        hItems.Add(secondItem);
        TraverseHItem thirdItem = new TraverseHItem(11, addHorizontalItem());
        hItems.Add(thirdItem);

        calculateBtn.onClick.AddListener(calculateBtnClicked);
        addBtn.onClick.AddListener(addBtnClicked);

        settingsContainer = GameObject.Find("Canvas").transform.Find("SettingsContainer");
        // Toggle1..Toggle3 and Input1..Input3 are looked up by name, so the scene children must
        // use those exact names. Array index i-1 matches name number i.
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
        // The controls are filled from SettingParas before the listeners are attached, so this
        // first fill does not fire the change handlers.
        settingsToggles[0].isOn = SettingParas.isShowUnit;
        settingsToggles[1].isOn = SettingParas.isSexagesimalForAngle;
        settingsToggles[2].isOn = SettingParas.isTraverseLeft;
        settingsInputs[0].text = string.Empty + SettingParas.Decimal;
        settingsInputs[1].text = string.Empty + SettingParas.fb_allow;
        settingsInputs[2].text = string.Empty + SettingParas.T_allow;
        settingsToggles[0].onValueChanged.AddListener(settingsToggles1Changed);
        settingsToggles[1].onValueChanged.AddListener(settingsToggles2Changed);
        settingsToggles[2].onValueChanged.AddListener(settingsToggles3Changed);
        settingsInputs[0].onEndEdit.AddListener(settingsInputs1Ended);
        settingsInputs[1].onEndEdit.AddListener(settingsInputs2Ended);
        settingsInputs[2].onEndEdit.AddListener(settingsInputs3Ended);

        Transform Obj_AlertWindow = GameObject.Find("Canvas").transform.Find("AlertWindow");
        GameObject Obj_Cover = GameObject.Find("Canvas").transform.Find("AlertCover").gameObject;
        alertWindow = new AlertWindow(Obj_Cover, Obj_AlertWindow);
        // The confirm button of the shared alert window always deletes the selected station; the
        // same window is given to TraverseHItem, which is what opens it.
        alertWindow.confirmBtn.onClick.AddListener(deleteCurrentHItem);
        TraverseHItem.setAlertWindow(alertWindow);

        alertWindow2 = GameObject.Find("Canvas").transform.Find("AlertWindow2");
        alertInputs = new InputField[4];
        alertLbs = new Text[4];
        alertBtns = new Button[2];
        // Input0/Label0 hold the decimal-degree bearing; Input1..3/Label1..3 hold the three
        // sexagesimal parts. calculateBtnClicked shows one group or the other.
        for (int i = 0; i < 4; i++)
        {
            alertInputs[i] = alertWindow2.Find("Input" + i).GetComponent<InputField>();
            alertLbs[i] = alertWindow2.Find("Label" + i).GetComponent<Text>();
        }
        alertBtns[0] = alertWindow2.Find("Btn1").GetComponent<Button>();
        alertBtns[1] = alertWindow2.Find("Btn2").GetComponent<Button>();
        alertBtns[0].onClick.AddListener(alertBtn1Clicked);
        alertBtns[1].onClick.AddListener(alertBtn2Clicked);

    }

    // Update is called once per frame
    void Update()
    {
        // Escape behaves exactly like the return button.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            returnBtnClicked();
        }
    }
    //--------------Events

    private void returnBtnClicked()
    {
        // On the input page this leaves for the main scene; from either result view it returns to
        // the input page instead.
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
        GameObject Obj_HelpImage = GameObject.Find("Canvas").transform.Find("HelpImage").gameObject;
        // Toggles the help image on and off; the object must exist under Canvas even while
        // inactive, because it is found through Transform.Find.
        Obj_HelpImage.SetActive(!Obj_HelpImage.activeInHierarchy);
    }
    private void settingsBtnClicked()
    {
        // This only opens the settings panel; nothing here closes it.
        if (!settingsContainer.gameObject.activeInHierarchy)
        {
            settingsContainer.gameObject.SetActive(true);
        }
    }
    private void calculateBtnClicked()
    {
        // Only opens the bearing dialog. The calculation runs when Btn2 is pressed
        // (alertBtn2Clicked), and Btn1 just closes the dialog.
        alertWindow.cover.SetActive(true);
        alertWindow2.gameObject.SetActive(true);
        // With sexagesimal angles on, the single decimal field is hidden and the three part fields
        // are shown; otherwise the reverse.
        if (SettingParas.isSexagesimalForAngle)
        {
            alertLbs[0].gameObject.SetActive(false);
            alertInputs[0].gameObject.SetActive(false);
            for (int i = 1; i < 4; i++)
            {
                alertLbs[i].gameObject.SetActive(true);
                alertInputs[i].gameObject.SetActive(true);
            }
        }
        else
        {
            alertLbs[0].gameObject.SetActive(true);
            alertInputs[0].gameObject.SetActive(true);
            for (int i = 1; i < 4; i++)
            {
                alertLbs[i].gameObject.SetActive(false);
                alertInputs[i].gameObject.SetActive(false);
            }
        }


    }

    private void calculate()
    {
        // Saves the page being edited into its station point first; without this, the last edits
        // on the open page would be left out of the calculation.
        currentVItems.setTraversePoint();//save the last point of the data

        int count = hItems.Count;
        TraversePoint[] points = new TraversePoint[count];
        for (int i = 0; i < count; i++)
        {
            points[i] = hItems[i].point;
        }
        if (SettingParas.isSexagesimalForAngle)
        {
            double value1, value2, value3;
            // A field that fails to parse leaves its value at 0, so empty input gives a bearing of
            // 0 rather than an error.
            double.TryParse(alertInputs[1].text, out value1);
            double.TryParse(alertInputs[2].text, out value2);
            double.TryParse(alertInputs[3].text, out value3);
            // The assumed bearing is stored on the first station in radians; the field set read
            // here matches what calculateBtnClicked showed.
            points[0].azimuth = MathTools.Sexagesimal2Rad(value1, value2, value3);
        }
        else
        {
            double value1 = 0;
            double.TryParse(alertInputs[0].text, out value1);
            points[0].azimuth = MathTools.Deg2Rad(value1);
        }

        // The whole point array goes in, with only points[0].azimuth set here. The result array is
        // kept in outputs for outputResultLb and the result rows.
        cal = new TraverseCalculation(TraverseRouteType.NoneConnexio, points, SettingParas.isTraverseLeft);
        outputs = cal.calculate();

        // Switches to the compact result view, which builds the rows and the summary label from
        // outputs.
        setSceneMode(SceneMode.SmallResultOutput);
    }
    private void addBtnClicked()
    {
        TraverseHItem toggleItem = new TraverseHItem(3, addHorizontalItem());
        // pointsCount is read before the insert. With 3 stations the new one goes to index 2, so
        // the last station stays last.
        hItems.Insert(pointsCount - 1, toggleItem);
        toggleItem.toggle.transform.SetSiblingIndex(pointsCount - 1);
        toggleItem.toggle.isOn = true;

        // Past five stations the toggle strip is widened by 180 per extra station. With 6 stations
        // and a screen width of 1080, addcount is 1 and destination is 180 + 920 = 1100. sizeDelta
        // then sets the size to 1080 by 210.
        if (pointsCount > 5)
        {
            int addcount = pointsCount - 5;
            RectTransform rt = horizontalContent as RectTransform;
            float width = 180; //width+spacing in toggle  width+seperation in verticalLayoutGroup
            float destination = width * addcount + (Screen.width - 160);//toggle add Screen width
            rt.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, destination);
            rt.sizeDelta = new Vector2(180 * pointsCount, 210);
        }
    }
    private void extendBtnClicked()
    {
        // Sets mode directly rather than through setSceneMode, and swaps the add button's listener
        // so the next press shrinks back.
        mode = SceneMode.BigResultOutput;
        addBtnImage.sprite = sprites[4];
        addBtn.onClick.RemoveAllListeners();
        addBtn.onClick.AddListener(shrinkBtnClicked);


        horizontalBar.gameObject.SetActive(true);
        // The input page and the compact rows are torn down before the wide rows are built into
        // content 3 with horizontal scrolling.
        destroyContent1();
        destroyContent2();
        verticalContent3.gameObject.SetActive(true);
        scrollRect.horizontal = true;
        scrollRect.horizontalScrollbar = horizontalBar;
        scrollRect.content = verticalContent3;
        for (int i = 0; i < pointsCount; i++)
        {
            // One wide row is created per station, labelled from the station's typeIndex and
            // point.
            ResultItem resultBig = new ResultItem(addBigResultItem(), 12);
            resultBig.setLabelForBigResult3(hItems[i].typeIndex, hItems[i].point);
        }
    }
    private void shrinkBtnClicked()
    {
        // Mirror of extendBtnClicked. It also serves as the builder for the compact view when
        // setSceneMode enters SmallResultOutput.
        mode = SceneMode.SmallResultOutput;
        addBtnImage.sprite = sprites[3];
        addBtn.onClick.RemoveAllListeners();
        addBtn.onClick.AddListener(extendBtnClicked);

        horizontalBar.gameObject.SetActive(false);
        // Content 1 is cleared because this can be reached straight from the input page through
        // setSceneMode.
        destroyContent1();
        destroyContent3();
        verticalContent2.gameObject.SetActive(true);
        scrollRect.horizontal = false;
        scrollRect.horizontalScrollbar = null;
        scrollRect.content = verticalContent2;
        for (int i = 0; i < pointsCount; i++)
        {
            ResultItem resultSmall = new ResultItem(addSmallResultItem(), 3);
            resultSmall.setLabelForSmallHResult(hItems[i].point);
        }
    }
    private void settingsToggles1Changed(bool value)
    {
        SettingParas.isShowUnit = value;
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
    private void settingsToggles3Changed(bool value)
    {
        SettingParas.isTraverseLeft = value;
        // The value is stored and the header changed before the mode check, so in a result view
        // the warning appears but the new setting stays stored.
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
    private void settingsInputs1Ended(string valueStr)
    {
        int value = 0;
        // Text that is not an integer is ignored without a message. Integers outside the inclusive
        // range 0 to 10 are rejected and the field is reset to the stored value.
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
        // The tolerance fields can only change on the input page. Elsewhere the field is reset and
        // nothing is stored.
        if (mode != SceneMode.InputData)
        {
            alertContainer.alertText("请在输入数据时修改此参数");
            settingsInputs[1].text = string.Empty + SettingParas.fb_allow;
            return;
        }

        double value = 0;
        if (double.TryParse(valueStr, out value))
        {
            // Zero and negative tolerances are rejected; text that cannot be parsed is ignored
            // without a message.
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
        if (mode != SceneMode.InputData)
        {
            alertContainer.alertText("请在输入数据时修改此参数");
            settingsInputs[2].text = string.Empty + SettingParas.T_allow;
            return;
        }
        double value = 0;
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
        // index becomes the position of the first station whose toggle is on. The previous station
        // is selected before the current one is destroyed and removed from hItems.
        int index = 0;
        foreach (var item in hItems)
        {
            if (item.toggle.isOn)
            {
                break;
            }
            index++;
        }
        if (index < 0) { index = 0; }
        hItems[index].toggle.isOn = false;
        hItems[index - 1].toggle.isOn = true;
        hItems[index].destroy();
        hItems.RemoveAt(index);
    }
    private void alertBtn1Clicked()
    {
        alertWindow.cover.gameObject.SetActive(false);
        alertWindow2.gameObject.SetActive(false);
    }
    /// <summary>
    /// Closes the dialog before calculate runs, so the dialog is already hidden when the result
    /// view comes up.
    /// </summary>
    private void alertBtn2Clicked()
    {
        alertWindow.cover.gameObject.SetActive(false);
        alertWindow2.gameObject.SetActive(false);
        calculate();
    }

    //---------------state mode
    private void setSceneMode(SceneMode newMode)
    {
        mode = newMode;
        switch (mode)
        {
            // Clears both result contents, restores the add listener and the station strip, and
            // reselects the first station so the input page shows it again.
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

                hItems[0].toggle.isOn = true;
                break;
            case SceneMode.SmallResultOutput:
                calculateBtn.gameObject.SetActive(false);
                resultLb.gameObject.SetActive(true);
                horizontalContent.parent.gameObject.SetActive(false);

                // The selected station is switched off before shrinkBtnClicked builds the compact
                // rows.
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
        resultLb.text = "线路名：无定向附合导线控制测量";

        string alertStr = string.Empty;
        if (SettingParas.isSexagesimalForAngle)
        {
            // outputs[0] and outputs[1] are angles in radians and outputs[2] and outputs[3] are
            // lengths in metres. Angles are formatted according to the sexagesimal setting.
            resultLb.text += "\n闭合边方位角α：" + MathTools.Rad2SexagesimalDegStr(outputs[0]);
            resultLb.text += "\n假定闭合边方位角α：" + MathTools.Rad2SexagesimalDegStr(outputs[1]);
        }
        else
        {
            resultLb.text += "\n闭合边方位角α：" + MathTools.Rad2DegStr(outputs[0]);
            resultLb.text += "\n假定闭合边方位角α：" + MathTools.Rad2DegStr(outputs[1]);
        }
        resultLb.text += "\n闭合边长L：" + MathTools.Round(outputs[2]) + "m";
        resultLb.text += "\n假定闭合边长L'：" + MathTools.Round(outputs[3]) + "m";

        // The check on outputs decides the branch: in range, the fraction is appended with a
        // less-than sign; otherwise it goes through SettingParas.alertStr with a greater-than
        // sign.
        if (cal.isTInRange(outputs))
        {
            resultLb.text += "\n导线全长相对闭合差T：" + MathTools.FractionStr(outputs[6]) + " < " + SettingParas.T_allow;
        }
        else
        {
            alertStr = "\n导线全长相对闭合差T：" + MathTools.FractionStr(outputs[6]) + " > " + SettingParas.T_allow;
            resultLb.text += SettingParas.alertStr(alertStr);
        }
    }

    //----------------instatiate
    public GameObject addHorizontalItem()
    {
        // Each of these factories loads its prefab from Resources and parents it without keeping
        // world position, so the layout group lays it out.
        GameObject go = Instantiate(Resources.Load("Prefabs/DotToggleItem") as GameObject);
        go.transform.SetParent(horizontalContent, false);
        return go;
    }
    public GameObject addSmallResultItem()
    {
        GameObject go = Instantiate(Resources.Load("Prefabs/SmallTLabelItem") as GameObject);
        go.transform.SetParent(verticalContent2, false);
        return go;
    }
    public GameObject addBigResultItem()
    {
        GameObject go = Instantiate(Resources.Load("Prefabs/BigTLabelItem3") as GameObject);
        go.transform.SetParent(verticalContent3, false);
        return go;
    }
    private void destroyContent1()
    {
        // Destroys the open station's rows only when a selection exists, then hides the input
        // content.
        if (currentVItems != null)
        {
            currentVItems.destroy();
        }
        verticalContent1.gameObject.SetActive(false);
    }
    private void destroyContent2()
    {
        // The loop starts at 1, so child 0 of the content survives while every later row is
        // destroyed. The same holds in destroyContent3.
        for (int i = 1; i < verticalContent2.childCount; i++)
        {
            GameObject go = verticalContent2.GetChild(i).gameObject;
            Destroy(go);
        }
        verticalContent2.gameObject.SetActive(false);
    }
    private void destroyContent3()
    {
        for (int i = 1; i < verticalContent3.childCount; i++)
        {
            GameObject go = verticalContent3.GetChild(i).gameObject;
            Destroy(go);
        }
        verticalContent3.gameObject.SetActive(false);
    }
    private void OnDestroy()
    {
        // Static item state outlives the scene, so it is cleared here before the scene is left or
        // reloaded.
        TraverseHItem.clearResources();
        TraverseVItems.clearResources();
    }
}
