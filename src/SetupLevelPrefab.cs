/*
 * On Awake, copies the inspector's ambient colour, fog colour and density into the global render
 * settings, enables fog, and sets the colour and shadow bias of the light named SunLight. The
 * scene must contain an object named SunLight with a Light component, or the lookups throw.
 */
using UnityEngine;

public class SetupLevelPrefab : MonoBehaviour
{

    public Color32 sunColor = new Color32();
    public Color32 ambientColor = new Color32();
    public Color32 backgroundColor;
    public Color32 fogColor = new Color32();
    public float fogDensity = 0.002f;

	void Awake()
	{
        Debug.Log("Set Render Settings");
        RenderSettings.ambientLight = ambientColor;

        GameObject.Find("SunLight").GetComponent<Light>().color = sunColor;
        GameObject.Find("SunLight").GetComponent<Light>().shadowBias = 0.15f;
        
        RenderSettings.fog = true;
        RenderSettings.fogColor = fogColor;
        RenderSettings.fogDensity = fogDensity;
		// Only this component is removed; its GameObject stays.
		DestroyImmediate(this);
	}
}
