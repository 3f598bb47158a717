/// <summary>
/// What the scripts tell the medals: medal 1 to 10 and a value.
/// </summary>
public abstract class MedalsBaseManager {
	
	public abstract void UpdateMedal (int aMedal, int anAmount);
}
