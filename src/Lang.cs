/*
 * Sets the Text component on the same object to one of four inspector strings, chosen at start by
 * Global.GetLanguage, with English as the fallback.
 */
using UnityEngine;
using UnityEngine.UI;

public class Lang : MonoBehaviour {

	public string chineseText;
	public string koreanText;
	public string englishText;
	public string japaneseText;



	void Start () {
		string txt = string.Empty;

		Debug.Log (Global.GetLanguage ());

		if (Global.GetLanguage() == SystemLanguage.Chinese) 
		{
			
			txt = chineseText;

		} else if (Global.GetLanguage() == SystemLanguage.Korean) 
		{
			txt = koreanText;

		} else if (Global.GetLanguage() == SystemLanguage.Japanese) 
		{
			txt = japaneseText;

		} else {
			
			txt = englishText;
		}

		GetComponent<Text> ().text = txt;
	
	}
	

}
