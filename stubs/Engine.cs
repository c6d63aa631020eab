// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.Analytics): only the
// members the game's scripts call, plus the host's calls (Time.Advance, tk2dUIItem.SimulateClick).
// Coroutines run through at once, Invoke runs on a virtual clock, prefabs are blank placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		private static List<Object> live = new List<Object>();
		private bool destroyed;

		public string name { get; set; }

		protected Object() {
			live.Add(this);
		}

		/// <summary>
		/// This makes a blank placeholder named with "(Clone)" and copies no components or field
		/// values, whereas Unity's Instantiate clones the whole object.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object {
			GameObject lOriginal = (GameObject)(Object)original;
			return (T)(Object)new GameObject(lOriginal.name + "(Clone)", lOriginal.placeholder);
		}

		/// <summary>
		/// Destruction happens at once here; Unity delays it until after the current frame's
		/// update.
		/// </summary>
		public static void Destroy(Object obj) {
			obj.destroyed = true;
			live.Remove(obj);
			if (obj is GameObject) {
				foreach (Component lComponent in ((GameObject)obj).components) {
					Destroy(lComponent);
				}
			}
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			return live.OfType<T>().ToArray();
		}

		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public override bool Equals(object obj) {
			return base.Equals(obj);
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool placeholder;

		public GameObject(string iName) : this(iName, false) {
		}

		/// <summary>
		/// Every object gets a RectTransform as its first component here, whereas Unity gives a new
		/// GameObject a plain Transform.
		/// </summary>
		internal GameObject(string iName, bool iPlaceholder) {
			name = iName;
			placeholder = iPlaceholder;
			activeSelf = true;
			AddComponent<RectTransform>();
		}

		public bool activeSelf { get; private set; }
		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return (Transform)components[0]; } }

		public void SetActive(bool value) {
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		// Public fields that the prefab would fill get blank placeholders, then Awake and Start run.
		internal Component AddComponent(Type iType) {
			Component lComponent = (Component)Activator.CreateInstance(iType);
			lComponent.gameObject = this;
			components.Add(lComponent);
			foreach (FieldInfo lField in iType.GetFields(BindingFlags.Public | BindingFlags.Instance)) {
				if (lField.GetValue(lComponent) != null) {
					continue;
				}
				if (lField.FieldType == typeof(GameObject)) {
					lField.SetValue(lComponent, new GameObject(lField.Name, true));
				} else if (typeof(Component).IsAssignableFrom(lField.FieldType)) {
					lField.SetValue(lComponent, new GameObject(lField.Name, true).GetComponent(lField.FieldType));
				}
			}
			MonoBehaviour.Call(lComponent, "Awake", null);
			// Start runs at once here; Unity waits to call it until just before the object's first
			// frame update.
			MonoBehaviour.Call(lComponent, "Start", null);
			return lComponent;
		}

		public T GetComponent<T>() where T : Component {
			return (T)GetComponent(typeof(T));
		}

		internal Component GetComponent(Type iType) {
			Component lFound = components.FirstOrDefault(c => iType.IsInstanceOfType(c));
			// A placeholder adds any missing component on request, where Unity's GetComponent
			// returns null.
			return lFound == null && placeholder ? AddComponent(iType) : lFound;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}
	}

	public class Transform : Component {
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
	}

	public class RectTransform : Transform {
		public Vector2 sizeDelta;
	}

	public class Behaviour : Component {
	}

	public class MonoBehaviour : Behaviour {
		internal static object Call(object iTarget, string iMethod, object iArg) {
			MethodInfo lMethod = iTarget.GetType().GetMethod(iMethod, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (lMethod == null) {
				return null;
			}
			return lMethod.Invoke(iTarget, lMethod.GetParameters().Length == 0 ? null : new object[] { iArg });
		}

		// The whole coroutine runs now: a WWW is complete when made and a WaitForSeconds is passed over.
		public void StartCoroutine(string methodName, object value) {
			try {
				IEnumerator lRoutine = (IEnumerator)Call(this, methodName, value);
				while (lRoutine.MoveNext()) {
				}
			} catch (Exception e) {
				Debug.LogError(e.InnerException ?? e, this);
			}
		}

		public void Invoke(string methodName, float time) {
			Time.pending.Add(new Time.Pending { target = this, method = methodName, due = Time.realtimeSinceStartupAsDouble + time });
		}

		public void CancelInvoke(string methodName) {
			Time.pending.RemoveAll(p => p.target == this && p.method == methodName);
		}
	}

	public static class Time {
		internal class Pending {
			public MonoBehaviour target;
			public string method;
			public double due;
		}

		internal static List<Pending> pending = new List<Pending>();

		public static double realtimeSinceStartupAsDouble { get; private set; }

		// The host's frame loop: moves the clock on, running each Invoke as it falls due.
		public static void Advance(double iSeconds) {
			double lEnd = realtimeSinceStartupAsDouble + iSeconds;
			Pending lNext;
			while ((lNext = pending.Where(p => p.due <= lEnd).OrderBy(p => p.due).FirstOrDefault()) != null) {
				pending.Remove(lNext);
				realtimeSinceStartupAsDouble = Math.Max(realtimeSinceStartupAsDouble, lNext.due);
				if (lNext.target != null) {
					MonoBehaviour.Call(lNext.target, lNext.method, null);
				}
			}
			realtimeSinceStartupAsDouble = lEnd;
		}
	}

	public struct Vector2 {
		public float x;
		public float y;
	}

	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public Vector3(float iX, float iY, float iZ) {
			x = iX;
			y = iY;
			z = iZ;
		}
	}

	public class HeaderAttribute : Attribute {
		public HeaderAttribute(string header) {
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}

		/// <summary>
		/// The context is ignored here; Unity uses it to link the message to that object in the
		/// Editor.
		/// </summary>
		public static void LogError(object message, Object context) {
			Console.WriteLine("ERROR: " + message);
		}
	}

	public static class Application {
		public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "game-data");
		public static string version = "1.0.0";
	}

	public static class Resources {
		// A file under Resources/ beside the program loads as a TextAsset; any other path is a prefab.
		public static Object Load(string path) {
			// A path with no file gives a placeholder object here, where Unity's Resources.Load
			// returns null.
			string lPath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string lFolder = Path.GetDirectoryName(lPath);
			string[] lFiles = Directory.Exists(lFolder) ? Directory.GetFiles(lFolder, Path.GetFileName(lPath) + ".*") : new string[0];
			if (lFiles.Length > 0) {
				return new TextAsset { text = File.ReadAllText(lFiles[0]) };
			}
			return new GameObject(Path.GetFileName(path), true);
		}
	}

	public class TextAsset : Object {
		public string text { get; internal set; }
	}

	public class WWW {
		private static HttpClient http = new HttpClient();

		/// <summary>
		/// The download blocks inside the constructor here; Unity's WWW loads in the background.
		/// </summary>
		public WWW(string url) {
			try {
				bytes = url.StartsWith("file://") ? File.ReadAllBytes(url.Substring("file://".Length)) : http.GetByteArrayAsync(url).Result;
			} catch (Exception e) {
				error = (e.InnerException ?? e).Message;
			}
		}

		public string error { get; private set; }
		public byte[] bytes { get; private set; }

		// A PNG's size is read from its header; other bytes give no texture.
		public Texture2D texture {
			get {
				if (bytes == null || bytes.Length < 24 || bytes[1] != 'P' || bytes[2] != 'N' || bytes[3] != 'G') {
					return null;
				}
				return new Texture2D { width = BigEndian(16), height = BigEndian(20) };
			}
		}

		private int BigEndian(int iAt) {
			return bytes[iAt] << 24 | bytes[iAt + 1] << 16 | bytes[iAt + 2] << 8 | bytes[iAt + 3];
		}
	}

	public class Texture : Object {
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public class Texture2D : Texture {
	}

	public class Material {
		public Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public void SetTexture(string name, Texture value) {
			textures[name] = value;
		}
	}

	public class MeshRenderer : Component {
		public Material material { get; } = new Material();
	}

	public class WaitForSeconds {
		public WaitForSeconds(float seconds) {
		}
	}
}

namespace UnityEngine.UI {
	public class Graphic : MonoBehaviour {
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	public class Image : Graphic {
	}

	public class Text : Graphic {
		public string text = string.Empty;
	}

	public class LayoutElement : MonoBehaviour {
		public float minHeight;
	}

	public static class LayoutUtility {
		// 20 units a line, a line wrapping every 40 characters.
		public static float GetPreferredHeight(RectTransform rect) {
			return 20 * rect.GetComponent<Text>().text.Split('\n').Sum(l => Math.Max(1, (l.Length + 39) / 40));
		}
	}
}

namespace UnityEngine.Analytics {
	public static class Analytics {
		public static List<string> sent = new List<string>();

		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) {
			Send("CustomEvent " + customEventName + string.Concat(eventData.Select(e => " " + e.Key + "=" + e.Value)));
		}

		public static void Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature) {
			Send("Transaction " + productId + " " + amount + " " + currency);
		}

		private static void Send(string iEvent) {
			sent.Add(iEvent);
			Console.WriteLine("[Unity Analytics] " + iEvent);
		}
	}
}
