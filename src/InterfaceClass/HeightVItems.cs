/*
 * Builds one vertical group of input fields for a leveling point in the elevation calculation, and
 * reads it back into that point; the point comes from the horizontal item that owns the group. The
 * constructor finds the fields under a given transform by names made from the point id and the
 * owner's type index. It labels and fills them according to that type, and setLevelPoint parses
 * the same layout back into the point. The layout also depends on SettingParas.sightsCount,
 * isShowUnit and isInputDistance, and on the sprites last stored by setSprites. Editing the dot
 * input renames the owner's label and, when one is linked, the related item.
 */
using UnityEngine;
using InterfaceClass;
using UnityEngine.UI;
using Algorithm;

namespace InterfaceClass
{
    //高程计算左侧可滚动子项：切线水平线

    public class HeightVItems
    {
        public InputField dotInput;
        public InputField[] inputs;
        public Text[] indicationLbs;
        public Text[] unitLbs;
        public HeightHItem hItem;//自己所属的横向item

        public static Sprite distanceSp, heightSp;//和距离有关的icon和和高度有关的icon

        /// <summary>
        /// n is the total number of fields, and each type lays them out differently; with
        /// sightsCount 2, type 2 uses fields 0–1 for fore sights, 2–3 for back sights and 4 for
        /// distance, so n must be 5. Type 1 uses field 0 for height and 1–2 for back sights, with
        /// no distance field. Type 5 uses height, then fore sights, then distance, and types 3/4
        /// use fore sights, then distance.
        /// </summary>
        public HeightVItems(int n , HeightHItem hItem, Transform vTransform)
        {
            this.hItem = hItem;
            dotInput = vTransform.Find("DotInput").GetComponent<InputField>();
            dotInput.text = levelPoint.id;
            inputs = new InputField[n];
            unitLbs = new Text[n];
            indicationLbs = new Text[n];

            // The id and type index are joined and then i is appended, so id "A", type 2 and i = 3
            // give "InputItemA23"; the id is read at construction time.
            string inputPath = "InputItem" + levelPoint.id + typeIndex;

            for (int i = 1; i <= n; i++)
            {
                inputs[i - 1] = vTransform.Find(inputPath + i).GetComponent<InputField>();
                unitLbs[i - 1] = vTransform.Find(inputPath + i + "/Label3").GetComponent<Text>();
                indicationLbs[i - 1] = vTransform.Find(inputPath + i + "/Label1").GetComponent<Text>();

                unitLbs[i - 1].gameObject.SetActive(SettingParas.isShowUnit);
            }

            switch (typeIndex)
            {
                case 1:
                    indicationLbs[0].text = "已知高程";
                    indicationLbs[0].transform.parent.Find("Image").GetComponent<Image>().sprite = heightSp;
                    unitLbs[0].text = "m";
                    inputs[0].text = "" + levelPoint.height;

                    // The indices are shifted by one because field 0 already holds the known
                    // height.
                    for (int i = 1; i <= sightsCount; i++)
                    {
                        indicationLbs[i].text = "后视读数" + i;
                        inputs[i].text = "" + levelPoint.backSights[i - 1];

                    }
                    break;
                case 2:
                    for (int i = 1; i <= sightsCount; i++)
                    {
                        indicationLbs[i - 1].text = "前视读数" + i;
                        inputs[i - 1].text = "" + levelPoint.foreSights[i - 1];
                    }
                    for (int i = sightsCount + 1; i <= sightsCount * 2; i++)
                    {
                        indicationLbs[i - 1].text = "后视读数" + (i - sightsCount);
                        inputs[i - 1].text = "" + levelPoint.backSights[i - 1 - sightsCount];
                    }
                    break;
                case 3:
                case 4:
                    for (int i = 1; i <= sightsCount; i++)
                    {
                        indicationLbs[i - 1].text = "前视读数" + i;
                        inputs[i - 1].text = "" + levelPoint.foreSights[i - 1];
                    }
                    break;
                case 5:
                    indicationLbs[0].text = "已知高程";
                    indicationLbs[0].transform.parent.Find("Image").GetComponent<Image>().sprite = heightSp;
                    unitLbs[0].text = "m";
                    inputs[0].text = "" + levelPoint.height;

                    for (int i = 1; i <= sightsCount; i++)
                    {
                        indicationLbs[i].text = "前视读数" + i;
                        inputs[i].text = "" + levelPoint.foreSights[i - 1];
                    }
                    break;
                default:
                    break;
            }
            // Every type except 1 keeps the distance in the last field, so for types 3/4 n must be
            // sightsCount + 1.
            if (typeIndex != 1)
            {
                indicationLbs[n-1].text = "与前一点距离";
                indicationLbs[n - 1].transform.parent.Find("Image").GetComponent<Image>().sprite = distanceSp;
                inputs[n - 1].text = "" + levelPoint.distance;
                unitLbs[n - 1].text = "m";
            }
            setDistanceInputActive();
            // Clearing the listeners first stops handlers from stacking if a group is built again
            // on the same field.
            dotInput.onEndEdit.RemoveAllListeners();
            dotInput.onEndEdit.AddListener(dotInputEnded);
        }

