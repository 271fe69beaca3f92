/*
 * Applies the user's choices to one TextMeshPro text: a font asset, or face and outline textures
 * in its material. A font can also be fetched through the DownloadFont component on the same
 * object, whose fonts cache is checked first.
 */
using UnityEngine;
using TMPro;

public class MenuFont : MonoBehaviour {

	public TextMeshProUGUI text;
	public string fontUrl;

	public void SetFont (TMP_FontAsset font)
	{
		text.font = font;
	}

	public void DownloadFont (string font)
	{
		// The progress layer is shown before the download starts; fontUrl + font is the address
		// requested.
		GetComponent<DownloadFont> ().fontProgressLayer.SetActive (true);
		GetComponent<DownloadFont> ().Download (fontUrl + font, font);
	}

	//a font downloaded in an earlier run is loaded from its bundle again
	public void SetFontByBundle (string font)
	{
		DownloadFont downloadFont = GetComponent<DownloadFont> ();
		if (downloadFont.fonts.ContainsKey (font)) {
			SetFont (downloadFont.fonts [font]);
		} else {
			downloadFont.LoadAssetBundle (fontUrl + font, font);
		}
	}

	public void SetFaceTexture (Texture2D texture)
	{
		text.fontMaterial.SetTexture ("_FaceTex", texture);
	}

	public void SetOutlineTexture (Texture2D texture)
	{
		text.fontMaterial.SetTexture ("_OutlineTex", texture);
	}
}
