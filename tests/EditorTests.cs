/*
 * Drives the editor screen end to end through xUnit. The constructor gives each test a new
 * persistent data folder, clears the cached Global, fixes the UI culture to en-US, writes a font
 * folder holding one entry and builds the screen. Tests then feed text commands through Act and
 * read results back by finding scene objects by name and inspecting their components,
 * post-processing profile or reflected fields. Stored records are checked by nulling
 * Global.instance, so the next GetInstance returns a new object that must show what was written
 * earlier. Parallel runs are switched off because the tests share static state such as
 * Global.instance, the UI culture, Console output and the screen resolution.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test builds the screen with example/'s scene, on a fresh Easy Save folder and a fresh Global.
public class EditorTests
{
	/// <summary>
	/// These are the nine buttons AssertMenu checks together. EnableMenuBevel is shown to switch
	/// only the first two of them.
	/// </summary>
	static readonly string[] menuButtons = { "mainMenu", "mainMenu1", "fontMenu", "faceMenu", "outlineMenu", "underlayMenu", "glowMenu", "bevelMenu", "addTextBtn" };
	/// <summary>
	/// xUnit makes a new class instance per test, so each test gets its own folder. Only "Roboto"
	/// is written into it, so fetching any other name, such as "Missing", fails.
	/// </summary>
	readonly string fonts = Directory.CreateTempSubdirectory ().FullName;

	public EditorTests ()
	{
		// A separate folder per test keeps data.fbbgo, and every flag it holds, from carrying over
		// between tests.
		Application.persistentDataPath = Directory.CreateTempSubdirectory ().FullName;
		// Clearing the cached instance forces the next GetInstance to use the new data path set on
		// the line above.
		Global.instance = null;
		// The label theory overrides this and rebuilds the screen. Without a fixed culture, the
		// default label text would depend on the machine running the tests.
		CultureInfo.CurrentUICulture = new CultureInfo ("en-US");
		// The file name must match the name passed to Purchase.BuyFontDown in the download tests.
		File.WriteAllText (Path.Combine (fonts, "Roboto"), "font bundle");
		Build ();
	}

	/// <summary>
	/// The folder path becomes an absolute file URI ending in a slash. Tests call this again to
	/// rebuild the screen, which stands for a new run over the same stored data.
	/// </summary>
	void Build (string mask = "16x9") => Program.Build (mask, new Uri (fonts + "/").AbsoluteUri);

	/// <summary>
	/// Frames run after every command, so the effects of one line are in place before the next one.
	/// The same-run download test depends on this order.
	/// </summary>
	static void Act (params string[] lines)
	{
		foreach (var line in lines) {
			Program.Act (line);
			MonoBehaviour.RunFrames ();
		}
	}

	static GameObject Find (string name) => GameObject.Find (name);
	static Purchase Purchase => Find ("MenuScript").GetComponent<Purchase> ();
	static MenuFilter Filter => Find ("MenuScript").GetComponent<MenuFilter> ();
	static PostProcessingProfile Profile => Filter.profile;
	static TextMeshProUGUI EditedText => Find ("Text").GetComponent<TextMeshProUGUI> ();
	static Vector2 Position (string name) => Find (name).GetComponent<RectTransform> ().anchoredPosition;
	/// <summary>
	/// The field name is the product plus "BuyLayer", so "font" reads fontBuyLayer. An unknown
	/// product makes GetField return null, and GetValue then throws.
	/// </summary>
	static GameObject BuyLayer (string product) => (GameObject) typeof (Purchase).GetField (product + "BuyLayer").GetValue (Purchase);

	static void AssertMenu (bool enabled) =>
		Assert.All (menuButtons, name => Assert.Equal (enabled, Find (name).GetComponent<Button> ().enabled));

	/// <summary>
	/// When full is true, the ScrollRect must show "&lt;list&gt;Content" and
	/// "&lt;list&gt;ContentUnlock" must be gone. When it is false, the reverse holds; for example,
	/// a locked "font" list shows fontContentUnlock.
	/// </summary>
	static void AssertLists (bool full, params string[] lists)
	{
		foreach (var list in lists) {
			Assert.Equal (list + (full ? "Content" : "ContentUnlock"), Find (list + "Scroll").GetComponent<ScrollRect> ().content.name);
			Assert.NotNull (Find (list + (full ? "Content" : "ContentUnlock")));
			Assert.Null (Find (list + (full ? "ContentUnlock" : "Content")));
		}
	}

	// Crop drag
	[Fact]
	public void CropDragMovesThePhotoAndTheCopyFollows ()
	{
		// The pointer moves from (500,900) to (500,1000), a delta of (0,100), and both images take
		// that offset.
		Act ("drag Photo 500 900 500 1000");
		Assert.Equal (new Vector2 (0, 100), Position ("Photo"));
		Assert.Equal (new Vector2 (0, 100), Position ("PhotoCopy"));
	}

	/// <summary>
	/// On 16x9, a drag of 1100 upwards is clamped at 496 and its x change of 60 is ignored. On
	/// instagram, the x change of 30 is dropped. On 1x1, only x moves: a change of +30 is kept,
	/// while -500 is clamped to -60.
	/// </summary>
	[Theory]
	[InlineData ("16x9", "drag Photo 500 900 560 2000", 0, 496)]
	[InlineData ("instagram", "drag Photo 500 900 530 1000", 0, 100)]
	[InlineData ("1x1", "drag Photo 500 900 530 1000", 30, 0)]
	[InlineData ("1x1", "drag Photo 500 900 0 900", -60, 0)]
	public void CropDragKeepsToItsAxisAndCoversTheWindow (string mask, string drag, float x, float y)
	{
		Build (mask);
		Act (drag);
		Assert.Equal (new Vector2 (x, y), Position ("Photo"));
		Assert.Equal (new Vector2 (x, y), Position ("PhotoCopy"));
	}

	[Fact]
	public void CropDragDoesNothingWhenThePhotoIsSmallerThanTheWindow ()
	{
		// At half scale the copy is smaller than the window, so the drag must leave the photo at
		// zero.
		Find ("PhotoCopy").transform.localScale = new Vector3 (0.5f, 0.5f, 1);
		Act ("drag Photo 500 900 500 1000");
		Assert.Equal (Vector2.zero, Position ("Photo"));
	}

	// Text drag
	[Fact]
	public void TextFollowsThePointer ()
	{
		// The text moves by the pointer delta, (700−500, 1200−900) = (200,300).
		Act ("drag Text 500 900 700 1200");
		Assert.Equal (new Vector2 (200, 300), Position ("Text"));
	}

	[Theory]
	[InlineData ("font")]
	[InlineData ("texture")]
	[InlineData ("bevel")]
	public void TextStaysUnderABuyLayer (string product)
	{
		// Any one of the three active buy layers must block the text drag.
		BuyLayer (product).SetActive (true);
		Act ("drag Text 500 900 700 1200");
		Assert.Equal (Vector2.zero, Position ("Text"));
	}

	// Rotated background
	[Fact]
	public void RotatedNodeFillsItsParentOnceTurned ()
	{
		// Both anchor boxes are centred on 0.5. Along x, the box spans 1.7778 (16/9); along y, it
		// spans 0.5625 (9/16).
		var node = Find ("RotatedNode").GetComponent<RectTransform> ();
		Assert.Equal (-0.3889f, node.anchorMin.x, 3);
		Assert.Equal (0.21875f, node.anchorMin.y, 5);
		Assert.Equal (1.3889f, node.anchorMax.x, 3);
		Assert.Equal (0.78125f, node.anchorMax.y, 5);
	}

	[Fact]
	public void RotatedNodeWithoutAParentStaysAsItIs ()
	{
		// This node has no parent RectTransform, and Awake is sent by hand. The position and
		// anchorMax must come out untouched.
		var node = new GameObject ("RotatedNode");
		node.AddComponent<RotatedNodeFillParent> ();
		node.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (5, 5);
		node.SendMessage ("Awake");
		Assert.Equal (new Vector2 (5, 5), node.GetComponent<RectTransform> ().anchoredPosition);
		Assert.Equal (Vector2.zero, node.GetComponent<RectTransform> ().anchorMax);
	}

	// Localised label
	[Theory]
	[InlineData ("en-US", "Add text")]
	[InlineData ("zh-CN", "添加文字")]
	[InlineData ("ko-KR", "텍스트 추가")]
	[InlineData ("ja-JP", "テキストを追加")]
	[InlineData ("fr-FR", "Add text")]
	public void LabelShowsTheDeviceLanguage (string culture, string text)
	{
		// The screen is rebuilt after the culture is set because the label is read when the screen
		// is built. As the fr-FR case shows, a culture with no entry falls back to English.
		CultureInfo.CurrentUICulture = new CultureInfo (culture);
		Build ();
		Assert.Equal (text, Find ("Label").GetComponent<Text> ().text);
	}

	// Purchase and level records
	[Fact]
	public void PurchaseFlagsStartAtZeroAndLastIntoTheNextRun ()
	{
		var global = Global.GetInstance ();
		// The first GetInstance on a new folder must create data.fbbgo. It starts with all four
		// purchase flags at 0, ads shown and level "Main".
		Assert.True (File.Exists (Path.Combine (Application.persistentDataPath, "data.fbbgo")));
		Assert.Equal (new[] { 0, 0, 0, 0 }, new[] { global.isBuyFont (), global.isBuyTexture (), global.isBuyFilter (), global.isBuyBevel () });
		Assert.True (global.isShowAd ());
		Assert.Equal ("Main", global.getLoadLevelName ());
		// Buying the filter pack must survive a reload and switch ads off.
		global.buyFilter ();
		Global.instance = null;
		Assert.Equal (1, Global.GetInstance ().isBuyFilter ());
		Assert.False (Global.GetInstance ().isShowAd ());
	}

	// Font download
	[Fact]
	public void FontIsDownloadedAppliedAndRecorded ()
	{
		// A successful fetch must apply the font, hide the progress layer, leave a percentage in
		// the progress text and record the download.
		Act ("Purchase.BuyFontDown Roboto");
		var download = Find ("MenuScript").GetComponent<DownloadFont> ();
		Assert.Equal ("Roboto", EditedText.font.name);
		Assert.False (download.fontProgressLayer.activeSelf);
		Assert.EndsWith ("%", download.progressTxt.text);
		Assert.Equal (1, Global.GetInstance ().isFontDownload ("Roboto"));
	}

	[Fact]
	public void FailedFontFetchRecordsNothing ()
	{
		// Console output is captured to catch the load error. It is put back before the assertions
		// run.
		var console = Console.Out;
		var output = new StringWriter ();
		Console.SetOut (output);
		Act ("Purchase.BuyFontDown Missing");
		Console.SetOut (console);
		Assert.Contains ("Error loading", output.ToString ());
		Assert.Null (EditedText.font);
		Assert.Equal (0, Global.GetInstance ().isFontDownload ("Missing"));
	}

	// Locked or unlocked lists
	[Fact]
	public void ListsAreLockedUntilTheirPackIsBought ()
	{
		// The lists unlock only after a rebuild, and buying fonts leaves the texture lists locked.
		AssertLists (false, "font", "fontChinese", "faceTexture", "outlineTexture");
		Global.GetInstance ().buyFont ();
		Build ();
		AssertLists (true, "font", "fontChinese");
		AssertLists (false, "faceTexture", "outlineTexture");
		Global.GetInstance ().buyTexture ();
		Build ();
		AssertLists (true, "faceTexture", "outlineTexture");
	}

	// Paid previews
	[Fact]
	public void PaidPreviewsApplyAndShowTheBuyLayer ()
	{
		// A paid preview is applied at once, but it raises its buy layer and disables every menu
		// button.
		Act ("Purchase.BuyFont Arial");
		Assert.Equal ("Arial", EditedText.font.name);
		Assert.True (BuyLayer ("font").activeSelf);
		AssertMenu (false);
		Act ("Purchase.BuyFaceTexture wood", "Purchase.BuyOutlineTexture stone");
		Assert.Equal ("wood", EditedText.fontMaterial.GetTexture ("_FaceTex").name);
		Assert.Equal ("stone", EditedText.fontMaterial.GetTexture ("_OutlineTex").name);
		Assert.True (BuyLayer ("texture").activeSelf);
	}

	// Downloadable paid font
	[Fact]
	public void DownloadedFontIsAppliedFromItsBundleInTheNextRun ()
	{
		// The first download in a run raises no buy layer. After a rebuild, the same font is
		// applied from its bundle and raises the layer.
		Act ("Purchase.BuyFontDown Roboto");
		Assert.False (BuyLayer ("font").activeSelf);
		Build ();
		Act ("Purchase.BuyFontDown Roboto");
		Assert.Equal ("Roboto", EditedText.font.name);
		Assert.True (BuyLayer ("font").activeSelf);
		AssertMenu (false);
	}

	[Fact]
	public void DownloadedFontIsAppliedFromItsBundleInTheSameRun ()
	{
		// Switching to Arial and back within one run must bring Roboto back.
		Act ("Purchase.BuyFontDown Roboto", "Purchase.BuyFont Arial", "Purchase.BuyFontDown Roboto");
		Assert.Equal ("Roboto", EditedText.font.name);
	}

	// Purchase result
	[Theory]
	[InlineData ("font")]
	[InlineData ("texture")]
	[InlineData ("bevel")]
	public void CompletedPurchaseUnlocksItsPack (string product)
	{
		// Previewing first disables the menu, so the completion has something to re-enable.
		Act ("Purchase.BuyFont Arial");
		BuyLayer (product).SetActive (true);
		// Completion must hide the layer, re-enable the menu and unlock the lists that match the
		// product. "bevel" unlocks neither pair of lists.
		Purchase.OnPurchaseComplete (new Product (product));
		Assert.False (BuyLayer (product).activeSelf);
		AssertMenu (true);
		AssertLists (product == "font", "font", "fontChinese");
		AssertLists (product == "texture", "faceTexture", "outlineTexture");
		Global.instance = null;
		var global = Global.GetInstance ();
		// After a reload, exactly the flag for this product must be set.
		Assert.Equal (new[] { product == "font", product == "texture", product == "bevel" }, new[] { global.isBuyFont () == 1, global.isBuyTexture () == 1, global.isBuyBevel () == 1 });
	}

	[Fact]
	public void FailedPurchaseUnlocksNothing ()
	{
		// Starting a purchase that never completes leaves the layer up, the lists locked and ads
		// on.
		Act ("Purchase.BuyFont Arial", "IAPButton.PurchaseProduct");
		Assert.True (BuyLayer ("font").activeSelf);
		AssertLists (false, "font", "fontChinese");
		Assert.True (Global.GetInstance ().isShowAd ());
	}

	[Fact]
	public void EnableMenuBevelSwitchesTheMainMenusOnly ()
	{
		// After everything is disabled, EnableMenuBevel true turns back on only mainMenu and
		// mainMenu1.
		Act ("Purchase.EnableMenu false", "Purchase.EnableMenuBevel true");
		Assert.Equal (new[] { true, true, false }, new[] { "mainMenu", "mainMenu1", "fontMenu" }.Select (name => Find (name).GetComponent<Button> ().enabled));
	}

	// Filter previews
	[Fact]
	public void FilterPreviewsJoinTheRowAndSelectTheirLut ()
	{
		Assert.False (Profile.userLut.enabled || Profile.colorGrading.enabled);
		var row = Find ("filterScrollContent").GetComponent<RectTransform> ();
		// The row holds four previews, each 225×300, yet the row is 675 wide (3 × 225). Its x
		// position is half that width.
		Assert.Equal (4, row.childCount);
		Assert.Equal (new Vector2 (225, 300), Find ("3").GetComponent<RectTransform> ().sizeDelta);
		Assert.Equal (new Vector2 (675, 300), row.sizeDelta);
		Assert.Equal (337.5f, row.localPosition.x);
		Assert.Empty (RenderTexture.temporaries);
		// A Material converts to false when it is null or destroyed. So no preview material or
		// temporary render texture may remain after the build.
		Assert.False ((Material) typeof (MenuFilter).GetField ("previewMat", BindingFlags.NonPublic | BindingFlags.Instance).GetValue (Filter));
		// Although the slider was moved to 0.3 first, clicking preview 2 must select "Mono" at
		// full contribution.
		Act ("slide filterPowerSlider 0.3", "click 2");
		Assert.Equal ("Mono", Profile.userLut.settings.lut.name);
		Assert.Equal (1, Profile.userLut.settings.contribution);
	}

	// Filter switch
	[Fact]
	public void FilterToggleResetAndStrength ()
	{
		Act ("MenuFilter.SetFilterOnOff");
		Assert.True (Profile.userLut.enabled);
		Assert.Equal ("on", Find ("FilterToggle").GetComponent<Image> ().sprite.name);
		Act ("MenuFilter.SetFilterOnOff");
		Assert.False (Profile.userLut.enabled);
		Assert.Equal ("off", Find ("FilterToggle").GetComponent<Image> ().sprite.name);
		// Clicking a preview turns the LUT back on, and the slider then sets the contribution
		// directly.
		Act ("click 1", "slide filterPowerSlider 0.25");
		Assert.True (Profile.userLut.enabled);
		Assert.Equal (0.25f, Profile.userLut.settings.contribution);
		// ResetFilter, even after the LUT was toggled off, must turn it on, clear the LUT and
		// restore contribution 1.
		Act ("MenuFilter.SetFilterOnOff", "MenuFilter.ResetFilter");
		Assert.True (Profile.userLut.enabled);
		Assert.Null (Profile.userLut.settings.lut);
		Assert.Equal (1, Profile.userLut.settings.contribution);
	}

	// Custom switch
	[Fact]
	public void CustomToggleAndReset ()
	{
		Act ("MenuFilter.ChangeMenu custom", "MenuFilter.SetCustomOnOff");
		Assert.True (Profile.colorGrading.enabled);
		Assert.Equal ("on", Find ("CustomToggle").GetComponent<Image> ().sprite.name);
		Act ("MenuFilter.SetCustomOnOff");
		Assert.False (Profile.colorGrading.enabled);
		Assert.Equal ("off", Find ("CustomToggle").GetComponent<Image> ().sprite.name);
		// ResetCustom must set tint back to 0 after the slider moved it to 0.7.
		Act ("slide tintSlider 0.7", "MenuFilter.ResetCustom");
		Assert.Equal (0, Profile.colorGrading.settings.basic.tint);
	}

	// Menu tabs
	[Fact]
	public void MenuTabsShowTheirMenu ()
	{
		// GameObject.Find skips inactive objects, so a null result shows that the filter menu is
		// hidden. The custom tab turns selected and its slider is 900 wide.
		Act ("MenuFilter.ChangeMenu custom");
		Assert.Null (Find ("filterMenu"));
		Assert.Equal ("customSelect", Find ("custom").transform.Find ("Image").GetComponent<Image> ().sprite.name);
		Assert.Equal (Color.black, Find ("custom").transform.Find ("Text").GetComponent<Text> ().color);
		Assert.Equal (900, Filter.postSlider.GetComponent<RectTransform> ().sizeDelta.x);
		Act ("MenuFilter.ChangeCustomMenu hsv");
		Assert.NotNull (Find ("customHsvSetting"));
		Assert.Null (Find ("customBaseSetting"));
		// Returning to the filter tab must leave the base settings panel active for the next
		// visit.
		Act ("MenuFilter.ChangeCustomMenu base", "MenuFilter.ChangeMenu filter");
		Assert.NotNull (Find ("filterMenu"));
		Assert.Null (Find ("customMenu"));
		Assert.True (Filter.customBaseSetting.activeSelf);
	}

	[Fact]
	public void UnknownTabsHideBothMenus ()
	{
		// Names that match no tab must hide both menus and both custom panels.
		Act ("MenuFilter.ChangeMenu none", "MenuFilter.ChangeCustomMenu none");
		Assert.Null (Find ("filterMenu"));
		Assert.Null (Find ("customMenu"));
		Assert.False (Filter.customBaseSetting.activeSelf || Filter.customHsvSetting.activeSelf);
	}

	[Fact]
	public void CustomSlidersNarrowOnAShortScreen ()
	{
		// At 1536×2048 the custom sliders must shrink from 900 to 405 wide.
		Screen.SetResolution (1536, 2048, true);
		Act ("MenuFilter.ChangeMenu custom");
		Assert.All (new[] { Filter.postSlider, Filter.tmpSlider, Filter.tintSlider, Filter.contrastSlider, Filter.hsvSlider, Filter.satSlider },
			slider => Assert.Equal (405, slider.GetComponent<RectTransform> ().sizeDelta.x));
	}

	// Colour grading
	[Fact]
	public void SlidersGradeTheColours ()
	{
		// Each slider value must reach its colour-grading field unchanged.
		Act ("slide postSlider 0.5", "slide tmpSlider 10", "slide tintSlider -5", "slide contrastSlider 1.5", "slide hsvSlider 30", "slide satSlider 0.8");
		var basic = Profile.colorGrading.settings.basic;
		Assert.Equal (new[] { 0.5f, 10, -5, 1.5f, 30, 0.8f }, new[] { basic.postExposure, basic.temperature, basic.tint, basic.contrast, basic.hueShift, basic.saturation });
	}

	[Fact]
	public void ResetHsvThenResetBasePutTheDefaultsBack ()
	{
		// ResetHsv must restore hue 0 and saturation 1 and zero its slider, while exposure stays
		// at 0.5 until ResetBase.
		Act ("slide postSlider 0.5", "slide hsvSlider 30", "slide satSlider 0.8", "MenuFilter.ResetHsv");
		var basic = Profile.colorGrading.settings.basic;
		Assert.Equal (new[] { 0.5f, 0, 1 }, new[] { basic.postExposure, basic.hueShift, basic.saturation });
		Assert.Equal (0, Filter.hsvSlider.value);
		Act ("MenuFilter.ResetBase");
		Assert.Equal (0, Profile.colorGrading.settings.basic.postExposure);
		Assert.Equal (0, Filter.postSlider.value);
	}

	// Text style defaults
	[Fact]
	public void TextDefaultIsOneSharedInstance ()
	{
		// Repeated calls must return the same object, whose default font size is 150.
		Assert.Same (TextDefault.GetInstance (), TextDefault.GetInstance ());
		Assert.Equal (150f, TextDefault.GetInstance ().fontSize);
	}
}
