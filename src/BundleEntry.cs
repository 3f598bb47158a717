/// <summary>
/// An asset bundle that a level needs: its name and the file it comes from.
/// </summary>
public class BundleEntry {
	
	public string name;
	public string file;
	
	public BundleEntry (string aName, string aFile) {
		name = aName;
		file = aFile;
	}
}
