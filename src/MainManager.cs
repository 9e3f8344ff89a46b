/*
 * Drives a menu tree read from the MainSceneConfig XML resource. Each child of the current node
 * becomes a GameItem, type A or B. loadNext moves down a level; returnBtnClicked, or Escape below
 * the root, moves up. Both destroy the old items and rebuild the list from the new node's
 * children. Awake stores the instance statically and copies the sprites into SettingParas before
 * any item is built.
 */
using UnityEngine;
using System.Xml;
using System.IO;
using InterfaceClass;
using UnityEngine.UI;
using Umeng;

public class MainManager : MonoBehaviour {

    //在编辑器中初始化的fields
    public Sprite sp1, sp2;
    public Transform itemParent;
    public Text logoLb;
    public Button returnBtn,plusBtn;

    //item集合
    GameItem[] items;

    //MainScene节点
    XmlDocument doc;
    XmlNode currentNode;

    GameObject quitWindow;
    GameObject cover;

    // 静态变量
    public static MainManager mainManager;

    public int itemsCount { get { return items.Length; } }

    void Awake()
    {
        mainManager = this;
        SettingParas.sp1 = sp1;
        SettingParas.sp2 = sp2;
    }

    void Start () {
        
        Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "腾讯");

        // 首次加载时将item的动画时间设为0
        SettingParas.duration = 0;

        TextAsset asset = (TextAsset)Resources.Load("MainSceneConfig", typeof(TextAsset));//创建TextAsset对象保存xml数据
        doc = new XmlDocument();
        // A null resolver stops the loader from resolving external resources that the XML refers
        // to.
        doc.XmlResolver = null;
        doc.Load(new StringReader(asset.text));
        currentNode = doc.SelectSingleNode("MainScene");
        XmlNodeList nodeList = currentNode.ChildNodes;
        int n = nodeList.Count;
        items = new GameItem[n];

        // 创建item
        for (int i = 0; i < n; i++)
        {
            XmlNode node = nodeList[i];
            // Each item waits i times the interval, so with the default interval of 0 they all
            // start at once.
            items[i] = createItem(node, i*SettingParas.delayInterval);
        }
        SettingParas.duration = 0.5f;

        returnBtn.onClick.AddListener(returnBtnClicked);
    }
	
	void Update () {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (currentNode.Name == "MainScene")
            {
                // Only one quit window opens at a time; cancelBtnClicked clears the field so
                // Escape can open it again.
                if (quitWindow == null) quitWindow = addQuitWindow();
            }
            else
            {
                returnBtnClicked();
            }
        }
	}

    void destroyAllItems()
    {
        for (int n = itemsCount, i = 0; i < n; i++)
        {
            // Only the GameObjects are destroyed here; the callers replace the items array right
            // afterwards.
            Object.Destroy(items[i].obj);
        }
    }

    public GameItem createItem(XmlNode node, float delayTime)
    {
        // A node whose first attribute is "A" becomes a GameItemA, and any other value becomes a
        // GameItemB, so every node needs at least one attribute.
        if (node.Attributes[0].Value == "A")
        {
            return new GameItemA(node, delayTime);
        }
        else
        {
            return new GameItemB(node, delayTime);
        }
    }

    public GameObject addNewItem()
    {
        GameObject item = (GameObject)Instantiate(Resources.Load("Prefabs/Item"));
        // Passing false keeps the prefab's local layout instead of its world position.
        item.transform.SetParent(itemParent,false);
        return item;
    }

    public void loadNext(XmlNode node)
    {
        setCurrentNode(node);
        // Non-root nodes take their title from the third attribute; the root uses its first
        // attribute.
        logoLb.text = node.Attributes[2].Value;
        destroyAllItems();
        XmlNodeList nodeList = node.ChildNodes;
        int n = nodeList.Count;
        items = new GameItem[n];
        for (int i = 0; i < n; i++)
        {
            XmlNode xn = nodeList[i];
            items[i] = createItem(xn, i * SettingParas.delayInterval);
        }
    }

    void setCurrentNode(XmlNode node)
    {
        currentNode = node;
        // 当为父节点时，设置回退键不可用
        if (currentNode.Name == "MainScene")
        {
            returnBtn.gameObject.SetActive(false);
        }
        else
        {
            returnBtn.gameObject.SetActive(true);
        }
    }

    public void returnBtnClicked()
    {
        // The return button is hidden at the root, and Escape there opens the quit window instead,
        // so this is reached only below the root.
        setCurrentNode(currentNode.ParentNode);//当单击返回时，当前节点为原节点的父节点
        if (currentNode.Name == "MainScene")
        {
            logoLb.text = currentNode.Attributes[0].Value;
        }
        else
        {
            logoLb.text = currentNode.Attributes[2].Value;
        }
        destroyAllItems();
        XmlNodeList nodeList = currentNode.ChildNodes;
        int n = nodeList.Count;
        items = new GameItem[n];
        for (int i = 0; i < n; i++)
        {
            XmlNode xn = nodeList[i];
            items[i] = createItem(xn, i * SettingParas.delayInterval);
        }
    }

    GameObject addQuitWindow()
    {
        //打开蒙层
        cover = GameObject.Find("Canvas").transform.Find("Cover").gameObject;
        cover.SetActive(true);

        GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/QuitWindow"));
        // The window is placed beside the item list, under the list's parent, rather than inside
        // it.
        obj.transform.SetParent(itemParent.parent,false);
        //添加监听
        Button cancelBtn = obj.transform.Find("Btn1").GetComponent<Button>(), confirmBtn = obj.transform.Find("Btn2").GetComponent<Button>();
        cancelBtn.onClick.AddListener(cancelBtnClicked);
        confirmBtn.onClick.AddListener(confirmBtnClicked);

        return obj;
    }

    void cancelBtnClicked()
    {
        Object.Destroy(quitWindow);
        quitWindow = null;
        cover.SetActive(false);
    }

    void confirmBtnClicked()
    {
        Application.Quit();
    }

}
