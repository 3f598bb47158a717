// Stand-in for the Unity 4 engine (UnityEngine), which is not here: input, screen, application,
// saved preferences, resources and the web request, as the game's scripts call them. The host
// sets keys and axes (Input.SetKey, Input.SetAxis); prefabs come from placeholder files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text.Json;

namespace UnityEngine
{
	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space, Comma, Minus, Period, Slash,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Keypad0, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		UpArrow, DownArrow, RightArrow, LeftArrow, LeftShift, RightShift, LeftControl, RightControl
	}

	public static class Input
	{
		static HashSet<KeyCode> pHeld = new HashSet<KeyCode>();
		static HashSet<KeyCode> pDown = new HashSet<KeyCode>();
		static HashSet<KeyCode> pUp = new HashSet<KeyCode>();
		static List<KeyValuePair<KeyCode, bool>> pPending = new List<KeyValuePair<KeyCode, bool>>();
		static Dictionary<string, float> pAxes = new Dictionary<string, float>();

		/// <summary>
		/// For the host: the key goes down or up at the start of the next frame.
		/// </summary>
		public static void SetKey(KeyCode aKey, bool aDown) { pPending.Add(new KeyValuePair<KeyCode, bool>(aKey, aDown)); }

		/// <summary>
		/// For the host: the value GetAxis gives for that axis from now on.
		/// </summary>
		public static void SetAxis(string anAxis, float aValue) { pAxes[anAxis] = aValue; }

		public static bool GetKey(KeyCode key) { return pHeld.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return pDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return pUp.Contains(key); }
		/// <summary>
		/// A name that KeyFromName does not know becomes KeyCode.None, so the call returns false.
		/// Unity throws an ArgumentException for an unknown key name.
		/// </summary>
		public static bool GetKeyUp(string name) { return pUp.Contains(KeyFromName(name)); }

		/// <summary>
		/// This stub returns only what the host last gave through SetAxis, with no smoothing, and 0
		/// for any axis never set. Unity throws an ArgumentException for an axis that is not set up
		/// in the input manager.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			float tValue;
			pAxes.TryGetValue(axisName, out tValue);
			return tValue;
		}

		/// <summary>
		/// This stub treats a button as held whenever the axis of the same name is not zero. Unity
		/// reads buttons from its input manager, independently of SetAxis.
		/// </summary>
		public static bool GetButton(string buttonName) { return GetAxis(buttonName) != 0f; }

		/// <summary>
		/// A key by Unity's name ("f", "space", "up") or by its KeyCode name.
		/// </summary>
		public static KeyCode KeyFromName(string aName)
		{
			switch (aName.ToLowerInvariant())
			{
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
				case ",": return KeyCode.Comma;
				case ".": return KeyCode.Period;
			}
			if (aName.Length == 1 && char.IsDigit(aName[0])) { return (KeyCode)Enum.Parse(typeof(KeyCode), "Alpha" + aName); }
			KeyCode tKey;
			return Enum.TryParse(aName, true, out tKey) ? tKey : KeyCode.None;
		}

		internal static void BeginFrame()
		{
			pDown.Clear();
			pUp.Clear();
			foreach (KeyValuePair<KeyCode, bool> tChange in pPending)
			{
				if (tChange.Value && pHeld.Add(tChange.Key)) { pDown.Add(tChange.Key); }
				if (!tChange.Value && pHeld.Remove(tChange.Key)) { pUp.Add(tChange.Key); }
			}
			pPending.Clear();
		}

		internal static void Reset()
		{
			pHeld.Clear();
			pDown.Clear();
			pUp.Clear();
			pPending.Clear();
			pAxes.Clear();
		}
	}

	public struct LayerMask
	{
		static readonly string[] pNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "", "", "", "Interface", "Skybox", "Player", "Destructibles" };

		public static int NameToLayer(string layerName) { return Array.IndexOf(pNames, layerName); }
	}

	public enum RuntimePlatform
	{
		OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, OSXDashboardPlayer, WindowsWebPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew,
		Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
		Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Hungarian, Unknown
	}

	public sealed class Application
	{
		public static RuntimePlatform platform { get { return Engine.platform; } }

		/// <summary>
		/// The language of the machine's culture.
		/// </summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				SystemLanguage tLanguage;
				string tName = CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0];
				return Enum.TryParse(tName, out tLanguage) ? tLanguage : SystemLanguage.Unknown;
			}
		}
		public static string loadedLevelName { get; internal set; }

		/// <summary>
		/// Where PlayerPrefs are kept; the setting UNITY_PERSISTENT_DATA_PATH moves it.
		/// </summary>
		public static string persistentDataPath
		{
			get
			{
				string tPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(tPath)) { tPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "KartRacing"); }
				return tPath;
			}
		}

		/// <summary>
		/// Loads at the end of the frame: every object not kept by DontDestroyOnLoad ends first.
		/// </summary>
		public static void LoadLevel(string name) { Engine.RequestLevel(name, false); }

		public static void LoadLevelAdditive(string name) { Engine.RequestLevel(name, true); }

		/// <summary>
		/// Every level here is fully streamed.
		/// </summary>
		public static float GetStreamProgressForLevel(string levelName) { return Engine.HasScene(levelName) ? 1f : 0f; }

		public static bool CanStreamedLevelBeLoaded(string levelName) { return Engine.HasScene(levelName); }

		/// <summary>
		/// This stub and the two methods below it only log the call and its arguments. Unity sends
		/// these calls to the hosting web page or opens the URL.
		/// </summary>
		public static void ExternalCall(string functionName, params object[] args)
		{
			Debug.Log("Application.ExternalCall: " + functionName + "(" + string.Join(", ", Array.ConvertAll(args, a => Convert.ToString(a, CultureInfo.InvariantCulture))) + ")");
		}

		public static void ExternalEval(string script) { Debug.Log("Application.ExternalEval: " + script); }
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
	}

	public struct Resolution
	{
		public int width;
		public int height;
	}

	public sealed class Screen
	{
		/// <summary>
		/// The screen here starts at 1280 by 720 whatever the display is, and SetResolution changes
		/// it at once. Unity reports the real window and applies a new resolution only from the
		/// next frame.
		/// </summary>
		static int pWidth = 1280;
		static int pHeight = 720;

		public static int width { get { return pWidth; } }
		public static int height { get { return pHeight; } }
		public static bool fullScreen { get; set; }
		public static bool lockCursor { get; set; }

		/// <summary>
		/// This stub gives the window's own size, unlike Unity, which gives the monitor's
		/// resolution when playing in a window.
		/// </summary>
		public static Resolution currentResolution
		{
			get
			{
				Resolution tResolution = new Resolution();
				tResolution.width = pWidth;
				tResolution.height = pHeight;
				return tResolution;
			}
		}

		public static void SetResolution(int aWidth, int aHeight, bool aFullScreen)
		{
			pWidth = aWidth;
			pHeight = aHeight;
			fullScreen = aFullScreen;
		}
	}

	/// <summary>
	/// Kept in PlayerPrefs.json under Application.persistentDataPath, written on Save.
	/// </summary>
	public sealed class PlayerPrefs
	{
		static Dictionary<string, string> pValues;
		static string pFile;

		static Dictionary<string, string> Values()
		{
			string tFile = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
			if (pValues == null || tFile != pFile)
			{
				pFile = tFile;
				pValues = File.Exists(tFile) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(tFile)) : new Dictionary<string, string>();
			}
			return pValues;
		}

		public static bool HasKey(string key) { return Values().ContainsKey(key); }
		public static void SetString(string key, string value) { Values()[key] = value; }
		public static void SetInt(string key, int value) { Values()[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) { Values()[key] = value.ToString("R", CultureInfo.InvariantCulture); }

		public static string GetString(string key, string defaultValue)
		{
			string tValue;
			return Values().TryGetValue(key, out tValue) ? tValue : defaultValue;
		}

		/// <summary>
		/// This stub keeps every preference as a string, so a SetFloat(2) can be read back by
		/// GetInt as 2, and SetInt by GetString. Unity keeps the type and returns the default when
		/// it does not match.
		/// </summary>
		public static int GetInt(string key, int defaultValue)
		{
			int tValue;
			return int.TryParse(GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out tValue) ? tValue : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			float tValue;
			return float.TryParse(GetString(key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out tValue) ? tValue : defaultValue;
		}

		public static void DeleteAll() { Values().Clear(); }

		public static void Save()
		{
			Dictionary<string, string> tValues = Values();
			Directory.CreateDirectory(Path.GetDirectoryName(pFile));
			File.WriteAllText(pFile, JsonSerializer.Serialize(tValues));
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	/// <summary>
	/// Prefabs come from the placeholder files (*.prefabs) under the Resources folder, text assets
	/// from the files there; a material, texture or audio clip that no file holds is a blank
	/// placeholder named after it; a prefab that does not exist gives null.
	/// </summary>
	public sealed class Resources
	{
		static Dictionary<string, GameObject> pPrefabs;
		static Dictionary<string, Object> pAssets = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, null); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (pPrefabs == null) { pPrefabs = PrefabFile.ReadAll(Engine.resourcesPath); }
			GameObject tPrefab;
			if (pPrefabs.TryGetValue(path, out tPrefab) && (systemTypeInstance == null || systemTypeInstance == typeof(GameObject))) { return tPrefab; }
			Object tAsset;
			if (pAssets.TryGetValue(path, out tAsset) && (systemTypeInstance == null || systemTypeInstance.IsInstanceOfType(tAsset))) { return tAsset; }
			foreach (string tExtension in new string[] { ".xml", ".txt", ".csv", ".json" })
			{
				string tFile = Path.Combine(Engine.resourcesPath, path + tExtension);
				if (File.Exists(tFile) && (systemTypeInstance == null || systemTypeInstance == typeof(TextAsset)))
				{
					TextAsset tText = new TextAsset();
					tText.name = Path.GetFileName(path);
					tText.text = File.ReadAllText(tFile);
					return tText;
				}
			}
			Type tType = systemTypeInstance;
			if (tType == null)
			{
				if (path.EndsWith("_Material")) { tType = typeof(Material); }
				else if (path.EndsWith("_Texture")) { tType = typeof(Texture); }
				else if (path.EndsWith("_SFX") || path.StartsWith("Audio/")) { tType = typeof(AudioClip); }
			}
			if (tType != typeof(Material) && tType != typeof(Texture) && tType != typeof(AudioClip)) { return null; }
			tAsset = (Object)Activator.CreateInstance(tType, true);
			tAsset.name = Path.GetFileName(path);
			pAssets[path] = tAsset;
			return tAsset;
		}
	}

	/// <summary>
	/// Reads the prefab placeholder files. A line at the left margin is a prefab's Resources path
	/// (its root is named after the last part); each deeper tab is a child. After the name come
	/// " : " and the components (Name or Name(field=value, ...)), then " @" settings: layer=, tag=,
	/// pos=x y z, rot=x y z, scale=x y z, active=false. An Animation's arguments are its clips and
	/// their lengths. '#' starts a comment line.
	/// </summary>
	static class PrefabFile
	{
		internal static Dictionary<string, GameObject> ReadAll(string aFolder)
		{
			Dictionary<string, GameObject> tPrefabs = new Dictionary<string, GameObject>();
			if (!Directory.Exists(aFolder)) { return tPrefabs; }
			foreach (string tFile in Directory.GetFiles(aFolder, "*.prefabs", SearchOption.AllDirectories))
			{
				List<GameObject> tStack = new List<GameObject>();
				foreach (string tRawLine in File.ReadAllLines(tFile))
				{
					if (tRawLine.Trim().Length == 0 || tRawLine.TrimStart().StartsWith("#")) { continue; }
					int tDepth = tRawLine.Length - tRawLine.TrimStart('\t').Length;
					string[] tParts = tRawLine.Trim().Split(new string[] { " @" }, StringSplitOptions.None);
					string[] tHead = tParts[0].Split(new string[] { " : " }, 2, StringSplitOptions.None);
					string tName = tHead[0].Trim();
					GameObject tObject = new GameObject(tDepth == 0 ? Path.GetFileName(tName) : tName, true);
					if (tDepth == 0) { tPrefabs[tName] = tObject; }
					else { tObject.transform.AttachRaw(tStack[tDepth - 1].transform); }
					if (tStack.Count > tDepth) { tStack.RemoveRange(tDepth, tStack.Count - tDepth); }
					tStack.Add(tObject);
					if (tHead.Length > 1)
					{
						foreach (string tComponent in SplitTop(tHead[1])) { AddComponent(tObject, tComponent.Trim()); }
					}
					for (int i = 1; i < tParts.Length; i++) { Setting(tObject, tParts[i]); }
				}
			}
			return tPrefabs;
		}

		static List<string> SplitTop(string aText)
		{
			List<string> tItems = new List<string>();
			int tDepth = 0;
			int tStart = 0;
			for (int i = 0; i < aText.Length; i++)
			{
				if (aText[i] == '(') { tDepth++; }
				if (aText[i] == ')') { tDepth--; }
				if (aText[i] == ',' && tDepth == 0)
				{
					tItems.Add(aText.Substring(tStart, i - tStart));
					tStart = i + 1;
				}
			}
			tItems.Add(aText.Substring(tStart));
			return tItems;
		}

		static void AddComponent(GameObject anObject, string aSpecification)
		{
			int tOpen = aSpecification.IndexOf('(');
			string tTypeName = tOpen < 0 ? aSpecification : aSpecification.Substring(0, tOpen);
			Component tComponent = anObject.AddComponent(tTypeName);
			if (tOpen < 0 || tComponent == null) { return; }
			string tArguments = aSpecification.Substring(tOpen + 1, aSpecification.LastIndexOf(')') - tOpen - 1);
			foreach (string tArgument in tArguments.Split(','))
			{
				string[] tPair = tArgument.Split('=');
				if (tPair.Length != 2) { continue; }
				string tKey = tPair[0].Trim();
				string tValue = tPair[1].Trim();
				Animation tAnimation = tComponent as Animation;
				if (tAnimation != null)
				{
					AnimationClip tClip = new AnimationClip();
					tClip.length = float.Parse(tValue, CultureInfo.InvariantCulture);
					tAnimation.AddClip(tClip, tKey);
					continue;
				}
				SetMember(tComponent, tKey, tValue);
			}
		}

		static void SetMember(object aTarget, string aName, string aValue)
		{
			Type tType = aTarget.GetType();
			System.Reflection.PropertyInfo tProperty = tType.GetProperty(aName);
			if (tProperty != null && tProperty.CanWrite)
			{
				tProperty.SetValue(aTarget, Parse(aValue, tProperty.PropertyType));
				return;
			}
			System.Reflection.FieldInfo tField = tType.GetField(aName);
			if (tField == null) { throw new ArgumentException("No member " + aName + " on " + tType.Name); }
			tField.SetValue(aTarget, Parse(aValue, tField.FieldType));
		}

		static object Parse(string aValue, Type aType)
		{
			if (aType == typeof(string)) { return aValue; }
			if (aType == typeof(bool)) { return bool.Parse(aValue); }
			if (aType == typeof(int)) { return int.Parse(aValue, CultureInfo.InvariantCulture); }
			if (aType == typeof(float)) { return float.Parse(aValue, CultureInfo.InvariantCulture); }
			if (aType == typeof(Vector3)) { return Vector(aValue); }
			if (aType.IsEnum) { return Enum.Parse(aType, aValue); }
			throw new ArgumentException("Cannot read " + aType.Name + " from " + aValue);
		}

		static Vector3 Vector(string aValue)
		{
			string[] tParts = aValue.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			return new Vector3(float.Parse(tParts[0], CultureInfo.InvariantCulture), float.Parse(tParts[1], CultureInfo.InvariantCulture), float.Parse(tParts[2], CultureInfo.InvariantCulture));
		}

		static void Setting(GameObject anObject, string aSetting)
		{
			string[] tPair = aSetting.Split(new char[] { '=' }, 2);
			string tValue = tPair[1].Trim();
			switch (tPair[0].Trim())
			{
				case "layer": anObject.layer = int.Parse(tValue); break;
				case "tag": anObject.tag = tValue; break;
				case "pos": anObject.transform.localPosition = Vector(tValue); break;
				case "rot": anObject.transform.localRotation = Quaternion.Euler(Vector(tValue)); break;
				case "scale": anObject.transform.localScale = Vector(tValue); break;
				case "active": anObject.pActiveSelf = bool.Parse(tValue); break;
				default: throw new ArgumentException("Unknown prefab setting " + aSetting);
			}
		}
	}

	/// <summary>
	/// A real HTTP GET through HttpClient, which honours the http_proxy and https_proxy settings.
	/// </summary>
	public sealed class WWW
	{
		/// <summary>
		/// The ten-second timeout is the stub's own. A request that runs longer finishes with the
		/// error "Request timed out", where Unity's WWW has no such limit.
		/// </summary>
		static readonly HttpClient pClient = new HttpClient() { Timeout = TimeSpan.FromSeconds(10) };
		volatile bool pDone;
		string pText;
		string pError;

		public WWW(string url)
		{
			pClient.GetAsync(url).ContinueWith(aTask =>
			{
				if (aTask.IsFaulted || aTask.IsCanceled)
				{
					pError = aTask.Exception != null ? aTask.Exception.GetBaseException().Message : "Request timed out";
				}
				else
				{
					HttpResponseMessage tResponse = aTask.Result;
					pText = tResponse.Content.ReadAsStringAsync().Result;
					if (!tResponse.IsSuccessStatusCode) { pError = (int)tResponse.StatusCode + " " + tResponse.ReasonPhrase; }
				}
				pDone = true;
			});
		}

		public bool isDone { get { return pDone; } }
		public string error { get { return pDone ? pError : null; } }
		public string text { get { return pDone ? (pText ?? string.Empty) : string.Empty; } }
	}
}
