/*
 * Shows fonts and textures as bought or still locked, and runs the buy flow. Start reads the
 * bought flags from Global. For fonts (both scroll lists) and for textures (face and outline), it
 * activates either the normal content or the matching "Unlock" content and points each ScrollRect
 * at whichever is active. The Buy methods preview the chosen item through MenuFont, turn off the
 * menu buttons and show a buy layer. OnPurchaseComplete then hides that layer, turns the buttons
 * back on, swaps in the normal content and records the purchase in Global.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Purchasing;

public class Purchase : MonoBehaviour
{
	public GameObject mainMenu,mainMenu1,fontMenu,faceMenu,
		outlineMenu,underlayMenu,glowMenu,bevelMenu,addTextBtn;
	public GameObject fontScroll,fontChineseScroll;
	public GameObject fontContent,fontContentUnlock,fontChineseContent,fontChineseContentUnlock;
	public GameObject faceTextureScroll,outlineTextureScroll;
	public GameObject faceTextureContent,outlineTextureContent,faceTextureContentUnlock,outlineTextureContentUnlock;
	/// <summary>
	/// While any of these three layers is active, MyDrag ignores drag events.
	/// </summary>
	public GameObject fontBuyLayer,textureBuyLayer,bevelBuyLayer;
	void Start(){
		if (Global.GetInstance ().isBuyFont () == 1)
		{
			fontContent.SetActive (true);
			fontContentUnlock.SetActive (false);
			// ScrollRect.content must point at the visible list, or scrolling would move the
			// hidden one.
			fontScroll.GetComponent<ScrollRect> ().content = fontContent.GetComponent<RectTransform> ();

			fontChineseContent.SetActive (true);
			fontChineseContentUnlock.SetActive (false);
			fontChineseScroll.GetComponent<ScrollRect> ().content = fontChineseContent.GetComponent<RectTransform> ();
		}
		else
		{
			fontContent.SetActive (false);
			fontContentUnlock.SetActive (true);
			fontScroll.GetComponent<ScrollRect> ().content = fontContentUnlock.GetComponent<RectTransform> ();

			fontChineseContent.SetActive (false);
			fontChineseContentUnlock.SetActive (true);
			fontChineseScroll.GetComponent<ScrollRect> ().content = fontChineseContentUnlock.GetComponent<RectTransform> ();
		}
		if (Global.GetInstance ().isBuyTexture () == 1)
		{
			faceTextureContent.SetActive (true);
			faceTextureContentUnlock.SetActive (false);
			faceTextureScroll.GetComponent<ScrollRect> ().content = faceTextureContent.GetComponent<RectTransform> ();
			outlineTextureContent.SetActive (true);
			outlineTextureContentUnlock.SetActive (false);
			outlineTextureScroll.GetComponent<ScrollRect> ().content = outlineTextureContent.GetComponent<RectTransform> ();
		}
		else
		{
			faceTextureContent.SetActive (false);
			faceTextureContentUnlock.SetActive (true);
			faceTextureScroll.GetComponent<ScrollRect> ().content = faceTextureContentUnlock.GetComponent<RectTransform> ();
			outlineTextureContent.SetActive (false);
			outlineTextureContentUnlock.SetActive (true);
			outlineTextureScroll.GetComponent<ScrollRect> ().content = outlineTextureContentUnlock.GetComponent<RectTransform> ();
		}
	}
	void Update()
	{
		
	}
		public void BuyFont(TMP_FontAsset font)
		{
		this.GetComponent<MenuFont> ().SetFont (font);
		EnableMenu (false);
		fontBuyLayer.SetActive (true);
		}
	public void BuyFontDown(string font)
	{
		// When isFontDownload returns 0, only a download is started and no buy layer appears. Any
		// other value applies the font from its bundle and opens the font buy layer.
		if (Global.GetInstance ().isFontDownload (font) == 0)
		{
			this.GetComponent<MenuFont> ().DownloadFont (font);
		}
		else
		{
			this.GetComponent<MenuFont> ().SetFontByBundle (font);
			EnableMenu (false);
			fontBuyLayer.SetActive (true);
		}
	}
	public void BuyFaceTexture(Texture2D texture)
	{
		this.GetComponent<MenuFont> ().SetFaceTexture (texture);
		EnableMenu (false);
		textureBuyLayer.SetActive(true);
	}
	public void BuyOutlineTexture(Texture2D texture)
	{
		this.GetComponent<MenuFont> ().SetOutlineTexture (texture);
		EnableMenu (false);
		textureBuyLayer.SetActive(true);
	}
	/// <summary>
	/// Disables or enables the Button component on nine menu objects, so they stop or resume taking
	/// clicks while staying visible.
	/// </summary>
	public void EnableMenu(bool enable)
	{
		addTextBtn.GetComponent<Button> ().enabled = enable;

		mainMenu1.GetComponent<Button> ().enabled = enable;
		mainMenu.GetComponent<Button> ().enabled = enable;
		fontMenu.GetComponent<Button> ().enabled = enable;
		faceMenu.GetComponent<Button> ().enabled = enable;
		outlineMenu.GetComponent<Button> ().enabled = enable;
		underlayMenu.GetComponent<Button> ().enabled = enable;
		glowMenu.GetComponent<Button> ().enabled = enable;
		bevelMenu.GetComponent<Button> ().enabled = enable;
	}
	/// <summary>
	/// Touches only the two main menu buttons and leaves the other seven as they are.
	/// </summary>
	public void EnableMenuBevel(bool enable)
	{
		mainMenu1.GetComponent<Button> ().enabled = enable;
		mainMenu.GetComponent<Button> ().enabled = enable;
	}
	/// <summary>
	/// Menus are re-enabled before the id is checked, so this happens for any product. Ids other
	/// than "font", "texture" and "bevel" only reach the log line.
	/// </summary>
	public void OnPurchaseComplete(Product product)
	{
		EnableMenu (true);
		if (product.definition.storeSpecificId == "font")
		{
			fontBuyLayer.SetActive(false);
			fontContent.SetActive(true);
			fontContentUnlock.SetActive(false);
			fontChineseContent.SetActive(true);
			fontChineseContentUnlock.SetActive(false);
			
			fontChineseScroll.GetComponent<ScrollRect> ().content = fontChineseContent.GetComponent<RectTransform> ();
			
			fontScroll.GetComponent<ScrollRect> ().content = fontContent.GetComponent<RectTransform> ();

			Global.GetInstance ().buyFont ();
		}
		else if (product.definition.storeSpecificId == "texture")
		{
			textureBuyLayer.SetActive(false);
			faceTextureContent.SetActive (true);
			faceTextureContentUnlock.SetActive (false);
			outlineTextureContent.SetActive (true);
			outlineTextureContentUnlock.SetActive (false);
			faceTextureScroll.GetComponent<ScrollRect> ().content = faceTextureContent.GetComponent<RectTransform> ();
			outlineTextureScroll.GetComponent<ScrollRect> ().content = outlineTextureContent.GetComponent<RectTransform> ();

			Global.GetInstance ().buyTexture ();
		}
		else if (product.definition.storeSpecificId == "bevel")
		{
			// Bevel has no locked content to swap, so only its layer and flag change.
			bevelBuyLayer.SetActive(false);
			Global.GetInstance ().buyBevel ();

		}
		Debug.Log(string.Format("OnPurchaseSuccess: ok Product: '{0}'", product.definition.storeSpecificId));
	}
	/// <summary>
	/// Only logs: the buy layer stays open and the menu buttons stay disabled.
	/// </summary>
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}
}
