// Stand-in for the Skidmarks script of Unity's car tutorial (a copy that takes a surface name),
// which is not here: it keeps the marks' sections (TrailSection) in a ring, joined into strips by
// their last index. Nothing is drawn.
using UnityEngine;

public class Skidmarks : MonoBehaviour
{
	public int maxMarks = 1024;
	public float markWidth = 0.275f;
	public float groundOffset = 0.02f;

	TrailSection[] pSections;
	int pNext;

	/// <summary>
	/// Adds a section and returns its index; a lastIndex of -1 starts a new strip.
	/// </summary>
	public int AddSkidMark(Vector3 pos, Vector3 normal, float intensity, int lastIndex, string surface)
	{
		if (intensity > 1f) { intensity = 1f; }
		if (intensity <= 0f) { return -1; }
		if (pSections == null) { pSections = new TrailSection[maxMarks]; }
		TrailSection tSection = new TrailSection();
		tSection.pos = pos + normal * groundOffset;
		tSection.normal = normal;
		tSection.intensity = intensity;
		tSection.lastIndex = lastIndex;
		if (lastIndex != -1 && pSections[lastIndex] != null)
		{
			Vector3 tDirection = tSection.pos - pSections[lastIndex].pos;
			Vector3 tSide = Vector3.Cross(tDirection, normal).normalized;
			tSection.posl = tSection.pos + tSide * markWidth * 0.5f;
			tSection.posr = tSection.pos - tSide * markWidth * 0.5f;
			if (pSections[lastIndex].lastIndex == -1)
			{
				pSections[lastIndex].posl = pSections[lastIndex].pos + tSide * markWidth * 0.5f;
				pSections[lastIndex].posr = pSections[lastIndex].pos - tSide * markWidth * 0.5f;
			}
		}
		int tIndex = pNext;
		pSections[tIndex] = tSection;
		pNext = (pNext + 1) % maxMarks;
		return tIndex;
	}
}
