/*
 * Blinks a label with DOTween and then clears the text and restores its colour.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LabelCtrl : MonoBehaviour {

    public void playFadeAnimation()
    {
        // Each loop fades from full to zero over 0.2 s and restarts, so the label blinks four
        // times in 0.8 s before setTextNull runs.
        transform.Find("Label2").GetComponent<Text>().DOFade(0f, 0.2f).SetLoops(4).SetEase(Ease.Linear).OnComplete(setTextNull);
    }

    public void playFadeAnimation2()
    {
        GetComponent<Text>().DOFade(0f, 0.2f).SetLoops(4).SetEase(Ease.Linear).OnComplete(setTextNull2);
    }

    public void setTextNull()
    {
        GetComponent<InputField>().text = string.Empty;
        transform.Find("Label2").GetComponent<Text>().color = new Color(0.6078f, 0.6078f, 0.6078f);
    }

    public void setTextNull2()
    {
        GetComponent<Text>().text = string.Empty;
        GetComponent<Text>().color = Color.black;
    }
}
