/*
 * Wraps one selectable traverse-point entry. Its type code (1 to 11) fixes the point's name,
 * whether it starts selected, and how many decimal rows (n) and sexagesimal angle rows
 * (angleInputsCount) it needs. Selecting it calls destroy on the shared currentVItems, which saves
 * the shown rows into their entry's point before removing them. It then instantiates n rows from
 * one prefab and angleInputsCount rows from another under verticalContent and wraps them in a new
 * TraverseVItems. The statics are shared across entries and must be set through the setters before
 * the first selection; clearResources resets them and the T counter.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Algorithm;

namespace InterfaceClass
{
    public class TraverseHItem
    {
        public int typeIndex;
        public int n;
        /// <summary>
        /// Number of sexagesimal rows, set by setAngleInputsCount to 0, 1 or 2.
        /// </summary>
        public int angleInputsCount;
        public bool lastToggleValue;
        /// <summary>
        /// Point data that TraverseVItems fills the rows from and writes the rows back into.
        /// </summary>
        public TraversePoint point;

        public Toggle toggle;
        public Text hItemLb;

        public Button deleteBtn;
        /// <summary>
        /// Optional linked entry; TraverseVItems.dotInputEnded copies a rename onto it when it is
        /// not null.
        /// </summary>
        public TraverseHItem relevantHItem;

        //静态相关
        public static int dotCount = 1;
        public static Transform verticalContent;
        /// <summary>
        /// Rows now on display; toggleChanged calls destroy on it without a null check, so
        /// setCurrentVItems must run first.
        /// </summary>
        public static TraverseVItems currentVItems;
        public static AlertWindow alertWindow;

        /// <summary>
        /// setAngleInputsCount and setN run before the switch. The value-change listener is
        /// attached last, so setting isOn for types 1, 5 and 10 does not run toggleChanged. A code
        /// outside 1 to 11 leaves point null.
        /// </summary>
        public TraverseHItem(int typeIndex, GameObject hItem)
        {
            this.typeIndex = typeIndex;
            toggle = hItem.GetComponent<Toggle>();
            toggle.group = toggle.transform.parent.GetComponent<ToggleGroup>();
            hItemLb = hItem.transform.Find("Label").GetComponent<Text>();

            deleteBtn = hItem.transform.Find("DeleteBtn").GetComponent<Button>();
            deleteBtn.onClick.AddListener(deleteBtnClicked);

            setAngleInputsCount();
            setN();
            switch (typeIndex)
            {
                case 1:	//往返起算，从A开始
                case 5:	//往返闭合，从A开始
                case 10:	//单节点闭合，从A开始
                    point = new TraversePoint(new Coordinate(), "A");
                    hItemLb.text = "A\n已知";
                    toggle.isOn = lastToggleValue = true;
                    break;
                case 6:	//往返附合，从A开始
                    point = new TraversePoint(new Coordinate(), "A");
                    hItemLb.text = "A\n已知";
                    break;
                case 2:	//往返起算，从B开始
                case 11:	//单节点闭合，从B开始
                    point = new TraversePoint(new Coordinate(), "B");
                    hItemLb.text = "B\n已知";
                    break;
                case 3:	//支导线点T，测边测角
                case 4:	//支导线，测角测边
                    // Shared counter with a postfix increment: branch points are named T1, T2 and
                    // so on across all entries until clearResources sets it back to 1.
                    string dotStr = "T" + dotCount++;
                    point = new TraversePoint(new Coordinate(), dotStr);
                    hItemLb.text = dotStr;
                    break;
                case 7:	//导线点C，测角测边
                case 9:	//单节点附合，第二段，C
                    point = new TraversePoint(new Coordinate(), "C");
                    hItemLb.text = "C\n已知";
                    break;
                case 8:	//导线点D，测边测角
                    point = new TraversePoint(new Coordinate(), "D");
                    hItemLb.text = "D\n已知";
                    break;
            }

            toggle.onValueChanged.AddListener(toggleChanged);
        }

        /// <summary>
        /// Reads through to point, so a rename that sets point.id shows up here at once.
        /// </summary>
        public string id
        {
            get { return point.id; }
        }
        
        /// <summary>
        /// Types 2, 3 and 7 get one sexagesimal row, and type 5 gets two: the traverse angle and
        /// then the azimuth, as TraverseVItems uses them. All other listed types get none.
        /// </summary>
        public void setAngleInputsCount()
        {
            switch (typeIndex)
            {
                case 1:
                case 4:
                case 6:
                case 8:
                case 9:
                case 10:
                case 11:
                    angleInputsCount = 0;
                    break;
                case 2:
                case 3:
                case 7:
                    angleInputsCount = 1;
                    break;
                case 5:
                    angleInputsCount = 2;
                    break;
            }
        }

        /// <summary>
        /// n counts the decimal rows in the order TraverseVItems fills them; for example, type 2
        /// gets 4 (X, Y, distance, traverse angle) and type 5 gets 5, with the azimuth after those.
        /// Types 4 and 6 get no rows.
        /// </summary>
        public void setN()
        {
            switch (typeIndex)
            {
                case 1:	//往返起算，从A开始
                case 8:	//导线点D，测边测角
                case 9:	//单节点附合，第二段，C
                case 11:	//单节点闭合，从B开始，第一段
                    n = 2;
                    break;
                case 2:	//往返起算，从B开始
                    n = 4;
                    break;
                case 5:	//往返闭合，从A开始
                    n = 5;
                    break;
                case 3:	//支导线点T，测边测角
                    n = 2;
                    break;
                case 10:	//单节点闭合，从A开始
                    n = 3;
                    break;
                case 4:	//支导线，测角测边
                case 6:	//往返附合，从A开始
                    n = 0;
                    break;
                case 7:	//导线点C，测角测边
                    n = 3;
                    break;
            }
        }

        private void toggleChanged(bool value)
        {
            // The current toggle state is compared to the recorded one, so an event that repeats
            // the last handled state does nothing.
            if (toggle.isOn == lastToggleValue)
            {
                return;
            }
            lastToggleValue = value;
            if (value)
            {
                // The old rows' destroy runs before addVItems replaces currentVItems; it writes
                // their values into the previously selected entry's point before removing them.
                currentVItems.destroy();
                addVItems(typeIndex);

                switch (typeIndex)
                {
                    case 1:
                    case 2:
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                    case 10:
                    case 11:
                        // Only the branch types 3 and 4 show the delete button while selected;
                        // every type hides it on deselect.
                        deleteBtn.gameObject.SetActive(false);
                        break;
                    default:
                        deleteBtn.gameObject.SetActive(true);
                        break;
                }
            }
            else
            {
                deleteBtn.gameObject.SetActive(false);
            }

        }

        public static void setCurrentVItems(TraverseVItems item)
        {
            currentVItems = item;
        }

        public static void setVerticalContent(Transform transform)
        {
            verticalContent = transform;
        }
        
        public static void setAlertWindow(AlertWindow window)
        {
            alertWindow = window;
        }

        public static void clearResources()
        {
            verticalContent = null;
            currentVItems = null;
            alertWindow = null;
            dotCount = 1;
        }

        public static GameObject addNewVerticalItem1()
        {
            GameObject vItem = Resources.Load("Prefabs/TraverseInputItem1") as GameObject;
            vItem = UnityEngine.Object.Instantiate(vItem);

            // Passing false keeps the prefab's local transform values instead of its world
            // placement.
            vItem.transform.SetParent(verticalContent, false);

            return vItem;
        }

        public static GameObject addNewVerticalItem2()
        {
            GameObject vItem = Resources.Load("Prefabs/TraverseInputItem2") as GameObject;
            vItem = UnityEngine.Object.Instantiate(vItem);

            vItem.transform.SetParent(verticalContent, false);

            return vItem;
        }

        /// <summary>
        /// Rows are instantiated before TraverseVItems is built, because its constructor finds them
        /// by exactly these names.
        /// </summary>
        public void addVItems(int typeIndex)
        {
            setAngleInputsCount();
            setN();
            for (int i = 1; i <= n; i++)
            {
                GameObject vItem = addNewVerticalItem1();
                // For example, point T1 of type 3 gets InputItem1T131 and InputItem1T132, then
                // InputItem2T131 from the second loop.
                vItem.name = "InputItem1" + point.id + typeIndex + i;
            }
            for (int i = 1; i <= angleInputsCount; i++)
            {
                GameObject vItem = addNewVerticalItem2();
                vItem.name = "InputItem2" + point.id + typeIndex + i;
            }
            setCurrentVItems(new TraverseVItems(angleInputsCount, n, this, verticalContent));
        }

        private void deleteBtnClicked()
        {
            // Only displays a confirmation text; nothing is removed here.
            alertWindow.showText("确定删除该水准点吗？");
        }

        public void destroy()
        {
            UnityEngine.Object.Destroy(toggle.gameObject);
        }
    }
}