        public static void setSprites(Sprite distance, Sprite height)
        {
            distanceSp = distance;
            heightSp = height;
        }

        public static void clearResources()
        {
            heightSp = null;
            distanceSp = null;
        }

        /// <summary>
        /// These properties are read live on every access, so setLevelPoint loops with the current
        /// sightsCount, and that count must equal the one the fields were built with.
        /// </summary>
        int sightsCount { get { return SettingParas.sightsCount; } }
        bool isDistance { get { return SettingParas.isInputDistance; } }

        int typeIndex { get { return hItem.typeIndex; } }

        LevelPoint levelPoint { get { return hItem.levelPoint; } }

        /// <summary>
        /// Reapplies isShowUnit to every unit label after the setting changes.
        /// </summary>
        public void setUnitLbActive()
        {
            for (int i = 0; i < unitLbs.Length; i++)
            {
                unitLbs[i].gameObject.SetActive(SettingParas.isShowUnit);
            }
        }

        // 设置输入长度的输入框是否可用
        public void setDistanceInputActive()
        {
            // Type 1 has no distance field, so its last field, a back sight, is left untouched.
            if (typeIndex != 1)
            {
                inputs[inputs.Length - 1].transform.gameObject.SetActive(SettingParas.isInputDistance);
            }
        }

        /// <summary>
        /// Saves the inputs before removing them. It then destroys every sibling of the dot input's
        /// parent's first child; Unity's Destroy waits until the end of the frame, so childCount
        /// stays fixed while the loop runs.
        /// </summary>
        public void destroy()
        {
            setLevelPoint();
            Transform t = dotInput.transform.parent;
            for (int i = 1; i < t.childCount; i++)
            {
                GameObject obj = t.GetChild(i).gameObject;
                Object.Destroy(obj);
            }
        }

        // 将输入信息保存到levelPoint
        public void setLevelPoint()
        {
            // An empty name keeps the previous id.
            if (dotInput.text != "")
            {
                levelPoint.id = dotInput.text;
            }
            switch (typeIndex)
            {
                case 1:
                    double n1 = 0;
                    // When TryParse fails it sets its result to 0, so text that can't be parsed is
                    // stored as 0.
                    double.TryParse(inputs[0].text, out n1);
                    levelPoint.height = n1;
                    for (int i = 0; i < sightsCount; i++)
                    {
                        n1 = 0;
                        double.TryParse(inputs[i + 1].text, out n1);
                        levelPoint.backSights[i] = n1;
                    }
                    break;
                case 2:
                    double n2 = 0;
                    for (int i = 0; i < sightsCount; i++)
                    {
                        n2 = 0;
                        double.TryParse(inputs[i].text, out n2);
                        levelPoint.foreSights[i] = n2;
                    }
                    for (int i = sightsCount; i < sightsCount * 2; i++)
                    {
                        n2 = 0;
                        double.TryParse(inputs[i].text, out n2);
                        levelPoint.backSights[i - sightsCount] = n2;
                    }
                    break;
                case 3:
                case 4:
                    double n3 = 0;
                    for (int i = 0; i < sightsCount; i++)
                    {
                        n3 = 0;
                        double.TryParse(inputs[i].text, out n3);
                        levelPoint.foreSights[i] = n3;
                    }
                    break;
                case 5:
                    double n4 = 0;
                    double.TryParse(inputs[0].text, out n4);
                    levelPoint.height = n4;
                    for (int i = 0; i < sightsCount; i++)
                    {
                        n4 = 0;
                        double.TryParse(inputs[i + 1].text, out n4);
                        levelPoint.foreSights[i] = n4;
                    }
                    break;
                default:
                    break;
            }
            // When distance input is off, the stored distance is left as it was.
            if (typeIndex != 1 && isDistance)
            {
                double n5 = 0;
                double.TryParse(inputs[inputs.Length - 1].text, out n5);
                levelPoint.distance = n5;
            }
        }

        /// <summary>
        /// Does the same removal as destroy but skips saving the inputs.
        /// </summary>
        public void destroy2()
        {
            Transform t = dotInput.transform.parent;
            for (int i = 1; i < t.childCount; i++)
            {
                GameObject obj = t.GetChild(i).gameObject;
                Object.Destroy(obj);
            }
        }

        public void addNewItems()
        {
            // Asks the owner to add another group of the same type.
            hItem.addVItems(typeIndex);
        }

        public void dotInputEnded(string valueStr)
        {
            // An empty name keeps the previous id, as in setLevelPoint.
            if (valueStr == "")
                valueStr = levelPoint.id;
            hItem.hItemLb.text = valueStr;
            // Types 1, 4 and 5 get the "已知" marker on a second line.
            if (typeIndex == 1 || typeIndex == 4 || typeIndex == 5)
            {
                hItem.hItemLb.text += "\n已知";
            }
            //自动为对应的item同步
            if (hItem.relevantHItem != null)
            {
                // The related item gets the full label, marker included, while its id gets only
                // the bare name.
                hItem.relevantHItem.hItemLb.text = hItem.hItemLb.text;
                hItem.relevantHItem.levelPoint.id = valueStr;
            }
        }
    }
}
