// Stand-in for the Unity engine (UnityEngine and its SceneManagement, Events, EventSystems and
// Networking namespaces): scene objects, components, coroutines and web requests, without rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class Object
	{
		internal static List<GameObject> scene = new List<GameObject> ();
		bool destroyed;

		public virtual string name { get; set; }

		public static implicit operator bool (Object o) => (object) o != null && !o.destroyed;

		/// <summary>
		/// This only marks the object, which stays in the scene list, so Find and FindObjectsOfType
		/// still return it. Unity removes a destroyed object from the scene at the end of the
		/// frame.
		/// </summary>
		public static void Destroy (Object obj) => obj.destroyed = true;

		public override string ToString () => name + " (" + GetType ().FullName + ")";

		public static Object[] FindObjectsOfType (Type type) =>
			scene.Where (g => g.activeInHierarchy).SelectMany (g => g.components.Prepend<Object> (g)).Where (type.IsInstanceOfType).ToArray ();

		/// <summary>
		/// Only component types and child objects are copied, with fresh field values, zero size
		/// and position, and no Awake call. Unity clones every serialized value and wakes an active
		/// clone.
		/// </summary>
		public static GameObject Instantiate (GameObject original)
		{
			var copy = new GameObject (original.name + "(Clone)");
			copy.SetActive (original.activeSelf);
			foreach (var c in original.components.Skip (1))
				copy.AddComponent (c.GetType ());
			foreach (var child in original.transform.children)
				Instantiate (child.gameObject).transform.SetParent (copy.transform);
			return copy;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component> ();
		bool active = true;

		public GameObject (string name)
		{
			this.name = name;
			AddComponent (typeof (RectTransform));
			scene.Add (this);
		}

		public Transform transform => (Transform) components [0];
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive (bool value) => active = value;

		public T GetComponent<T> () => components.OfType<T> ().FirstOrDefault ();

		public Component GetComponent (Type type) => components.Find (type.IsInstanceOfType);

		public T AddComponent<T> () where T : Component => (T) AddComponent (typeof (T));

		/// <summary>
		/// No Awake is called and RequireComponent is not applied. Unity wakes a component added to
		/// an active object and adds the components it requires.
		/// </summary>
		public Component AddComponent (Type type)
		{
			var component = (Component) Activator.CreateInstance (type);
			component.gameObject = this;
			components.Add (component);
			return component;
		}

		/// <summary>
		/// This matches the whole name only; Unity's Find also takes a path with slashes.
		/// </summary>
		public static GameObject Find (string name) => scene.Find (g => g.name == name && g.activeInHierarchy);

		// Calls the method of that name, public or not, on each component, as Unity calls Awake and Start.
		public void SendMessage (string methodName, object value = null)
		{
			foreach (var c in components.ToArray ()) {
				var m = c.GetType ().GetMethod (methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
				m?.Invoke (c, m.GetParameters ().Length == 0 ? null : new[] { value });
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public T GetComponent<T> () => gameObject.GetComponent<T> ();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal static List<IEnumerator> routines = new List<IEnumerator> ();

		// Runs the routine up to its first yield at once, as Unity does.
		public Coroutine StartCoroutine (IEnumerator routine)
		{
			if (routine.MoveNext ())
				routines.Add (routine);
			return new Coroutine { routine = routine };
		}

		public void StopCoroutine (Coroutine routine) => routines.Remove (routine.routine);

		// Stand-in only: the host runs frames until no routine is left.
		public static void RunFrames ()
		{
			while (routines.Count > 0) {
				Thread.Sleep (10);
				foreach (var r in routines.ToArray ())
					if (!(r.Current is YieldInstruction y && y.keepWaiting) && !r.MoveNext ())
						routines.Remove (r);
			}
		}
	}

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform> ();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3 (1, 1, 1);
		public Transform parent { get; private set; }
		public int childCount => children.Count;

		public Vector3 position {
			// localScale and rotation play no part here; in Unity, a scaled parent scales the
			// child's offset.
			get => parent == null ? localPosition : parent.position + localPosition;
			set => localPosition = parent == null ? value : value - parent.position;
		}

		public void SetParent (Transform p)
		{
			parent?.children.Remove (this);
			parent = p;
			p?.children.Add (this);
		}

		public Transform Find (string n) => children.Find (c => c.name == n);

		public Transform GetChild (int index) => children [index];
	}

	// Every GameObject's transform; anchors sit on the pivot at the centre, so anchoredPosition is localPosition.
	public class RectTransform : Transform
	{
		/// <summary>
		/// These start at zero. In Unity, a new RectTransform is 100 by 100, with both anchors at
		/// (0.5, 0.5).
		/// </summary>
		public Vector2 sizeDelta, anchorMin, anchorMax;

		public Vector2 anchoredPosition {
			get => localPosition;
			set => localPosition = new Vector3 (value.x, value.y, localPosition.z);
		}

		public Rect rect => new Rect (-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);

		public Vector2 offsetMin {
			get => anchoredPosition - sizeDelta * 0.5f;
			set { var d = value - offsetMin; sizeDelta = sizeDelta - d; anchoredPosition = anchoredPosition + d * 0.5f; }
		}

		public Vector2 offsetMax {
			get => anchoredPosition + sizeDelta * 0.5f;
			set { var d = value - offsetMax; sizeDelta = sizeDelta + d; anchoredPosition = anchoredPosition + d * 0.5f; }
		}
	}

	public record struct Vector2 (float x, float y)
	{
		public static Vector2 zero => new Vector2 ();
		public static Vector2 operator + (Vector2 a, Vector2 b) => new Vector2 (a.x + b.x, a.y + b.y);
		public static Vector2 operator - (Vector2 a, Vector2 b) => new Vector2 (a.x - b.x, a.y - b.y);
		public static Vector2 operator * (Vector2 a, float f) => new Vector2 (a.x * f, a.y * f);
		public static implicit operator Vector3 (Vector2 v) => new Vector3 (v.x, v.y, 0);
		public static implicit operator Vector2 (Vector3 v) => new Vector2 (v.x, v.y);
		public override string ToString () => string.Format (CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
	}

	public record struct Vector3 (float x, float y, float z)
	{
		public static Vector3 zero => new Vector3 ();
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		public override string ToString () => string.Format (CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
	}

	public record struct Rect (float x, float y, float width, float height)
	{
		public Vector2 size => new Vector2 (width, height);
	}

	public record struct Color (float r, float g, float b, float a)
	{
		public static Color white => new Color (1, 1, 1, 1);
		public static Color black => new Color (0, 0, 0, 1);
	}

	public record struct Color32 (byte r, byte g, byte b, byte a)
	{
		public static implicit operator Color (Color32 c) => new Color (c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
	}

	public static class Debug
	{
		public static void Log (object message) => Console.WriteLine (message);
	}

	public static class Mathf
	{
		public static float Abs (float f) => Math.Abs (f);
	}

	public static class Application
	{
		public static int targetFrameRate;
		public static string persistentDataPath = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData), "unity-app");
	}

	public static class Screen
	{
		public static int width = 1080, height = 1920;

		public static void SetResolution (int w, int h, bool fullscreen)
		{
			width = w;
			height = h;
		}
	}

	public static class Input
	{
		public static Vector3 mousePosition;
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier => Convert.ToHexString (SHA1.HashData (Encoding.UTF8.GetBytes (Environment.MachineName)));
	}

	public enum SystemLanguage { Chinese, English, Japanese, Korean }

	// The device's Java classes: only java.util.Locale's default language, which is this machine's UI language.
	public class AndroidJavaObject
	{
		protected string className;

		public T Call<T> (string methodName) => className == "java.util.Locale" && methodName == "getLanguage"
			? (T) (object) CultureInfo.CurrentUICulture.TwoLetterISOLanguageName
			: throw new Exception ("Not on an Android device: " + className + "." + methodName);
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass (string className) => this.className = className;

		public T CallStatic<T> (string methodName) => className == "java.util.Locale" && methodName == "getDefault"
			? (T) (object) new AndroidJavaClass (className)
			: throw new Exception ("Not on an Android device: " + className + "." + methodName);
	}

	public enum HideFlags { HideAndDontSave }
	public enum FontStyle { Normal }
	public enum TextureFormat { ARGB32 }
	public enum RenderTextureFormat { ARGB32 }
	public enum RenderTextureReadWrite { sRGB }

	public class RequireComponent : Attribute
	{
		public RequireComponent (Type type) { }
	}

	public class Camera : Behaviour { }

	public class Shader : Object
	{
		/// <summary>
		/// This always gives a new shader, whereas Unity gives null for a name it does not know.
		/// </summary>
		public static Shader Find (string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		Dictionary<string, Texture> textures = new Dictionary<string, Texture> ();
		public HideFlags hideFlags;

		public Material (Shader shader) { }

		public void SetTexture (string property, Texture texture) => textures [property] = texture;

		public Texture GetTexture (string property) => textures.GetValueOrDefault (property);
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D (int width, int height, TextureFormat format, bool mipChain)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// The body is empty, so the texture's pixels never change; Unity copies them from the
		/// active render target.
		/// </summary>
		public void ReadPixels (Rect source, int destX, int destY) { }

		public void Apply () { }
	}

	// The renderer is not rebuilt: render targets only have a size, and nothing is drawn.
	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		// Stand-in only: the temporaries not released yet.
		public static readonly List<RenderTexture> temporaries = new List<RenderTexture> ();

		public static RenderTexture GetTemporary (int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
		{
			var texture = new RenderTexture { width = width, height = height };
			temporaries.Add (texture);
			return texture;
		}

		public static void ReleaseTemporary (RenderTexture temp) => temporaries.Remove (temp);

		public bool Create () => true;
	}

	public static class Graphics
	{
		public static void Blit (Texture source, RenderTexture dest, Material mat, int pass) { }
	}

	public static class GL
	{
		public static bool sRGBWrite;
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;

		public static Sprite Create (Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
	}

	public static class RectTransformUtility
	{
		public static bool ScreenPointToLocalPointInRectangle (RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = screenPoint - (Vector2) rect.position;
			return true;
		}
	}

	public class YieldInstruction
	{
		internal virtual bool keepWaiting => false;
	}

	/// <summary>
	/// Yielding a Coroutine does not wait here, because keepWaiting stays false. In Unity, yield
	/// return StartCoroutine(...) resumes only after the inner routine ends.
	/// </summary>
	public class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
	}

	public class WaitForSeconds : YieldInstruction
	{
		readonly DateTime end;

		public WaitForSeconds (float seconds) => end = DateTime.Now.AddSeconds (seconds);

		internal override bool keepWaiting => DateTime.Now < end;
	}

	public class AsyncOperation : YieldInstruction
	{
		internal volatile bool isDone;

		internal override bool keepWaiting => !isDone;
	}

	// Not decoded: an asset loaded from a bundle is an empty one of the asked type and name.
	public class AssetBundle : Object
	{
		public T LoadAsset<T> (string name) where T : Object, new() => new T { name = name };
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// The objects of the scene before are dropped, and their coroutines stop.
		public static void LoadScene (string sceneName)
		{
			Object.scene.Clear ();
			MonoBehaviour.routines.Clear ();
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction ();
	public delegate void UnityAction<T0> (T0 arg0);
	public delegate void UnityAction<T0, T1> (T0 arg0, T1 arg1);

	public class UnityEvent
	{
		UnityAction calls;
		public void AddListener (UnityAction call) => calls += call;
		public void Invoke () => calls?.Invoke ();
	}

	public class UnityEvent<T0>
	{
		UnityAction<T0> calls;
		public void AddListener (UnityAction<T0> call) => calls += call;
		public void Invoke (T0 arg0) => calls?.Invoke (arg0);
	}

	public class UnityEvent<T0, T1>
	{
		UnityAction<T0, T1> calls;
		public void AddListener (UnityAction<T0, T1> call) => calls += call;
		public void Invoke (T0 arg0, T1 arg1) => calls?.Invoke (arg0, arg1);
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public Vector2 position;
		public Camera enterEventCamera;
	}

	public interface IPointerDownHandler { void OnPointerDown (PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp (PointerEventData eventData); }
	public interface IPointerEnterHandler { void OnPointerEnter (PointerEventData eventData); }
	public interface IPointerExitHandler { void OnPointerExit (PointerEventData eventData); }
	public interface IPointerClickHandler { void OnPointerClick (PointerEventData eventData); }
	public interface IDragHandler { void OnDrag (PointerEventData eventData); }
	public interface IEndDragHandler { void OnEndDrag (PointerEventData eventData); }
}

namespace UnityEngine.Networking
{
	// Fetches file:// and http:// URLs with .NET's own classes, without a cache.
	public class UnityWebRequest : IDisposable
	{
		static readonly HttpClient client = new HttpClient ();
		readonly string url;
		long total, received;
		public bool isNetworkError, isHttpError;

		internal UnityWebRequest (string url) => this.url = url;

		public float downloadProgress => total > 0 ? (float) received / total : 0;

		public AsyncOperation SendWebRequest ()
		{
			var operation = new AsyncOperation ();
			Task.Run (Fetch).ContinueWith (_ => operation.isDone = true);
			return operation;
		}

		async Task Fetch ()
		{
			try {
				Stream stream;
				var uri = new Uri (url);
				if (uri.IsFile) {
					stream = File.OpenRead (uri.LocalPath);
					total = stream.Length;
				} else {
					var response = await client.GetAsync (uri, HttpCompletionOption.ResponseHeadersRead);
					if (!response.IsSuccessStatusCode) {
						isHttpError = true;
						return;
					}
					total = response.Content.Headers.ContentLength ?? 0;
					stream = await response.Content.ReadAsStreamAsync ();
				}
				using (stream) {
					var chunk = new byte [8192];
					int n;
					while ((n = await stream.ReadAsync (chunk)) > 0)
						received += n;
				}
			} catch (Exception) {
				isNetworkError = true;
			}
		}

		public void Dispose () { }
	}

	public static class UnityWebRequestAssetBundle
	{
		/// <summary>
		/// version and crc are ignored, so nothing is cached or checked. Unity caches by a nonzero
		/// version and rejects a bundle whose CRC differs from a nonzero crc.
		/// </summary>
		public static UnityWebRequest GetAssetBundle (string uri, uint version, uint crc) => new UnityWebRequest (uri);
	}

	public static class DownloadHandlerAssetBundle
	{
		public static AssetBundle GetContent (UnityWebRequest www) => new AssetBundle ();
	}
}
