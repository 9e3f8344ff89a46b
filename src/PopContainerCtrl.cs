/*
 * Hides its own GameObject when a touch begins over no UI element tagged PopContainer.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

//由于两个pop出来的面板类似，因此脚本中统一放一起
public class PopContainerCtrl : MonoBehaviour {

    void Update()
    {
        // 如果按键按下时不是在容器内，则关闭该容器
        if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began && !isPointerOverShowContainer())
        {
            gameObject.SetActive(false);
        }
    }

    // 检测手指按下时是否是在容器内
    bool isPointerOverShowContainer()
    {
        PointerEventData data = new PointerEventData(EventSystem.current);
        data.position = Input.GetTouch(0).position;
        List<RaycastResult> results = new List<RaycastResult>();
        // RaycastAll returns every UI element under the point, not just the topmost one, so a
        // tagged element anywhere in that stack keeps the container open.
        EventSystem.current.RaycastAll(data, results);
        if (results.Count != 0)
        {
            for (int i = 0; i < results.Count; i++)
            {
                if (results[i].gameObject.tag == "PopContainer")
                {
                    return true;
                }
            }
        }
        return false;
    }

}
