/*
 * Keeps app-wide state in one lazily created instance: per-device purchase flags and font-download
 * flags stored under ES2 keys, the name of a level to load, and a language lookup. Each purchase
 * flag reads as 0 when its key is missing and is set to 1 on purchase.
 */
using UnityEngine;
using System;


public class Global
{


	public string maskSize;

	private string _userDataFile;

	/// <summary>
	/// Held in memory only; it stays "Main" until setLoadLevelName changes it.
	/// </summary>
	private string _loadLevelName = "Main";

	public static Global instance;

	public Global ()
	{
		_userDataFile = "data.fbbgo";

		initUserData ();
	}

	public static Global GetInstance ()
	{
		// The instance is created on the first call and later calls return the same object, so the
		// constructor's initUserData runs when that first call is made.
		if (instance == null) {
			instance = new Global ();
		}

		return instance;
	}

	//user data

	public void initUserData ()
	{

		// When the data file is absent, each of the four purchase keys is written as 0. Keys
		// combine the file name, a tag and the device identifier, so under a different device
		// identifier the items read as not bought.
		if (!ES2.Exists (_userDataFile)) {
			ES2.Save<int> (0, _userDataFile + "?tag=fontBuy" + SystemInfo.deviceUniqueIdentifier);
			ES2.Save<int> (0, _userDataFile + "?tag=textureBuy" + SystemInfo.deviceUniqueIdentifier);
			ES2.Save<int> (0, _userDataFile + "?tag=filterBuy" + SystemInfo.deviceUniqueIdentifier);
			ES2.Save<int> (0, _userDataFile + "?tag=bevelBuy" + SystemInfo.deviceUniqueIdentifier);
		}

	}

	public bool isShowAd ()
	{
		// Ads show only when none of the four items has been bought; any stored non-zero value
		// counts as bought.
		if (isBuyFont () == 0 &&
		    isBuyBevel () == 0 &&
		    isBuyFilter () == 0 &&
		    isBuyTexture () == 0) {

			return true;
		} else {

			return false;
		}
	}

	//font
	public int isBuyFont ()
	{
		if (!ES2.Exists (_userDataFile + "?tag=fontBuy" + SystemInfo.deviceUniqueIdentifier)) {
			return 0;
		}

		return ES2.Load<int> (_userDataFile + "?tag=fontBuy" + SystemInfo.deviceUniqueIdentifier);

	}

	public void buyFont ()
	{
		ES2.Save<int> (1, _userDataFile + "?tag=fontBuy" + SystemInfo.deviceUniqueIdentifier);
	}

	//texture
	public int isBuyTexture ()
	{
		if (!ES2.Exists (_userDataFile + "?tag=textureBuy" + SystemInfo.deviceUniqueIdentifier)) {
			return 0;
		}

		return ES2.Load<int> (_userDataFile + "?tag=textureBuy" + SystemInfo.deviceUniqueIdentifier);

	}


	public void buyTexture ()
	{
		ES2.Save<int> (1, _userDataFile + "?tag=textureBuy" + SystemInfo.deviceUniqueIdentifier);
	}

	//filter
	public int isBuyFilter ()
	{
		if (!ES2.Exists (_userDataFile + "?tag=filterBuy" + SystemInfo.deviceUniqueIdentifier)) {
			return 0;
		}

		return ES2.Load<int> (_userDataFile + "?tag=filterBuy" + SystemInfo.deviceUniqueIdentifier);

	}

	public void buyFilter ()
	{
		ES2.Save<int> (1, _userDataFile + "?tag=filterBuy" + SystemInfo.deviceUniqueIdentifier);
	}


	//bevel
	public int isBuyBevel ()
	{
		if (!ES2.Exists (_userDataFile + "?tag=bevelBuy" + SystemInfo.deviceUniqueIdentifier)) {
			return 0;
		}

		return ES2.Load<int> (_userDataFile + "?tag=bevelBuy" + SystemInfo.deviceUniqueIdentifier);

	}

	public void buyBevel ()
	{
		ES2.Save<int> (1, _userDataFile + "?tag=bevelBuy" + SystemInfo.deviceUniqueIdentifier);
	}



	//load level name
	public string getLoadLevelName ()
	{
		return _loadLevelName;
	}


	public void setLoadLevelName (string levelName)
	{
		_loadLevelName = levelName;
	}

	//set download font

	public void setFontDownload (string name)
	{
		// Font flags use their own keys, which are tied to neither the data file nor the device
		// identifier.
		ES2.Save<int> (1, "font." + name);
	}


	public int isFontDownload (string name)
	{
		if (!ES2.Exists ("font." + name)) {
			return 0;
		}


		return ES2.Load<int> ("font." + name);
	}


	//get language

	public static SystemLanguage GetLanguage ()
	{
		// Reads the language code of Android's default Locale; zh, ko and ja map to their
		// languages, and any other code or any exception from the Java calls yields English.
		try {
			AndroidJavaClass localeClass = new AndroidJavaClass ("java.util.Locale");
			AndroidJavaObject defaultLocale = localeClass.CallStatic<AndroidJavaObject> ("getDefault");
			string localeLanguage = defaultLocale.Call<string> ("getLanguage");
			if (localeLanguage == "zh") {

				return SystemLanguage.Chinese;
			} else if (localeLanguage == "ko") {
				return SystemLanguage.Korean;
			} else if (localeLanguage == "ja") {
				return SystemLanguage.Japanese;
			} else {

				return SystemLanguage.English;
			}

		} catch (Exception) {
			return SystemLanguage.English;
		}
	}


}
