/// <summary>
/// Names for the medals that the scripts give by name; the numbers are the medals' numbers.
/// </summary>
public class Achievements {
	
	public enum Medals {
		LAST_ATTACK = 5
	}
}
