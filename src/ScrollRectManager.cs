/*
 * Finds the scroll view by its scene path in Awake and stores it statically for other scripts.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollRectManager : MonoBehaviour {

    // 外部所需要用到的滚动视图
    public static ScrollRect scrollRect;

    void Awake () {
        scrollRect = GameObject.Find("Canvas/MainContainer/ScrollRect").GetComponent<ScrollRect>();
	}
}
