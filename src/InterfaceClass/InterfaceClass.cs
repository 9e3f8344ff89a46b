/*
 * Holds the UI helper classes used by the scenes. They cover menu entries built from XML nodes,
 * which flip in and then open a further level or load a scene, a fading message banner and a
 * two-button modal window. ResultItem fills result-table rows from levelling and traverse data.
 * SexagesimalInput is a degree-minute-second input row that converts to and from radians and
 * decimal degrees. Unit suffixes, sprites and tween duration come from the static SettingParas,
 * which is read at the moment each method runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using System.Xml;
using Algorithm;

namespace InterfaceClass
{
    /// <summary>
    /// Wraps one menu entry's button, image and two labels; subclasses choose in loadNext what a
    /// click does.
    /// </summary>
    public class GameItem
    {
        /// <summary>
        /// Parsed from attribute index 1 and set only by the XML constructor.
        /// </summary>
        public int ID;
        public GameObject obj;
        public XmlNode node;

        public Image showImage;

        public Text label1;

        public Text label2;

        public Button btn;

        /// <summary>
        /// Binds the child components only; ID, node and obj stay unset and no click listener is
        /// added.
        /// </summary>
        public GameItem(GameObject obj)
        {
            this.btn = obj.GetComponent<Button>();
            this.showImage = obj.transform.Find("Image").GetComponent<Image>();
            this.label1 = obj.transform.Find("Label1").GetComponent<Text>();
            this.label2 = obj.transform.Find("Label2").GetComponent<Text>();
        }

        /// <summary>
        /// MainManager creates the object, and the attributes are read by position: index 1 as the
        /// integer ID (int.Parse throws on non-numeric text), then 2 and 3 as the two labels.
        /// </summary>
        public GameItem(XmlNode node, float delayTime)
        {
            this.node = node;
            ID = int.Parse(node.Attributes[1].Value);
            obj = MainManager.mainManager.addNewItem();
            this.btn = obj.GetComponent<Button>();
            this.showImage = obj.transform.Find("Image").GetComponent<Image>();
            this.label1 = obj.transform.Find("Label1").GetComponent<Text>();
            this.label2 = obj.transform.Find("Label2").GetComponent<Text>();
            // From() makes the tween start 180 degrees about x away from the current rotation and
            // turn back to it over SettingParas.duration, after delayTime.
            obj.transform.DORotate(new Vector3(180, 0, 0), InterfaceClass.SettingParas.duration).SetRelative().SetDelay(delayTime).From();
            label1.text = node.Attributes[2].Value;
            label2.text = node.Attributes[3].Value;
            // The listener is the virtual loadNext, so the subclass override runs on click.
            btn.onClick.AddListener(this.loadNext);

        }
        /// <summary>
        /// Base entries do nothing when clicked.
        /// </summary>
        public virtual void loadNext()
        {

        }
    }

    public class GameItemA : GameItem
    {
        /// <summary>
        /// Entries of this kind show sprite sp1 and, on click, pass their own node to
        /// MainManager.loadNext.
        /// </summary>
        public GameItemA(XmlNode node, float delayTime) : base(node, delayTime)
        {
            this.showImage.sprite = InterfaceClass.SettingParas.sp1;
        }

        public override void loadNext()
        {
            MainManager.mainManager.loadNext(node);
        }
    }
    public class GameItemB : GameItem
    {
        public string sceneName;

        /// <summary>
        /// Attribute index 4 must exist and names the scene loaded on click; entries of this kind
        /// show sp2.
        /// </summary>
        public GameItemB(XmlNode node, float delayTime) : base(node, delayTime)
        {
            this.sceneName = node.Attributes[4].Value;
            this.showImage.sprite = InterfaceClass.SettingParas.sp2;
        }
        public override void loadNext()
        {
            SceneManager.LoadScene(this.sceneName);
        }
    }

    /// <summary>
    /// Short-lived message banner: it sets the label, shows the container, then fades the
    /// container's Image out and hides it.
    /// </summary>
    public class AlertContainer
    {
        public GameObject container;
        public DOTweenAnimation animation;
        public Text label;

        /// <summary>
        /// 构造函数，objTransform为AlertContainer的变换
        /// </summary>
        /// <param name="objTransform"></param>
        public AlertContainer(Transform objTransform)
        {
            container = objTransform.gameObject;
            animation = objTransform.GetComponent<DOTweenAnimation>();
            label = objTransform.Find("Label").GetComponent<Text>();

        }

        /// <summary>
        /// Resets the label to white first, since alertText may have left it red.
        /// </summary>
        public void fadeText(string text)
        {
            label.color = Color.white;
            this.container.SetActive(true);
            label.text = text;
            // Waits one second, then fades the background Image alpha to 0 over one second with an
            // InQuart ease; only the Image fades, not the label.
            this.container.GetComponent<Image>().DOFade(0, 1).SetDelay(1).SetEase(Ease.InQuart).OnComplete(onFinished);
        }
        private void onFinished()
        {
            // Hiding first and then restoring the Image to opaque white lets the next message
            // start fully visible.
            this.container.SetActive(false);
            this.container.GetComponent<Image>().color = Color.white;
        }

        public void alertText(string text)
        {
            // Same sequence as fadeText but with red text.
            label.color = Color.red;
            this.container.SetActive(true);
            label.text = text;
            this.container.GetComponent<Image>().DOFade(0, 1).SetDelay(1).SetEase(Ease.InQuart).OnComplete(onFinished);
        }
    }

    /// <summary>
    /// Modal message made of a cover object plus a window that holds the label and two buttons.
    /// </summary>
    public class AlertWindow
    {
        public GameObject cover;
        public Text contentLb;
        public Button cancelBtn;
        public Button confirmBtn;

        public AlertWindow(GameObject cover, Transform window)
        {
            this.cover = cover;
            this.contentLb = window.Find("Label").GetComponent<Text>();
            this.cancelBtn = window.Find("Btn1").GetComponent<Button>();
            this.confirmBtn = window.Find("Btn2").GetComponent<Button>();
            // Both buttons share one handler, so cancel and confirm alike only close the window
            // and report nothing back.
            this.cancelBtn.onClick.AddListener(btnClicked);
            this.confirmBtn.onClick.AddListener(btnClicked);
        }

        /// <summary>
        /// 以一般的显示模式显示文字
        /// </summary>
        /// <param name="valueStr"></param>
        public void showText(string valueStr)
        {
            this.contentLb.text = valueStr;
            this.cover.SetActive(true);
            // The label is a direct child of the window passed in, so its parent is that window.
            this.contentLb.transform.parent.gameObject.SetActive(true);
        }
        private void btnClicked()
        {
            this.cover.SetActive(false);
            this.contentLb.transform.parent.gameObject.SetActive(false);
        }

    }


    /// <summary>
    /// 输出条目，分为小计类和大计类
    /// </summary>
    public class ResultItem
    {
        /// <summary>
        /// Label1..LabelN in order; n must cover the highest index a fill method writes: 3 for the
        /// small rows, 7 for setLabelForBigResult, and 8, 10 and 12 for the three traverse tables.
        /// </summary>
        public Text[] labels;
        public ResultItem(GameObject item, int n)
        {
            labels = new Text[n];
            for (int i = 1; i <= n; i++)
            {
                this.labels[i - 1] = item.transform.Find("Label" + i).GetComponent<Text>();
            }
        }
        /// <summary>
        /// Read from SettingParas on each access, so rows filled after the setting changes use the
        /// new choice, while rows already filled keep their text.
        /// </summary>
        private bool isShowUnit
        {
            get { return SettingParas.isShowUnit; }
        }
        /// <summary>
        /// Suffix for sight readings; empty when units are hidden.
        /// </summary>
        private string mm
        {
            get
            {
                if (isShowUnit)
                {
                    return "mm";
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// Suffix for heights, lengths and coordinates; angles never get a suffix.
        /// </summary>
        private string m
        {
            get
            {
                if (isShowUnit)
                {
                    return "m";
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 用于第一题求高程计算中的小计的计算，c）
        /// </summary>
        /// <param name="levelPoint">测站提供的高程数据</param>
        public void setLabelForSmallHResult(LevelPoint levelPoint)
        {
            // labels[1] is not written, so it keeps whatever it showed before.
            this.labels[0].text = levelPoint.id;
            this.labels[2].text = MathTools.RoundStr(levelPoint.height)+this.m;
        }
        /// <summary>
        /// 正向推导类型
        /// </summary>
        /// <param name="levelPoint"></param>
        /// <param name="station"></param>
        public void setLabelForSmallHResult(LevelPoint levelPoint,LevelStation station)
        {
            this.labels[0].text = levelPoint.id;
            // The middle column shows the station's averaged height difference;
            // setLabelForSmallHResult2 shows the modified one instead.
            this.labels[1].text = MathTools.RoundStr(station.averageDeltaH)+this.m;
            this.labels[2].text = MathTools.RoundStr(levelPoint.height) + this.m;
        }
        public void setLabelForSmallHResult2(LevelPoint levelPoint, LevelStation station)
        {
            this.labels[0].text = levelPoint.id;
            this.labels[1].text = MathTools.RoundStr(station.modifiedDeltaH) + this.m;
            this.labels[2].text = MathTools.RoundStr(levelPoint.height) + this.m;
        }

        /// <summary>
        /// 用于第一题中求高程计算的大计算式中的条目，c）
        /// </summary>
        /// <param name="type">
        /// 0 起始点
        /// 1 普通测站情况
        /// 2 闭合归为（往测数据情况）
        /// 3 闭合归为（返测数据情况）
        /// 4 闭合归为（算术平均数据情况）
        /// </param>
        /// <param name="stationIndex"></param>
        /// <param name="point"></param>
        /// <param name="station"></param>
        public void setLabelForBigResult(int type,int stationIndex, LevelPoint point,LevelStation station)
        {
            // The station number is shown one-based, so stationIndex 0 appears as 1.
            this.labels[0].text = "" + (stationIndex + 1);
            this.labels[1].text = point.id;
            // Type values outside 0 to 4 leave columns 2 to 6 as they were.
            switch (type)
            {
                case 0:
                    // The start row lists the back sights and the known height but no differences.
                    this.labels[2].text = ResultItem.outputSights(station.backSights)+mm;
                    this.labels[3].text = string.Empty;
                    this.labels[4].text = string.Empty;
                    this.labels[5].text = string.Empty;
                    this.labels[6].text = MathTools.RoundStr(point.height) + this.m;
                    break;
                // Types 1, 3 and 4 are rendered identically: fore sights, averaged and modified
                // height differences, and the resulting height.
                case 1:case 3:case 4:
                    this.labels[2].text = string.Empty;
                    this.labels[3].text = ResultItem.outputSights(station.foreSights)+mm;
                    this.labels[4].text = MathTools.RoundStr(station.averageDeltaH) + this.m;
                    this.labels[5].text = MathTools.RoundStr(station.modifiedDeltaH) + this.m;
                    this.labels[6].text = MathTools.RoundStr(point.height) + this.m;
                    break;
                case 2:
                    // Type 2 shows only the back sights and blanks the height column.
                    this.labels[2].text = ResultItem.outputSights(station.backSights) + mm;
                    this.labels[3].text = string.Empty;
                    this.labels[4].text = string.Empty;
                    this.labels[5].text = string.Empty;
                    this.labels[6].text = string.Empty;
                    break;
            }
        }

        /// <summary>
        /// 用于第二题7,8,9题的求平面坐标的大计算式中的条目
        /// 用于第三题的导线计算中未出现角度配赋的表格行式
        /// </summary>
        /// <param name="typeIndex">
        /// 1 起始点
        /// 2 超限点
        /// 3 普通导线点
        /// 4 闭合点
        /// </param>
        /// <param name="point"></param>
        public void setLabelForBigResult1(int typeIndex, TraversePoint point)
        {
            // Eight columns: id, traverse angle, azimuth, distance, Δx, Δy, x, y; each case blanks
            // the columns it has no value for, and other type values change only the id.
            this.labels[0].text = point.id;
            switch (typeIndex)
            {
                case 1:
                    this.labels[1].text = string.Empty;
                    // Angles are stored in radians and shown as degrees-minutes-seconds text with
                    // no unit suffix.
                    this.labels[2].text = MathTools.Rad2SexagesimalDegStr(point.azimuth);
                    this.labels[3].text = string.Empty;
                    this.labels[4].text = string.Empty;
                    this.labels[5].text = string.Empty;
                    this.labels[6].text = MathTools.RoundStr(point.actualCor.x) + this.m;
                    this.labels[7].text = MathTools.RoundStr(point.actualCor.y) + this.m;
                    break;
                // Type 2 differs from type 3 only by leaving the coordinate increments blank.
                case 2:
                    this.labels[1].text = MathTools.Rad2SexagesimalDegStr(point.traverseAngle);
                    this.labels[2].text = MathTools.Rad2SexagesimalDegStr(point.azimuth);
                    this.labels[3].text = MathTools.RoundStr(point.distance) + this.m;
                    this.labels[4].text = string.Empty;
                    this.labels[5].text = string.Empty;
                    this.labels[6].text = MathTools.RoundStr(point.actualCor.x) + this.m;
                    this.labels[7].text = MathTools.RoundStr(point.actualCor.y) + this.m;
                    break;
                case 3:
                    this.labels[1].text = MathTools.Rad2SexagesimalDegStr(point.traverseAngle);
                    this.labels[2].text = MathTools.Rad2SexagesimalDegStr(point.azimuth);
                    this.labels[3].text = MathTools.RoundStr(point.distance) + this.m;
                    this.labels[4].text = MathTools.RoundStr(point.deltaCor.x) + this.m;
                    this.labels[5].text = MathTools.RoundStr(point.deltaCor.y) + this.m;
                    this.labels[6].text = MathTools.RoundStr(point.actualCor.x) + this.m;
                    this.labels[7].text = MathTools.RoundStr(point.actualCor.y) + this.m;
                    break;
                case 4:
                    // The closing row keeps only the increments and the final coordinates.
                    this.labels[1].text = string.Empty;
                    this.labels[2].text = string.Empty;
                    this.labels[3].text = string.Empty;
                    this.labels[4].text = MathTools.RoundStr(point.deltaCor.x) + this.m;
                    this.labels[5].text = MathTools.RoundStr(point.deltaCor.y) + this.m;
                    this.labels[6].text = MathTools.RoundStr(point.actualCor.x) + this.m;
                    this.labels[7].text = MathTools.RoundStr(point.actualCor.y) + this.m;
                    break;
            }
        }
        /// <summary>
        ///  用于第二题7,8,9题的求平面坐标的大计算式中的条目
        ///  用于第三题的导线计算中有角度配赋的表格行式
        /// </summary>
        /// <param name="typeIndex">
        /// 1  起始点
        /// 2  超限点
        /// 3  普通导线点
        /// 5  跳点
        /// 6  无方位角点
        /// 7  普通情况--即有方位角和坐标增量
        /// 8  角度和坐标增量为0的另外一个无方位角的情况
        /// 9  角度和坐标增量为0的另外一个有方位角的情况
        /// </param>
        /// <param name="point"></param>
        public void setLabelForBigResult2(int typeIndex, TraversePoint point)
        {
            // Ten columns: id, angle, azimuth, distance, Δx, Δy, corrected Δx, corrected Δy, x, y.
            // Values outside the case list, 4 included, change only the id column.
            this.labels[0].text = point.id;
            switch (typeIndex)
            {
                case 1:
                    this.labels[1].text = string.Empty;
                    this.labels[2].text = MathTools.Rad2SexagesimalDegStr(point.azimuth);
                    this.labels[3].text = string.Empty;
                    this.labels[4].text = string.Empty;
                    this.labels[5].text = string.Empty;
                    this.labels[6].text = string.Empty;
                    this.labels[7].text = string.Empty;
                    this.labels[8].text = MathTools.RoundStr(point.actualCor.x) + this.m;
                    this.labels[9].text = MathTools.RoundStr(point.actualCor.y) + this.m;
                    break;
                case 2:
                    this.labels[1].text = MathTools.Rad2SexagesimalDegStr(point.traverseAngle);
                    this.labels[2].text = MathTools.Rad2SexagesimalDegStr(point.azimuth);
                    this.labels[3].text = MathTools.RoundStr(point.distance) + this.m;
                    this.labels[4].text = string.Empty;
                    this.labels[5].text = string.Empty;
                    this.labels[6].text = string.Empty;
                    this.labels[7].text = string.Empty;
                    this.labels[8].text = MathTools.RoundStr(point.actualCor.x) + this.m;
                    this.labels[9].text = MathTools.RoundStr(point.actualCor.y) + this.m;
                    break;
                case 3:
                    this.labels[1].text = MathTools.Rad2SexagesimalDegStr(point.traverseAngle);
                    this.labels[2].text = MathTools.Rad2SexagesimalDegStr(point.azimuth);
                    this.labels[3].text = MathTools.RoundStr(point.distance) + this.m;
                    this.labels[4].text = MathTools.RoundStr(point.deltaCor.x) + this.m;
                    this.labels[5].text = MathTools.RoundStr(point.deltaCor.y) + this.m;
                    this.labels[6].text = MathTools.RoundStr(point.modifiedDeltaCor.x) + this.m;
                    this.labels[7].text = MathTools.RoundStr(point.modifiedDeltaCor.y) + this.m;
                    this.labels[8].text = MathTools.RoundStr(point.actualCor.x) + this.m;
                    this.labels[9].text = MathTools.RoundStr(point.actualCor.y) + this.m;
                    break;
                // Type 5 shows azimuth and distance without the angle or any increments.
                case 5:
                    this.labels[1].text = string.Empty;
                    this.labels[2].text = MathTools.Rad2SexagesimalDegStr(point.azimuth);
                    this.labels[3].text = MathTools.RoundStr(point.distance) + this.m;
                    this.labels[4].text = string.Empty;
                    this.labels[5].text = string.Empty;
                    this.labels[6].text = string.Empty;
                    this.labels[7].text = string.Empty;
                    this.labels[8].text = MathTools.RoundStr(point.actualCor.x) + this.m;
                    this.labels[9].text = MathTools.RoundStr(point.actualCor.y) + this.m;
                    break;
                // Type 6 has an angle but no azimuth or distance, and still shows every increment
                // and coordinate column.
                case 6:
                    this.labels[1].text = MathTools.Rad2SexagesimalDegStr(point.traverseAngle);
                    this.labels[2].text = string.Empty;
                    this.labels[3].text = string.Empty;
                    this.labels[4].text = MathTools.RoundStr(point.deltaCor.x) + this.m;
                    this.labels[5].text = MathTools.RoundStr(point.deltaCor.y) + this.m;
                    this.labels[6].text = MathTools.RoundStr(point.modifiedDeltaCor.x) + this.m;
                    this.labels[7].text = MathTools.RoundStr(point.modifiedDeltaCor.y) + this.m;
                    this.labels[8].text = MathTools.RoundStr(point.actualCor.x) + this.m;
                    this.labels[9].text = MathTools.RoundStr(point.actualCor.y) + this.m;
                    break;
                // Type 7 matches type 3 except that the distance is blank.
                case 7:
                    this.labels[1].text = MathTools.Rad2SexagesimalDegStr(point.traverseAngle);
                    this.labels[2].text = MathTools.Rad2SexagesimalDegStr(point.azimuth);
                    this.labels[3].text = string.Empty;
                    this.labels[4].text = MathTools.RoundStr(point.deltaCor.x) + this.m;
                    this.labels[5].text = MathTools.RoundStr(point.deltaCor.y) + this.m;
                    this.labels[6].text = MathTools.RoundStr(point.modifiedDeltaCor.x) + this.m;
                    this.labels[7].text = MathTools.RoundStr(point.modifiedDeltaCor.y) + this.m;
                    this.labels[8].text = MathTools.RoundStr(point.actualCor.x) + this.m;
                    this.labels[9].text = MathTools.RoundStr(point.actualCor.y) + this.m;
                    break;
                // Type 8 keeps only the coordinates; type 9 adds the raw and corrected increments.
                case 8:
                    this.labels[1].text = string.Empty;
                    this.labels[2].text = string.Empty;
                    this.labels[3].text = string.Empty;
                    this.labels[4].text = string.Empty;
                    this.labels[5].text = string.Empty;
                    this.labels[6].text = string.Empty;
                    this.labels[7].text = string.Empty;
                    this.labels[8].text = MathTools.RoundStr(point.actualCor.x) + this.m;
                    this.labels[9].text = MathTools.RoundStr(point.actualCor.y) + this.m;
                    break;
                case 9:
                    this.labels[1].text = string.Empty;
                    this.labels[2].text = string.Empty;
                    this.labels[3].text = string.Empty;
                    this.labels[4].text = MathTools.RoundStr(point.deltaCor.x) + this.m;
                    this.labels[5].text = MathTools.RoundStr(point.deltaCor.y) + this.m;
                    this.labels[6].text = MathTools.RoundStr(point.modifiedDeltaCor.x) + this.m;
                    this.labels[7].text = MathTools.RoundStr(point.modifiedDeltaCor.y) + this.m;
                    this.labels[8].text = MathTools.RoundStr(point.actualCor.x) + this.m;
                    this.labels[9].text = MathTools.RoundStr(point.actualCor.y) + this.m;
                    break;
            }
        }
        /// <summary>
        /// 用于第三题中近似平差计算中的条目
        /// </summary>
        /// <param name="typeIndex"></param>
        /// <param name="point"></param>
        public void setLabelForBigResult3(int typeIndex, TraversePoint point)
        {
            // Twelve columns: id, angle, azimuth, distance, Δx, Δy, corrected azimuth, corrected
            // distance, corrected Δx, corrected Δy, x, y. Only types 10, 3 and 11 fill them; other
            // values change only the id.
            this.labels[0].text = point.id;
            switch (typeIndex)
            {
                // Type 10 shows the raw and corrected azimuth and distance with no increments.
                case 10:
                    this.labels[1].text = string.Empty;
                    this.labels[2].text = MathTools.Rad2SexagesimalDegStr(point.azimuth);
                    this.labels[3].text = MathTools.RoundStr(point.distance) + this.m;
                    this.labels[4].text = string.Empty;
                    this.labels[5].text = string.Empty;
                    this.labels[6].text = MathTools.Rad2SexagesimalDegStr(point.modifiedAzimuth);
                    this.labels[7].text = MathTools.RoundStr(point.modifiedDistance) + this.m;
                    this.labels[8].text = string.Empty;
                    this.labels[9].text = string.Empty;
                    this.labels[10].text = MathTools.RoundStr(point.actualCor.x) + this.m;
                    this.labels[11].text = MathTools.RoundStr(point.actualCor.y) + this.m;
                    break;
                case 3:
                    this.labels[1].text = MathTools.Rad2SexagesimalDegStr(point.traverseAngle);
                    this.labels[2].text = MathTools.Rad2SexagesimalDegStr(point.azimuth);
                    this.labels[3].text = MathTools.RoundStr(point.distance) + this.m;
                    this.labels[4].text = MathTools.RoundStr(point.deltaCor.x) + this.m;
                    this.labels[5].text = MathTools.RoundStr(point.deltaCor.y) + this.m;
                    this.labels[6].text = MathTools.Rad2SexagesimalDegStr(point.modifiedAzimuth);
                    this.labels[7].text = MathTools.RoundStr(point.modifiedDistance) + this.m;
                    this.labels[8].text = MathTools.RoundStr(point.modifiedDeltaCor.x) + this.m;
                    this.labels[9].text = MathTools.RoundStr(point.modifiedDeltaCor.y) + this.m;
                    this.labels[10].text = MathTools.RoundStr(point.actualCor.x) + this.m;
                    this.labels[11].text = MathTools.RoundStr(point.actualCor.y) + this.m;
                    break;
                // Type 11 shows only the raw and corrected increments and the coordinates.
                case 11:
                    this.labels[1].text = string.Empty;
                    this.labels[2].text = string.Empty;
                    this.labels[3].text = string.Empty;
                    this.labels[4].text = MathTools.RoundStr(point.deltaCor.x) + this.m;
                    this.labels[5].text = MathTools.RoundStr(point.deltaCor.y) + this.m;
                    this.labels[6].text = string.Empty;
                    this.labels[7].text = string.Empty;
                    this.labels[8].text = MathTools.RoundStr(point.modifiedDeltaCor.x) + this.m;
                    this.labels[9].text = MathTools.RoundStr(point.modifiedDeltaCor.y) + this.m;
                    this.labels[10].text = MathTools.RoundStr(point.actualCor.x) + this.m;
                    this.labels[11].text = MathTools.RoundStr(point.actualCor.y) + this.m;
                    break;
            }
        }

        /// <summary>
        /// 用于第二题中部分点的计算中分类abc中a的计算中的每个点的坐标，有简化
        /// </summary>
        /// <param name="point"></param>
        public void setLabelForSmallHResult(TraversePoint point)
        {
            // Three columns: id and the final x and y coordinates.
            this.labels[0].text = point.id;
            this.labels[1].text = MathTools.RoundStr(point.actualCor.x) + this.m;
            this.labels[2].text = MathTools.RoundStr(point.actualCor.y) + this.m;
        }



        /// <summary>
        /// 每个数值之间以换行符分隔
        /// </summary>
        /// <param name="sights"></param>
        /// <returns></returns>
        public static string outputSights(double[] sights)
        {
            // Joins the values with newlines and no trailing one, e.g. {1.5, 2} gives "1.5\n2",
            // and an empty array gives an empty string; values use double's default string form,
            // unrounded.
            string returnValue = string.Empty;
            for (int i = 0; i < sights.Length; i++)
            {
                if (i != sights.Length - 1)
                {
                    returnValue += sights[i] + "\n";
                }
                else
                {
                    returnValue += sights[i];
                }
            }
            return returnValue;
        }
    }

    /// <summary>
    /// 六十进度数的输入栏
    /// </summary>
    public class SexagesimalInput
    {
        /// <summary>
        /// Label1 under Input1, the caption of the whole row.
        /// </summary>
        public Text indicationLb;
        /// <summary>
        /// The Label3 under each input, the unit text beside degrees, minutes and seconds.
        /// </summary>
        public Text[] unitLbs;
        /// <summary>
        /// 输入组件，分为[度 分 秒]
        /// </summary>
        public InputField[] inputs;


        /// <summary>
        /// 输入：一个上下层级的父级显示对象
        /// </summary>
        /// <param name="item"></param>
        public SexagesimalInput(Transform item)
        {
            // Expects children Input1..Input3 directly under item, each with a Label3; Input1 also
            // needs a Label1.
            inputs = new InputField[3];
            unitLbs = new Text[3];
            for (int i = 1; i <= 3; i++)
            {
                this.inputs[i - 1] = item.Find("Input" + i).GetComponent<InputField>();
                this.unitLbs[i - 1] = item.Find("Input" + i + "/Label3").GetComponent<Text>();
            }
            this.indicationLb = item.Find("Input1/Label1").GetComponent<Text>();
        }

        /// <summary>
        /// 控制其显示
        /// </summary>
        /// <param name="isActive"></param>
        public void setActive(bool isActive)
        {
            // Input1's parent is the item passed to the constructor, so this shows or hides the
            // whole row.
            this.inputs[0].transform.parent.gameObject.SetActive(isActive);
        }
        /// <summary>
        /// 根据所输入的弧度值，转换成六十进制并设为输出值
        /// </summary>
        /// <param name="rad"></param>
        public void setInputsForRad(double rad)
        {
            // Only the first three entries of the converted array are written, in the order
            // degrees, minutes, seconds.
            int[] output = MathTools.Rad2SexagesimalDeg(rad);
            for (int i = 0; i < 3; i++)
            {
                inputs[i].text = "" + output[i];
            }
        }
        /// <summary>
        /// 根据所输入的十进制度数值，转换成六十进制并设为输出值
        /// </summary>
        /// <param name="deg"></param>
        public void setInputsForDeg(double deg)
        {
            int[] output = MathTools.Decimal2Sexagesimal(deg);
            for (int i = 0; i < 3; i++)
            {
                inputs[i].text = "" + output[i];
            }
        }

        /// <summary>
        /// 转换成十进制数，单位是度
        /// </summary>
        public string outputDecimalDeg()
        {
            double deg, min, sec;
            // TryParse leaves 0 on failure, so an empty or malformed field counts as 0, e.g. 30,
            // blank, 15 is read as 30°0′15″.
            double.TryParse(inputs[0].text, out deg);
            double.TryParse(inputs[1].text, out min);
            double.TryParse(inputs[2].text, out sec);
            return MathTools.Sexagesimal2DecimalStr(deg, min, sec);
        }
        /// <summary>
        /// 转换成弧度值
        /// </summary>
        /// <returns></returns>
        public double outputRad()
        {
            double deg, min, sec;
            // Parses the same way as outputDecimalDeg, but returns radians as a double rather than
            // a decimal-degree string.
            double.TryParse(inputs[0].text, out deg);
            double.TryParse(inputs[1].text, out min);
            double.TryParse(inputs[2].text, out sec);
            return MathTools.Sexagesimal2Rad(deg, min, sec);
        }
    }
}
