using System.Collections.Generic;

/// <summary>
/// One node of the game's data trees: a dictionary (d), a list (l), or a value read as text (s),
/// whole number (i), number (f) or flag (b). Data.Shared holds its top-level nodes under this name.
/// </summary>
public class DataValue {
	
	public Dictionary<string,DicEntry> d = null;
	public List<DicEntry> l = null;
	public string s = string.Empty;
	public int i = 0;
	public float f = 0f;
	public bool b = false;
}
