// Plays Unity's part: builds the objects of the Main scene, starts them and delivers the user's actions,
// one a line from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
	public static void Main (string[] args)
	{
		// The first argument is the crop mask, "16x9" when none is given. FONT_URL may be unset;
		// fontUrl is then null, and MenuFont's fontUrl + font gives the bare font name.
		Build (args.Length > 0 ? args [0] : "16x9", Environment.GetEnvironmentVariable ("FONT_URL"));
		string line;
		// Each input line is one action. RunFrames returns only when no coroutine is left, so
		// everything an action started has finished before the next line is read. A failed action
		// is reported and the loop goes on.
		while ((line = Console.ReadLine ()) != null) {
			try {
				Act (line);
			} catch (Exception e) {
				// Act's default case calls through reflection, which wraps a thrown exception in a
				// TargetInvocationException, so the inner one carries the real message.
				Console.WriteLine ("Cannot do \"" + line + "\": " + (e.InnerException ?? e).Message);
			}
			MonoBehaviour.RunFrames ();
		}
	}

	/// <summary>
	/// Makes a named object under parent, or a root when parent is null. The components are added
	/// in the given order after its RectTransform.
	/// </summary>
	static GameObject Add (string name, GameObject parent, params Type[] components)
	{
		var g = new GameObject (name);
		g.transform.SetParent (parent?.transform);
		foreach (var type in components)
			g.AddComponent (type);
		return g;
	}

	// Sets the script's field of the object's name to the object, or to its component of the field's type.
	static GameObject Set (Component script, GameObject g)
	{
		// The object's name must match a public field exactly; otherwise field is null and
		// SetValue throws. Returning g lets calls chain, as in the scroll and buy-layer loops.
		var field = script.GetType ().GetField (g.name);
		field.SetValue (script, field.FieldType == typeof (GameObject) ? g : g.GetComponent (field.FieldType));
		return g;
	}

	static void Size (GameObject g, float width, float height) => g.GetComponent<RectTransform> ().sizeDelta = new Vector2 (width, height);

	// Blank placeholder art.
	static Texture2D Blank (string name) => new Texture2D (1, 1, TextureFormat.ARGB32, false) { name = name };

	/// <summary>
	/// The sprite and its texture share the name, which Show prints as sprite=.
	/// </summary>
	static Sprite Art (string name)
	{
		var sprite = Sprite.Create (Blank (name), new Rect (0, 0, 1, 1), new Vector2 (0.5f, 0.5f));
		sprite.name = name;
		return sprite;
	}

	// The objects that the Main scene holds, with the fields set as in its inspector; then Awake and Start.
	public static void Build (string mask, string fontUrl)
	{
		// LoadScene empties the scene list and every coroutine, so it has to come first. Called
		// after Add, it would drop the objects just built.
		SceneManager.LoadScene (Global.GetInstance ().getLoadLevelName ());
		Screen.SetResolution (1080, 1920, true);
		var canvas = Add ("Canvas", null);
		Size (canvas, 1080, 1920);
		// Positions are of the centre. At (540, 960), ScreenPointToLocalPointInRectangle maps
		// screen point (540, 960) to the canvas's local (0, 0).
		canvas.transform.position = new Vector3 (540, 960, 0);
		// All four scripts sit on one object because MenuFont reaches DownloadFont with
		// GetComponent on its own object.
		var script = Add ("MenuScript", null, typeof (Purchase), typeof (MenuFont), typeof (DownloadFont), typeof (MenuFilter));
		var purchase = script.GetComponent<Purchase> ();

		var background = Add ("Background", canvas);
		Size (background, 1080, 1920);
		Add ("RotatedNode", background, typeof (RotatedNodeFillParent));

		var text = Add ("Text", canvas, typeof (TextMeshProUGUI), typeof (MyDrag));
		text.GetComponent<MyDrag> ().canvas = canvas.GetComponent<RectTransform> ();
		var menuFont = script.GetComponent<MenuFont> ();
		menuFont.text = text.GetComponent<TextMeshProUGUI> ();
		menuFont.fontUrl = fontUrl;

		var cropRect = Add ("CropRect", canvas);
		Size (cropRect, 1080, 608);
		var photo = Add ("Photo", cropRect, typeof (Image), typeof (CropDrag));
		var copy = Add ("PhotoCopy", canvas);
		Size (photo, 1200, 1600);
		Size (copy, 1200, 1600);
		photo.GetComponent<Image> ().sprite = Art ("photo");
		var crop = photo.GetComponent<CropDrag> ();
		crop.canvas = canvas.GetComponent<RectTransform> ();
		crop.imageCopy = copy;
		crop.cropRect = cropRect;
		crop.maskSize = mask;

		var label = Add ("Label", canvas, typeof (Text), typeof (Lang)).GetComponent<Lang> ();
		label.englishText = "Add text";
		label.chineseText = "添加文字";
		label.koreanText = "텍스트 추가";
		label.japaneseText = "テキストを追加";

		var menu = Add ("Menu", canvas);
		// Each object is named after a public field of Purchase. Set fills that field with the
		// object itself or with its component of the field's type.
		foreach (var name in new[] { "mainMenu", "mainMenu1", "fontMenu", "faceMenu", "outlineMenu", "underlayMenu", "glowMenu", "bevelMenu", "addTextBtn" })
			Set (purchase, Add (name, menu, typeof (Button)));
		// For "font" this makes fontScroll, which holds fontContent and fontContentUnlock. Both
		// sit under the scroll, so hiding the scroll also hides them in Show.
		foreach (var list in new[] { "font", "fontChinese", "faceTexture", "outlineTexture" }) {
			var scroll = Set (purchase, Add (list + "Scroll", menu, typeof (ScrollRect)));
			Set (purchase, Add (list + "Content", scroll));
			Set (purchase, Add (list + "ContentUnlock", scroll));
		}
		// The buy layers start inactive. IAPButton's purchase always fails here, so
		// onPurchaseFailed is the route by which Purchase.OnPurchaseFailed gets called.
		foreach (var product in new[] { "font", "texture", "bevel" }) {
			var button = Set (purchase, Add (product + "BuyLayer", canvas, typeof (IAPButton))).GetComponent<IAPButton> ();
			button.gameObject.SetActive (false);
			button.productId = product;
			button.onPurchaseFailed.AddListener (purchase.OnPurchaseFailed);
		}
		var download = script.GetComponent<DownloadFont> ();
		download.fontProgressLayer = Add ("fontProgressLayer", canvas);
		// This layer stays hidden until MenuFont.DownloadFont activates it.
		download.fontProgressLayer.SetActive (false);
		download.progressTxt = Add ("progressTxt", download.fontProgressLayer, typeof (Text)).GetComponent<Text> ();

		var filter = script.GetComponent<MenuFilter> ();
		filter.profile = new PostProcessingProfile ();
		foreach (var tab in new[] { "filter", "custom" }) {
			var g = Set (filter, Add (tab, canvas, typeof (Image)));
			Add ("Text", g, typeof (Text)).GetComponent<Text> ().text = tab;
			Add ("Image", g, typeof (Image));
			Set (filter, Add (tab + "Menu", canvas));
			// filterSprite, filterSelectSprite, customSprite and customSelectSprite are set by
			// name, so MenuFilter needs public fields with exactly those names.
			filter.GetType ().GetField (tab + "Sprite").SetValue (filter, Art (tab));
			filter.GetType ().GetField (tab + "SelectSprite").SetValue (filter, Art (tab + "Select"));
		}
		filter.onSprite = Art ("on");
		filter.offSprite = Art ("off");
		// customMenu, and customHsvSetting below it, start inactive. Awake and Start skip them,
		// and Show leaves them out until they are activated.
		filter.customMenu.SetActive (false);
		Size (filter.customMenu, 1080, 600);
		Add ("FilterToggle", filter.filterMenu, typeof (Image));
		Add ("CustomToggle", filter.customMenu, typeof (Image));
		foreach (var tab in new[] { "customBase", "customHsv" }) {
			Add ("Text", Set (filter, Add (tab, filter.customMenu)), typeof (Text)).GetComponent<Text> ().text = tab;
			Set (filter, Add (tab + "Setting", filter.customMenu));
		}
		filter.customHsvSetting.SetActive (false);
		// Each entry gives the slider's field, MenuFilter's parameterless setter, the parent group
		// and the starting value.
		foreach (var (name, setter, parent, value) in new[] {
			("postSlider", "SetPost", filter.customBaseSetting, 0f), ("tmpSlider", "SetTmp", filter.customBaseSetting, 0f),
			("tintSlider", "SetTint", filter.customBaseSetting, 0f), ("contrastSlider", "SetContrast", filter.customBaseSetting, 1f),
			("hsvSlider", "SetHsv", filter.customHsvSetting, 0f), ("satSlider", "SetSat", filter.customHsvSetting, 1f),
			("filterPowerSlider", "SetFilterPower", filter.filterMenu, 1f) }) {
			var slider = Set (filter, Add (name, parent, typeof (Slider))).GetComponent<Slider> ();
			Size (slider.gameObject, 900, 40);
			// The value is set before the listener is added, so contrastSlider's starting 1 does
			// not call SetContrast during the build.
			slider.value = value;
			// CreateDelegate throws ArgumentException unless the method takes no parameters and
			// returns void.
			var call = (Action) Delegate.CreateDelegate (typeof (Action), filter, setter);
			// The new value is dropped; the setter is called with no argument.
			slider.onValueChanged.AddListener (_ => call ());
		}
		filter.previewImg = photo.GetComponent<Image> ();
		var prefabs = Add ("Prefabs", null);
		// Prefabs is an inactive root, so the FilterPreview template gets no Awake or Start.
		// GameObject.Find, FindObjectsOfType and Show all pass it by.
		prefabs.SetActive (false);
		filter.filterPreviewPrefab = Add ("FilterPreview", prefabs, typeof (Image), typeof (ButtonScroll));
		filter.filterScrollContent = Add ("filterScrollContent", filter.filterMenu);
		Size (filter.filterScrollContent, 0, 300);
		filter.lutList = new List<Texture2D> { Blank ("Warm"), Blank ("Cool"), Blank ("Mono"), Blank ("Vivid") };

		// Awake runs on every active object before any Start, and objects inactive at this point
		// get neither. RunFrames then finishes the coroutines they started before any input is
		// read.
		foreach (var phase in new[] { "Awake", "Start" })
			foreach (GameObject g in Object.FindObjectsOfType (typeof (GameObject)))
				g.SendMessage (phase);
		MonoBehaviour.RunFrames ();
	}

	public static void Act (string line)
	{
		// The commands are show; slide <field> <value>; click <name>; drag <name> x0 y0 x1 y1; or
		// Type.Method <argument>. An empty line leaves words empty, so words[0] throws and Main
		// reports it.
		var words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		var filter = (MenuFilter) Object.FindObjectsOfType (typeof (MenuFilter)) [0];
		switch (words [0]) {
		case "show":
			Show (filter.profile);
			break;
		case "slide":
			((Slider) typeof (MenuFilter).GetField (words [1]).GetValue (filter)).value = float.Parse (words [2], CultureInfo.InvariantCulture);
			break;
		case "click":
			// The first active object of that name, in creation order, gets the click. "click
			// Text" reaches the canvas's Text, which is made before the tabs' Text children.
			GameObject.Find (words [1]).SendMessage ("OnPointerClick", new PointerEventData ());
			break;
		case "drag":
			var g = GameObject.Find (words [1]);
			var p = words.Skip (2).Select (w => float.Parse (w, CultureInfo.InvariantCulture)).ToArray ();
			// The start point gets OnPointerDown; the end point gets OnDrag, OnPointerUp and
			// OnEndDrag, in that order. Input.mousePosition is set to each point first. Fewer than
			// four numbers throws.
			foreach (var (point, handlers) in new[] { (new Vector2 (p [0], p [1]), new[] { "OnPointerDown" }), (new Vector2 (p [2], p [3]), new[] { "OnDrag", "OnPointerUp", "OnEndDrag" }) }) {
				Input.mousePosition = point;
				foreach (var handler in handlers)
					g.SendMessage (handler, new PointerEventData { position = point });
			}
			break;
		default:
			var call = words [0].Split ('.');
			// The type is found by simple name among all types of the assemblies holding Purchase
			// and IAPButton; First throws when there is none.
			var type = new[] { typeof (Purchase), typeof (IAPButton) }.SelectMany (t => t.Assembly.GetTypes ()).First (t => t.Name == call [0]);
			var method = type.GetMethod (call [1]);
			// Only objects in active hierarchies are searched, so IAPButton.PurchaseProduct works
			// only once a buy layer is active. Every parameter is built from the same second word,
			// which is read only when the method has parameters.
			method.Invoke (Object.FindObjectsOfType (type) [0], method.GetParameters ().Select (a => Argument (a.ParameterType, words [1])).ToArray ());
			break;
		}
	}

	/// <summary>
	/// A font asset or texture is made fresh with the word as its name, so "MenuFont.SetFont Serif"
	/// sets a font named Serif. Other types are converted from the text, for example "2" to an int.
	/// </summary>
	static object Argument (Type type, string value) =>
		type == typeof (TMP_FontAsset) ? new TMP_FontAsset { name = value }
		: type == typeof (Texture2D) ? Blank (value)
		: Convert.ChangeType (value, type, CultureInfo.InvariantCulture);

	// The screen as plain text, in place of what a renderer would show.
	static void Show (PostProcessingProfile profile)
	{
		// Each active root is printed with its active subtree, depth first, and the two profile
		// lines follow.
		foreach (GameObject g in Object.FindObjectsOfType (typeof (GameObject)))
			if (g.transform.parent == null)
				Show (g, "");
		var lut = profile.userLut.settings;
		var b = profile.colorGrading.settings.basic;
		// lut= stays blank when no LUT texture is set.
		Console.WriteLine ($"filter {(profile.userLut.enabled ? "on" : "off")} lut={lut.lut?.name} strength={lut.contribution}");
		Console.WriteLine ($"custom {(profile.colorGrading.enabled ? "on" : "off")} exposure={b.postExposure} temperature={b.temperature} tint={b.tint} contrast={b.contrast} hue={b.hueShift} saturation={b.saturation}");
	}

	static void Show (GameObject g, string path)
	{
		path += "/" + g.name;
		var r = g.GetComponent<RectTransform> ();
		// For example: "/Canvas/Menu/fontScroll (0.00, 0.00) size (0.00, 0.00)".
		var line = path + " " + r.anchoredPosition + " size " + r.sizeDelta;
		// Anchors are printed only when they differ, which Build itself never causes.
		if (r.anchorMin != r.anchorMax)
			line += " anchors " + r.anchorMin + " " + r.anchorMax;
		if (g.GetComponent<Text> () is Text t)
			line += " text=\"" + t.text + "\"";
		if (g.GetComponent<Image> ()?.sprite is Sprite s)
			line += " sprite=" + s.name;
		if (g.GetComponent<TextMeshProUGUI> () is TextMeshProUGUI m)
			line += " font=" + m.font?.name + " face=" + m.fontMaterial.GetTexture ("_FaceTex")?.name + " outline=" + m.fontMaterial.GetTexture ("_OutlineTex")?.name;
		if (g.GetComponent<ScrollRect> () is ScrollRect scroll)
			line += " content=" + scroll.content.name;
		if (g.GetComponent<Button> () is Button button && !button.enabled)
			line += " disabled";
		Console.WriteLine (line);
		// An inactive child is skipped together with its whole subtree.
		for (int i = 0; i < g.transform.childCount; i++)
			if (g.transform.GetChild (i).gameObject.activeSelf)
				Show (g.transform.GetChild (i).gameObject, path);
	}
}
