using UnityEngine;

public class Example : MonoBehaviour
{
	/// <summary>
	/// Sample setup with verbose logging. MainManager starts analytics on its own.
	/// </summary>
	private void Start()
	{
		//if you would like to use a custom channel id, you can do it in below code
		Umeng.Analytics.StartWithAppKeyAndChannelId("app key", "App Store");
		Umeng.Analytics.SetLogEnabled(true);
	}

	private void OnGUI()
	{
		// These buttons report the start and end of a named level.
		if (GUI.Button(new Rect(150, 100, 500, 100),"StartLevel"))
		{
			Umeng.GA.StartLevel("your level name");
		}
		if(GUI.Button(new Rect(150,300,500,100),"FinishLevel"))
		{
			Umeng.GA.FinishLevel("your level name");
		}
	}
}
