/*
 * Binds the input rows shown for the selected traverse entry to its TraversePoint. The constructor
 * finds, by name, the rows that TraverseHItem.addVItems instantiated, then labels them and fills
 * them from the point according to the type code. destroy reverses this: it parses every row back
 * into the point and removes the rows. Angles are kept in radians on the point and shown either as
 * decimal degrees or through SexagesimalInput, as SettingParas.isSexagesimalForAngle selects, and
 * setAngleStyle moves the value between the two displays. A rename through the shared id field
 * updates the entry label, any linked entry and the traverse angle label, which reads neighbours
 * from the static hItems list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Algorithm;

namespace InterfaceClass
{
    public class TraverseVItems
    {
        /// <summary>
        /// Id field found under the content transform; every instance rebinds this same InputField.
        /// </summary>
        public InputField dotInput;
        public InputField[] inputs;
        public Text[] indicationLbs;
        public Text[] unitLbs;
        public TraverseHItem hItem;
        public SexagesimalInput[] sexagesInputs;

        /// <summary>
        /// Row index of the traverse angle within inputs, or -1 when the type has none.
        /// traverseAngleLb and traverseAngleInput index by it, so it is tested before either is
        /// used.
        /// </summary>
        public int traverseIndex;
        
        /// <summary>
        /// Ordered list of all entries, used to find the neighbours named in a traverse angle
        /// label.
        /// </summary>
        public static List<TraverseHItem> hItems;
        public static Sprite distanceSp;
        public static Sprite corSp;

        /// <summary>
        /// Requires n decimal rows and angleInputsCount sexagesimal rows named as
        /// TraverseHItem.addVItems names them. distanceSp, corSp and hItems must be set beforehand.
        /// The switch fills the rows in the same order that setTraversePoint later reads them back.
        /// </summary>
        public TraverseVItems(int angleInputsCount, int n, TraverseHItem hItem, Transform vTransform)
        {
            this.hItem = hItem;
            traverseIndex = -1;

            dotInput = vTransform.Find("DotInputItem/Input").GetComponent<InputField>();
            dotInput.text = point.id;

            inputs = new InputField[n];
            unitLbs = new Text[n];
            indicationLbs = new Text[n];
            sexagesInputs = new SexagesimalInput[angleInputsCount];
            string inputItem1 = "InputItem1" + point.id + typeIndex;
            string inputItem2 = "InputItem2" + point.id + typeIndex;

            for (int i = 1; i <= n; i++)
            {
                inputs[i - 1] = vTransform.Find(inputItem1 + i + "/Input").GetComponent<InputField>();
                unitLbs[i - 1] = vTransform.Find(inputItem1 + i + "/Input/Label3").GetComponent<Text>();
                indicationLbs[i - 1] = vTransform.Find(inputItem1 + i + "/Input/Label1").GetComponent<Text>();
                // Unit labels follow the current display setting; setUnitLbActive reapplies it
                // when needed.
                unitLbs[i-1].gameObject.SetActive(SettingParas.isShowUnit);
            }

            for (int i = 1; i <= angleInputsCount; i++)
            {
                sexagesInputs[i - 1] = new SexagesimalInput(vTransform.Find(inputItem2 + i));
            }

            switch (typeIndex)
            {
                case 1:	//往返起算
                case 8:	//导线点D，测边测角
                case 9:	//单节点附合，第二段，C
                case 11:	//单节点闭合，从B开始，第一段
                    setXCorElement(0);
                    setYCorElement(1);
                    break;
                case 2:	//往返起算，从B开始
                    setXCorElement(0);
                    setYCorElement(1);
                    setDistanceElement(2);
                    setTraverseAngleElement(3);
                    break;
                case 5:	//往返闭合，从A开始
                    setXCorElement(0);
                    setYCorElement(1);
                    setDistanceElement(2);
                    setTraverseAngleElement(3);
                    setAzimuthAngleElement(4);
                    break;
                case 10:	//单节点闭合，从A开始
                    setXCorElement(0);
                    setYCorElement(1);
                    setDistanceElement(2);
                    break;
                case 3:	//支导线点T，测边测角
                    setDistanceElement(0);
                    setTraverseAngleElement(1);
                    break;
                case 7:	//导线点C，测角测边
                    setXCorElement(0);
                    setYCorElement(1);
                    setTraverseAngleElement(2);
                    break;
            }

            //清除重复监听
            dotInput.onEndEdit.RemoveAllListeners();
            // The same InputField is reused by each new instance, so without the earlier removal,
            // handlers of replaced instances would still fire and rename their old points.
            dotInput.onEndEdit.AddListener(dotInputEnded);//用InputField的结束输入事件监听
        }

        public static void setHItems(List<TraverseHItem> items)
        {
            hItems = items;
        }
        public static void setSprites(Sprite sp1, Sprite sp2)
        {
            distanceSp = sp1;
            corSp = sp2;
        }

        public static void clearResources()
        {
            hItems = null;
            distanceSp = null;
            corSp = null;
        }
        
        public int typeIndex
        {
            get { return hItem.typeIndex; }
        }

        public TraversePoint point
        {
            get { return hItem.point; }
        }

        /// <summary>
        /// First sexagesimal row, always used for the traverse angle; the second one, present only
        /// for type 5, holds the azimuth.
        /// </summary>
        public SexagesimalInput sexagesimalInput
        {
            get { return sexagesInputs[0]; }
        }

        public Text traverseAngleLb
        {
            get { return indicationLbs[traverseIndex]; }
        }

        public InputField traverseAngleInput
        {
            get { return inputs[traverseIndex]; }
        }

        private void setXCorElement(int index)//设置已知X坐标item
        {
            indicationLbs[index].text = "X坐标";
            indicationLbs[index].transform.parent.Find("Image").GetComponent<Image>().sprite = corSp;
            unitLbs[index].text = "m";
            unitLbs[index].alignment = TextAnchor.MiddleCenter;
            // Coordinates are shown through MathTools.RoundStr, while the distance row shows the
            // raw value.
            inputs[index].text = MathTools.RoundStr(point.actualCor.x);
        }

        private void setYCorElement(int index)//设置Y坐标item
        {
            indicationLbs[index].text = "Y坐标";
            indicationLbs[index].transform.parent.Find("Image").GetComponent<Image>().sprite = corSp;
            unitLbs[index].text = "m";
            unitLbs[index].alignment = TextAnchor.MiddleCenter;
            inputs[index].text = MathTools.RoundStr(point.actualCor.y);
        }

        private void setDistanceElement(int index)//设置与前一点的距离item
        {
            indicationLbs[index].text = "与后一点边长";
            indicationLbs[index].transform.parent.Find("Image").GetComponent<Image>().sprite = distanceSp;
            unitLbs[index].text = "m";
            unitLbs[index].alignment = TextAnchor.MiddleCenter;
            // Default double formatting with no rounding, unlike the coordinate rows.
            inputs[index].text = string.Empty + point.distance;
        }

        private void setTraverseAngleElement(int index)//设置转折角item
        {
            traverseIndex = index;////在这句之前不可以调用setTraverseAngleLbsContent();
            setTraverseAngleLbsContent();

            // The point stores radians and the decimal row shows degrees; for example, π/2 becomes
            // 90 before RoundStr formats it.
            double rad = point.traverseAngle;
            traverseAngleInput.text = MathTools.RoundStr(MathTools.Rad2Deg(rad));

            // Both displays are filled, so setAngleStyle can reveal either one later without
            // losing the value.
            sexagesimalInput.setInputsForRad(rad);

            if (SettingParas.isSexagesimalForAngle)
            {
                // Label1 sits under Input, which sits under the row, so parent.parent is the whole
                // decimal row that gets hidden.
                traverseAngleLb.transform.parent.parent.gameObject.SetActive(false);
            }
            else
            {
                sexagesimalInput.setActive(false);
            }
        }
        
        /// <summary>
        /// Builds the label from the previous, current and next entries in hItems. For example,
        /// entries A, T1, B give T1 the label A-T1-B. The first and last entries keep their prefab
        /// text.
        /// </summary>
        private void setTraverseAngleLbsContent()
        {//设置转折角Label内容

            // Type 5 starts and ends a closed traverse, so its angle runs from the second-to-last
            // entry to the second one; with entries A, T1, T2, A it reads T2-A-T1. With three
            // entries or fewer, the general branch runs instead.
            if (typeIndex == 5 && hItems.Count > 3)
            {
                //闭合导线，应倒数第二点-此点-第二点
                int count = hItems.Count;
                traverseAngleLb.text = "转折角∠<size=30>" + hItems[count - 2].id + "-" + hItem.id + "-" + hItems[1].id + "</size>";
                sexagesimalInput.indicationLb.text = traverseAngleLb.text;
            }
            else
            {
                if (traverseIndex == -1)
                {
                    // Types without an angle row stop here, because traverseAngleLb would index
                    // with -1.
                    return;
                }

                int index = 0;
                // Finds this entry by reference; if it is not in the list, index ends at
                // hItems.Count and no label is written.
                foreach (TraverseHItem item in hItems)
                {
                    if (item == hItem)
                    {
                        break;
                    }
                    index++;
                }

                if (index > 0 && index < hItems.Count - 1)
                {
                    traverseAngleLb.text = "转折角∠<size=30>" + hItems[index - 1].id + "-" + hItem.id + "-" + hItems[index + 1].id + "</size>";
                    sexagesimalInput.indicationLb.text = traverseAngleLb.text;
                }
            }


        }

        /// <summary>
        /// Only type 5 calls this. It uses the second sexagesimal row, which exists only when
        /// angleInputsCount is 2.
        /// </summary>
        private void setAzimuthAngleElement(int index)//设置方位角α元素
        {
            double rad = point.azimuth;

            indicationLbs[index].text = "方位角α<size=30>" + hItem.id + "</size>";
            sexagesInputs[1].indicationLb.text = indicationLbs[index].text;

            inputs[index].text = MathTools.RoundStr(MathTools.Rad2Deg(rad));

            sexagesInputs[1].setInputsForRad(rad);

            if (SettingParas.isSexagesimalForAngle)
            {
                // Here parent is the decimal row itself, one level above the InputField.
                inputs[index].transform.parent.gameObject.SetActive(false);
            }
            else
            {
                sexagesInputs[1].setActive(false);
            }
        }

        /// <summary>
        /// Saves the rows into the point first, since the rows are gone afterwards. The content is
        /// reached as the id field's grandparent; its child 0 is kept, and every later child is
        /// destroyed at the end of the frame.
        /// </summary>
        public void destroy()
        {
            setTraversePoint();

            Transform transform = dotInput.transform.parent.parent;
            for (int i = 1; i < transform.childCount; i++)
            {
                GameObject gameObject = transform.GetChild(i).gameObject;
                UnityEngine.Object.Destroy(gameObject);
            }
        }

        /// <summary>
        /// The switch mirrors the constructor's row layout index for index; an empty id field keeps
        /// the old id.
        /// </summary>
        public void setTraversePoint()
        {//记录各Items数值
            if (dotInput.text != string.Empty)
            {
                point.id = dotInput.text;
            }
            switch (typeIndex)
            {
                case 1:	//往返起算
                case 8:	//导线点D，测边测角
                case 9:	//单节点附合，第二段，C
                case 11:	//单节点闭合，从B开始，第一段
                    setXCor(0);
                    setYCor(1);
                    break;
                case 2:	//往返起算，从B开始
                    setXCor(0);
                    setYCor(1);
                    setDistance(2);
                    setTraverseAngle(3);
                    break;
                case 5:	//往返闭合，从A开始
                    setXCor(0);
                    setYCor(1);
                    setDistance(2);
                    setTraverseAngle(3);
                    setAzimuthAngle(4);
                    break;
                case 10:	//单节点闭合，从A开始
                    setXCor(0);
                    setYCor(1);
                    setDistance(2);
                    break;
                case 3:	//支导线点T，测边测角
                    setDistance(0);
                    setTraverseAngle(1);
                    break;
                case 7:	//导线点C，测角测边
                    setXCor(0);
                    setYCor(1);
                    setTraverseAngle(2);
                    break;
            }
        }

        private void setXCor(int index)
        {
            double x = 0.0;
            // A failed parse leaves 0, so an empty or invalid field stores 0 on the point; setYCor
            // and setDistance behave the same way.
            double.TryParse(inputs[index].text, out x);
            point.actualCor.x = x;
        }

        private void setYCor(int index)
        {
            double y = 0.0;
            double.TryParse(inputs[index].text, out y);
            point.actualCor.y = y;
        }

        private void setDistance(int index)
        {
            double d = 0.0;
            double.TryParse(inputs[index].text, out d);
            point.distance = d;
        }

        private void setTraverseAngle(int index)
        {
            // Reads whichever display is active and converts decimal degrees to radians, so the
            // point always holds radians.
            if (SettingParas.isSexagesimalForAngle)
            {
                point.traverseAngle = sexagesimalInput.outputRad();
            }
            else
            {
                double deg = 0;
                double.TryParse(traverseAngleInput.text, out deg);
                point.traverseAngle = MathTools.Deg2Rad(deg);
            }
        }

        private void setAzimuthAngle(int index)
        {
            if (SettingParas.isSexagesimalForAngle)
            {
                point.azimuth = sexagesInputs[1].outputRad();
            }
            else
            {
                double deg = 0;
                double.TryParse(inputs[index].text, out deg);
                point.azimuth = MathTools.Deg2Rad(deg);
            }
            
        }

        public void setUnitLbActive()
        {
            for (int i = 0; i < unitLbs.Length; i++)
            {
                unitLbs[i].gameObject.SetActive(SettingParas.isShowUnit);
            }
        }

        /// <summary>
        /// Expects isSexagesimalForAngle to hold the new setting. It shows the display that setting
        /// selects and copies the value out of the display that is now hidden. Types without an
        /// angle row return at once.
        /// </summary>
        public void setAngleStyle()
        {
            if (traverseIndex == -1)
                return;
            traverseAngleInput.transform.parent.gameObject.SetActive(!SettingParas.isSexagesimalForAngle);
            sexagesimalInput.setActive(SettingParas.isSexagesimalForAngle);

            if (SettingParas.isSexagesimalForAngle)
            {
                // When switching to sexagesimal, the decimal text is the source of the value; when
                // switching back, the sexagesimal fields are.
                traverseAngleInputChanged();
            }
            else
            {
                sexagesimalAngleInputsChanged();
            }
            if (typeIndex == 5)
            {
                // Type 5 switches and fills its azimuth row the same way.
                inputs[4].transform.parent.gameObject.SetActive(!SettingParas.isSexagesimalForAngle);
                sexagesInputs[1].setActive(SettingParas.isSexagesimalForAngle);
                double deg = 0;
                double.TryParse(inputs[4].text, out deg);
                if (SettingParas.isSexagesimalForAngle)
                    sexagesInputs[1].setInputsForDeg(deg);
                else
                    inputs[4].text = sexagesInputs[1].outputDecimalDeg();
            }
        }

        private void traverseAngleInputChanged()
        {
            double deg = 0;
            double.TryParse(traverseAngleInput.text, out deg);
            sexagesimalInput.setInputsForDeg(deg);
            
        }

        private void sexagesimalAngleInputsChanged()
        {
            traverseAngleInput.text = sexagesimalInput.outputDecimalDeg();
        }

        public void dotInputEnded(string valueStr)//监听结束输入事件
        {
            // An empty entry keeps the previous id, as in setTraversePoint.
            if (valueStr == string.Empty)
                valueStr = point.id;
            hItem.hItemLb.text = valueStr;
            point.id = valueStr;

            // Every type except the branch types 3 and 4 is a known point and gets the second
            // label line.
            if (typeIndex == 1 || typeIndex == 2 || typeIndex == 5 || typeIndex == 6 || typeIndex == 7 || typeIndex == 8 || typeIndex == 9 ||
                typeIndex == 10 || typeIndex == 11)
            {

                hItem.hItemLb.text += "\n已知";
            }

            if (hItem.relevantHItem != null)
            {
                // The linked entry takes the same label text and id, so both entries show and
                // store the same name.
                hItem.relevantHItem.hItemLb.text = hItem.hItemLb.text;
                hItem.relevantHItem.point.id = valueStr;
            }

            // Rebuilds this entry's traverse angle label so it shows the new id.
            setTraverseAngleLbsContent();
            if (typeIndex == 5)
            {
                // The azimuth label contains the point id, so it has to be rebuilt after a rename; the
                // typed azimuth is kept first, as the rebuild fills the inputs from the point.
                setAzimuthAngle(4);
                setAzimuthAngleElement(4);
            }
        }
    }
}
