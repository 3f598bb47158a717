/*
 * Plain data for one trail section: position, normal, tangent, two further positions, two factors
 * defaulting to 1, and lastIndex starting at -1.
 */
using UnityEngine;
 
public class TrailSection
{ 
    public Vector3 pos = Vector3.zero; 
    public Vector3 normal = Vector3.zero; 
	public Vector4 tangent = Vector4.zero;
	
	public Vector3 posl = Vector3.zero; 
    public Vector3 posr = Vector3.zero; 
	public float intensity = 1;
	public float colorMod = 1;
	
    public int lastIndex = -1; 
}
