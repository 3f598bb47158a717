using UnityEngine;

public class OVRUtils {
	public static void SetLocalTransformIdentity(ref GameObject gameObject) {
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localRotation = Quaternion.identity;
		gameObject.transform.localScale    = Vector3.one;
	}
	
	/// <summary>
	/// Copies xfrm's world position and rotation, but its local scale, into this object's local
	/// values.
	/// </summary>
	public static void SetLocalTransform(ref GameObject gameObject, ref Transform xfrm) {
		gameObject.transform.localPosition = xfrm.position;
		gameObject.transform.localRotation = xfrm.rotation;
		gameObject.transform.localScale    = xfrm.localScale;
	}
	
	public void Blit(RenderTexture source, RenderTexture dest, Material m, bool flip) {
		// Here we initialize a shader which will blit our source texture onto the texture target
		// specified by the dest parameter.
		Material mat = m;
		// Leaves dest as the active render target after returning.
		RenderTexture.active = dest;
		// All we are doing is directing Unity to draw to our dest texture
		source.SetGlobalShaderProperty ("_MainTex");
		
		// Unity, for graphics performance purposes, associates a projection matrix with a given camera.
		// The camera component has a built in projection matrix but as we are doing our own rendering here
		// we need to load our own projection matrix which we do with the LoadOrtho
		// function.
		GL.PushMatrix();
		// LoadOrtho maps 0..1 on x and y to the target, so DrawQuad's unit quad covers all of
		// dest.
		GL.LoadOrtho(); 
		int passCount = mat.passCount;
		
		// Each material pass draws the full quad once, in pass order.
		for (int i = 0; i < passCount; i++) {
			mat.SetPass(i);
			// This function draws a quad that covers the whole screen.
			// You can implement your own custom rendering in lieu (or in addition to) of DrawQuad();
			DrawQuad(flip);
		}
		
		GL.PopMatrix();
	}
	
	
	public void DrawQuad(bool flip) {
		// Constructs our quad.
		GL.Begin (GL.QUADS);
		// Flip mirrors the image vertically: the bottom edge (y 0) samples v 1 instead of v 0.
		if (flip) {
			GL.TexCoord2 (0.0f, 1.0f);
			GL.Vertex3 (0.0f, 0.0f, 0.1f);
			GL.TexCoord2 (1.0f, 1.0f);
			GL.Vertex3 (1.0f, 0.0f, 0.1f);
			GL.TexCoord2 (1.0f, 0.0f);
			GL.Vertex3 (1.0f, 1.0f, 0.1f);
			GL.TexCoord2 (0.0f, 0.0f);
			GL.Vertex3 (0.0f, 1.0f, 0.1f);
		} else {
			GL.TexCoord2 (0.0f, 0.0f);
			GL.Vertex3 (0.0f, 0.0f, 0.1f);
			GL.TexCoord2 (1.0f, 0.0f);
			GL.Vertex3 (1.0f, 0.0f, 0.1f);
			GL.TexCoord2 (1.0f, 1.0f);
			GL.Vertex3 (1.0f, 1.0f, 0.1f);
			GL.TexCoord2 (0.0f, 1.0f);
			GL.Vertex3 (0.0f, 1.0f, 0.1f);
		}
		GL.End ();
	}
}
