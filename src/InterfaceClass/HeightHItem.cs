/*
 * Wraps one selectable level-point entry in the horizontal list. It holds the entry's toggle,
 * label, delete button and LevelPoint, and its type code sets the point's name and how many input
 * rows it needs. When its toggle turns on, it destroys the rows of the entry shown so far through
 * the shared currentVItems. It then instantiates n new rows under the shared verticalContent and
 * makes a new HeightVItems current. The static fields are shared by every entry, so their setters
 * must run before any toggle changes, and clearResources resets them together with the TP counter.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Algorithm;

namespace InterfaceClass
{
    public class HeightHItem
    {
        /// <summary>
        /// Type code 1 to 5. It selects the point name in the constructor, the row count in setN,
        /// whether the delete button shows, and which sight arrays sightsCountChanged resizes. A
        /// code outside 1 to 5 leaves levelPoint null.
        /// </summary>
        public int typeIndex;
        /// <summary>
        /// Number of input rows built for this entry, recomputed by setN from typeIndex and the
        /// current sightsCount.
        /// </summary>
        public int n;
        /// <summary>
        /// Last toggle state this entry acted on; toggleChanged compares against it to skip an
        /// event that brings no change.
        /// </summary>
        public bool lastToggleValue;
        public LevelPoint levelPoint;

        public Toggle toggle;
        public Text hItemLb;

        public Button deleteBtn;
        public HeightHItem relevantHItem;

        //静态相关
        public static int dotCount = 1;
        /// <summary>
        /// Parent that receives every instantiated input row; addNewVerticalItem parents to it, so
        /// it must be set before the first selection.
        /// </summary>
        public static Transform verticalContent;
        /// <summary>
        /// Rows now on display; toggleChanged calls destroy on it without a null check, so
        /// setCurrentVItems must run before the first toggle turns on.
        /// </summary>
        public static HeightVItems currentVItems;
        public static AlertWindow alertWindow;

        /// <summary>
        /// Expects hItem to carry a Toggle, a child Label with a Text and a child DeleteBtn with a
        /// Button, and its parent to hold a ToggleGroup. setN runs before the switch, and
        /// sightsCount is read once here to size the LevelPoint.
        /// </summary>
        public HeightHItem(int typeIndex, GameObject hItem)
        {
            this.typeIndex = typeIndex;
            toggle = hItem.GetComponent<Toggle>();
            toggle.group = toggle.transform.parent.GetComponent<ToggleGroup>();
            hItemLb = hItem.transform.Find("Label").GetComponent<Text>();

            deleteBtn = hItem.transform.Find("DeleteBtn").GetComponent<Button>();
            deleteBtn.onClick.AddListener(deleteBtnClicked);
            
            setN();
            switch (typeIndex)
            {
                case 1:	//已知水准点
                    levelPoint = new LevelPoint(sightsCount, "BM.A");
                    hItemLb.text = "BM.A\n已知";
                    // Type 1 starts selected; the onValueChanged listener is added only at the
                    // end, so this assignment does not run toggleChanged.
                    toggle.isOn = lastToggleValue = true;
                    break;
                case 2:	//过渡点	
                case 3:	//转点
                    // Shared counter with a postfix increment: the name takes the current value
                    // and the counter moves on, so the first two such entries become TP1 and TP2.
                    string dotStr = "TP" + dotCount++;
                    levelPoint = new LevelPoint(sightsCount, dotStr);
                    hItemLb.text = dotStr;
                    break;
                case 4:	//水准点A1
                    levelPoint = new LevelPoint(sightsCount, "BM.A");
                    hItemLb.text = "BM.A\n已知";
                    break;
                case 5:	//水准点B
                    levelPoint = new LevelPoint(sightsCount, "BM.B");
                    hItemLb.text = "BM.B\n已知";
                    break;
            }

            toggle.onValueChanged.AddListener(toggleChanged);
        }

        public static void setCurrentVItems(HeightVItems item)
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

        /// <summary>
        /// Resets all shared state, including the TP counter, so a rebuilt screen starts naming
        /// from TP1 again.
        /// </summary>
        public static void clearResources()
        {
            verticalContent = null;
            currentVItems = null;
            alertWindow = null;
            dotCount = 1;
        }

        private int sightsCount
        {
            get { return SettingParas.sightsCount; }
        }
        private int distanceCount
        {
            get { return SettingParas.isInputDistance == true ? 1 : 0; }
        }

        /// <summary>
        /// Worked values with sightsCount 2: types 1, 3 and 4 give 3, type 2 gives 5 and type 5
        /// gives 4. Any other code leaves n unchanged.
        /// </summary>
        public void setN()
        {
            switch (typeIndex)
            {
                case 1:	//已知水准点
                case 3:	//转点
                case 4:	//水准点A1
                    n = 1 + sightsCount;
                    break;
                case 2:	//过渡点
                    n = sightsCount * 2 + 1;
                    break;
                case 5:	//水准点B
                    n = 2 + sightsCount;
                    break;
            }
        }

        private void toggleChanged(bool value)
        {
            // The toggle's current state is compared to the recorded one, so an event that repeats
            // the last handled state is ignored.
            if (toggle.isOn == lastToggleValue)
            {
                return;
            }
            lastToggleValue = value;
            if (value)
            {
                // The old rows go first because addVItems then replaces currentVItems, after which
                // the old instance can no longer be reached.
                currentVItems.destroy();
                addVItems(typeIndex);

                switch (typeIndex)
                {
                    case 1:
                    case 4:
                    case 5:
                        // Types 1, 4 and 5 are known points and never show the delete button; the
                        // other types show it while selected, and every type hides it on deselect.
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

        public static GameObject addNewVerticalItem()
        {
            // Loads the prefab from a Resources folder on every call and instantiates a fresh
            // copy.
            GameObject vItem = Resources.Load("Prefabs/InputItem") as GameObject;
            vItem = UnityEngine.Object.Instantiate(vItem);

            // Passing false keeps the prefab's local position, rotation and scale instead of its
            // world placement.
            vItem.transform.SetParent(verticalContent, false);

            return vItem;
        }

        /// <summary>
        /// The typeIndex argument is used only in the row names; setN still works from the field.
        /// </summary>
        public void addVItems(int typeIndex)
        {
            setN();
            for (int i = 1; i <= n; i++)
            {
                GameObject vItem = addNewVerticalItem();
                // Names join the point id, the type code and the 1-based row index; for example,
                // point TP2 of type 3 gets InputItemTP231, InputItemTP232 and so on.
                vItem.name = "InputItem" + levelPoint.id + typeIndex + i;
            }

            // The new HeightVItems is built only after the rows exist, and receives the row count,
            // this entry and the content transform.
            setCurrentVItems(new HeightVItems(n, this, verticalContent));
        }

        /// <summary>
        /// Resizes the sight arrays to the new sightsCount and keeps the leading values. For
        /// example, back sights [1.2, 1.3, 1.4] with sightsCount 2 become [1.2, 1.3], and [1.2]
        /// with sightsCount 3 becomes [1.2, 0, 0]. The arrays must be non-null.
        /// </summary>
        public void sightsCountChanged()
        {
            switch (typeIndex)
            {
                case 1://已知水准点
                    double[] temp1 = new double[sightsCount];
                    for (int i = 0; i < levelPoint.backSights.Length; i++)
                    {
                        // Indexes past the new length are skipped, so surplus readings are dropped
                        // instead of overflowing the new array.
                        if (i < sightsCount)
                        {
                            temp1[i] = levelPoint.backSights[i];
                        }
                    }
                    levelPoint.backSights = temp1;
                    break;
                case 2://过渡点
                case 3:
                    double[] temp2 = new double[sightsCount];
                    for (int i = 0; i < levelPoint.backSights.Length; i++)
                    {
                        if (i < sightsCount)
                        {
                            temp2[i] = levelPoint.backSights[i];
                        }
                    }
                    levelPoint.backSights = temp2;

                    temp2 = new double[sightsCount];
                    for (int i = 0; i < levelPoint.foreSights.Length; i++)
                    {
                        if (i < sightsCount)
                        {
                            temp2[i] = levelPoint.foreSights[i];
                        }
                    }
                    levelPoint.foreSights = temp2;
                    break;
                // Types 4 and 5 keep only fore sights here. Type 1 keeps only back sights, and
                // types 2 and 3 keep both, since a last point 3 becomes a middle point 2.
                case 4:
                case 5:
                    double[] temp3 = new double[sightsCount];
                    for (int i = 0; i < levelPoint.foreSights.Length; i++)
                    {
                        if (i < sightsCount)
                        {
                            temp3[i] = levelPoint.foreSights[i];
                        }
                    }
                    levelPoint.foreSights = temp3;
                    break;
            }
        }

        private void deleteBtnClicked()
        {
            // Only shows the confirmation text; nothing is removed here.
            alertWindow.showText("确定删除该水准点吗？");
        }

        public void destroy()
        {
            // Destroys the entry's own GameObject, which Unity carries out at the end of the
            // frame; levelPoint and any rows are left alone.
            UnityEngine.Object.Destroy(toggle.gameObject);
        }
    }
}
