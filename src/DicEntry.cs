/// <summary>
/// A node of the game's data trees, as GameData and the scripts read and write it.
/// </summary>
public class DicEntry : DataValue {
	
	public DicEntry () {
	}
	
	public DicEntry (string aValue) {
		s = aValue;
	}
}
