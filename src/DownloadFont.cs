/*
 * Downloads a font asset bundle in a coroutine and shows its progress as a percentage. It then
 * stores the loaded font by name, applies it through the MenuFont component and records the
 * download in Global. The isDownload flag is shared with a polling coroutine that is stopped once
 * the request finishes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;
using System.Collections.Generic;
using TMPro;

public class DownloadFont : MonoBehaviour {

    private Transform loaderParent;

	private bool isDownload;

	public Dictionary<string,TMP_FontAsset> fonts;
	public GameObject fontDownLayer;
	public GameObject fontProgressLayer;
	public UnityEngine.UI.Text progressTxt;

		
	void Start () {
		// The dictionary is created here, so downloads must not start before Start has run.
		fonts = new Dictionary<string, TMP_FontAsset> ();
	}


	public void Download (string url, string name)
	{
		LoadAssetBundle (url, name);
	}

    //调用
    public void LoadAssetBundle(string url,string bundleName)
    {
		StartCoroutine(AssetLoad(url,bundleName));
    }


    IEnumerator AssetLoad(string url,string bundleName)
    {
        //创建网络数据请求对象，www 指定数据的路径
        using (UnityWebRequest request = UnityWebRequestAssetBundle.GetAssetBundle(url, 20, 0))
        { 
			Debug.Log("Trying the bundle download");
			isDownload = true;
			Coroutine progressLoop = StartCoroutine (progress (request));

            //开始下载数据
            yield return request.SendWebRequest();


			isDownload = false;
			StopCoroutine (progressLoop);

            if (request.isNetworkError || request.isHttpError)
            {
                Debug.Log("Error loading");
				fontProgressLayer.SetActive (false);
            }
            else
            {
				Debug.Log("Bundle downloaded==========" + bundleName);
				fontProgressLayer.SetActive (false);

                //获取数据: 使用DownloadHandlerAssetBundle组件获取AssetBunlde数据
                //获取AssetBundle
                AssetBundle bundle = DownloadHandlerAssetBundle.GetContent(request);
				// The asset inside the bundle must have the same name as the bundle; a second
				// download with the same name replaces the entry.
				fonts[bundleName] = bundle.LoadAsset<TMP_FontAsset>(bundleName);

				GetComponent<MenuFont> ().SetFont (fonts [bundleName]);

				Debug.Log (fonts [bundleName]);


				Global.GetInstance ().setFontDownload (bundleName);
               
            }
        }
		yield return null;
    }

	IEnumerator progress(UnityWebRequest req)
	{
		while (isDownload) {

			// A progress of 0.456 shows as 45%, because the cast truncates.
			progressTxt.text = (int)Mathf.Abs(req.downloadProgress*100) + "%";

			yield return new WaitForSeconds(0.1f);
		}

	}


}
