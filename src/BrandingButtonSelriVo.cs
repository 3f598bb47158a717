/*
 * When the branding is SelriVo, turns this button into an invisible, non-clickable holder for a
 * loaded branding prefab and points all child button messages at the Interface object; once
 * miniBranding is set, later enables skip the whole setup.
 */
using UnityEngine;

public class BrandingButtonSelriVo : MonoBehaviour
{
	private GameObject miniBranding;
	
	void OnEnable()
	{
		if (Data.branding == "SelriVo" && miniBranding == null)
		{
			// Desactivamos el UILabel
			gameObject.GetComponent<UILocalize>().enabled = false;
			
			// Desaparecemos moviendo al fondo
			UISprite sprite = gameObject.GetComponent<UISprite>();
			sprite.depth = -999;
			sprite.spriteName = "Empty";
			
			// Eliminamos el colisionador
			gameObject.GetComponent<BoxCollider>().enabled = false;
			
			// Construimos el branding
			int mirrored = -1;
			// The prefab sits 51 units to the left by default, or to the right when the left
			// anchor offset is negative.
			if (sprite.leftAnchor.absolute < 0) mirrored = 1;
			miniBranding = Loader.LoadGameObject("Shared", "2D/BrandingSelriVo_Prefab");
			miniBranding.transform.parent = gameObject.transform;
			miniBranding.transform.localPosition = new Vector3(51 * mirrored, 0, 0);
			miniBranding.transform.localScale = Vector3.one;
			
			GameObject interfaceTemp = GameObject.Find("Interface");
			UIButtonMessage[] buttonsAll = gameObject.GetComponentsInChildren<UIButtonMessage>();
			foreach (UIButtonMessage b in buttonsAll)
			{
				b.target = interfaceTemp;
			}
		}
	}
}
