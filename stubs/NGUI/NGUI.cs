// Stand-in for NGUI, the Unity interface kit, which no registry serves: the widgets, tweens,
// button messages and localization that the game's scripts use, with nothing drawn. A widget
// keeps its text, sprite, colour and alpha; a button passes NGUI's OnPress and OnClick on to its
// target; the localization table is read from Resources.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public class AnchorPoint
	{
		public int absolute;
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
}

public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int depth;
	public int width = 100;
	public int height = 100;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
	public Color effectColor = Color.black;
}

public class UISprite : UIWidget
{
	public string spriteName = string.Empty;
	public float fillAmount = 1f;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIPanel : UIRect { }

/// <summary>
/// Puts the text of its key on the label beside it when enabled and when the key is set.
/// </summary>
public class UILocalize : MonoBehaviour
{
	[SerializeField] string pKey;

	public string key
	{
		get { return pKey; }
		set
		{
			pKey = value;
			if (enabled && gameObject.activeInHierarchy) { OnLocalize(); }
		}
	}

	void OnEnable() { OnLocalize(); }

	void OnLocalize()
	{
		UILabel tLabel = GetComponent<UILabel>();
		if (tLabel != null && !string.IsNullOrEmpty(pKey)) { tLabel.text = Localization.Get(pKey); }
	}
}

/// <summary>
/// Runs from its start to its end over its duration in real time, then turns itself off.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public float factor { get; private set; }
	float pLastTime = -1f;

	public void ResetToBeginning()
	{
		factor = 0f;
		pLastTime = -1f;
		OnUpdate(0f);
	}

	public void PlayForward()
	{
		enabled = true;
		pLastTime = -1f;
	}

	void Update()
	{
		float tNow = Time.realtimeSinceStartup;
		if (pLastTime >= 0f) { factor = Mathf.Clamp01(factor + (tNow - pLastTime) / Mathf.Max(duration, 1e-4f)); }
		pLastTime = tNow;
		OnUpdate(factor);
		if (factor >= 1f) { enabled = false; }
	}

	protected abstract void OnUpdate(float aFactor);
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 0f;

	protected override void OnUpdate(float aFactor)
	{
		UIWidget tWidget = GetComponent<UIWidget>();
		if (tWidget != null) { tWidget.alpha = Mathf.Lerp(from, to, aFactor); }
	}
}

/// <summary>
/// Sends its function to its target with the button's game object when the trigger comes: NGUI
/// sends OnPress(true) and OnPress(false) to the pressed object, then OnClick.
/// </summary>
public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnPress(bool isPressed)
	{
		if ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease)) { Send(); }
	}

	void OnClick()
	{
		if (trigger == Trigger.OnClick) { Send(); }
	}

	void Send()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) { return; }
		GameObject tTarget = target != null ? target : gameObject;
		tTarget.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

/// <summary>
/// The localization table: Resources/Localization.csv, a KEY column then one column a language.
/// </summary>
public static class Localization
{
	static Dictionary<string, string[]> pTable;
	static string[] pLanguages;
	static int pColumn;

	public static string[] knownLanguages
	{
		get
		{
			Load();
			return pLanguages;
		}
	}

	public static string language
	{
		get
		{
			Load();
			return pLanguages[pColumn];
		}
		set
		{
			Load();
			int tColumn = Array.IndexOf(pLanguages, value);
			if (tColumn >= 0) { pColumn = tColumn; }
		}
	}

	/// <summary>
	/// The text of the key in the current language, or the key itself when the table has none.
	/// </summary>
	public static string Get(string key)
	{
		Load();
		string[] tRow;
		if (key == null || !pTable.TryGetValue(key, out tRow) || pColumn >= tRow.Length || tRow[pColumn].Length == 0) { return key; }
		return tRow[pColumn];
	}

	static void Load()
	{
		if (pTable != null) { return; }
		pTable = new Dictionary<string, string[]>();
		pLanguages = new string[] { "English" };
		TextAsset tAsset = Resources.Load("Localization", typeof(TextAsset)) as TextAsset;
		if (tAsset == null) { return; }
		List<List<string>> tRows = ReadCsv(tAsset.text);
		if (tRows.Count == 0) { return; }
		pLanguages = tRows[0].GetRange(1, tRows[0].Count - 1).ToArray();
		for (int i = 1; i < tRows.Count; i++)
		{
			if (tRows[i].Count < 2) { continue; }
			pTable[tRows[i][0]] = tRows[i].GetRange(1, tRows[i].Count - 1).ToArray();
		}
	}

	static List<List<string>> ReadCsv(string aText)
	{
		List<List<string>> tRows = new List<List<string>>();
		List<string> tRow = new List<string>();
		StringBuilder tField = new StringBuilder();
		bool tQuoted = false;
		for (int i = 0; i < aText.Length; i++)
		{
			char c = aText[i];
			if (tQuoted)
			{
				if (c == '"' && i + 1 < aText.Length && aText[i + 1] == '"') { tField.Append('"'); i++; }
				else if (c == '"') { tQuoted = false; }
				else { tField.Append(c); }
			}
			else if (c == '"') { tQuoted = true; }
			else if (c == ',') { tRow.Add(tField.ToString()); tField.Clear(); }
			else if (c == '\n' || c == '\r')
			{
				if (c == '\r' && i + 1 < aText.Length && aText[i + 1] == '\n') { i++; }
				tRow.Add(tField.ToString());
				tField.Clear();
				if (tRow.Count > 1 || tRow[0].Length > 0) { tRows.Add(tRow); }
				tRow = new List<string>();
			}
			else { tField.Append(c); }
		}
		tRow.Add(tField.ToString());
		if (tRow.Count > 1 || tRow[0].Length > 0) { tRows.Add(tRow); }
		return tRows;
	}
}
