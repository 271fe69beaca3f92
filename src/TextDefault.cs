/*
 * Holds the default look for new text: size, spacing, face, outline, underlay, gradient corners,
 * glow, bevel, lighting and bump. A single shared instance is created on the first GetInstance
 * call. Because the fields are public and mutable, a change made through one caller is seen by
 * every later caller. It is a plain class, so it is created with new rather than attached to a
 * GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TextDefault
{
	/// <summary>
	/// Public, so code can replace or clear it directly. After it is cleared, the next GetInstance
	/// call builds fresh defaults.
	/// </summary>
	public static TextDefault instance;

	public float fontSize = 150f;
	public float fontCharSpace = 1f;
	public Color faceColor = Color.white;
	public Texture2D faceTexture ;
	public float faceDilate = 0f;
	/// <summary>
	/// Fields with no initializer start at 0, and the texture fields start as null.
	/// </summary>
	public float faceTrans;

	public Color outlineColor = Color.black;
	public Texture2D outlineTexture;
	public float outlineThick;
	public float outlineSoft = 0f;


	public bool underlayOn = false;
	public int underlayType = 0;
	/// <summary>
	/// All four channels are zero, so the underlay colour is fully transparent until its alpha is
	/// raised.
	/// </summary>
	public Color underlayColor = new Color32(0,0,0,0);
	public float underlayOffsetX = 1f;
	public float underlayOffsetY = -1f;
	public float underlayDilate = 1f;
	public float underlaySoft;


	public bool gradientOn = true;

	public Color gradientLt = Color.white;
	public Color gradientRt = Color.white;
	public Color gradientLb = Color.white;
	public Color gradientRb = Color.white;


	public bool glowOn = false;
	/// <summary>
	/// Blue with zero alpha, so the glow colour is fully transparent by default.
	/// </summary>
	public Color glowColor = new Color (0, 0, 1, 0);
	public float glowOffset = 0.5f;
	public float glowInner = 0.5f;
	public float glowOuter = 0.5f;
	public float glowPower = 0.5f;

	public bool bevelOn = false;
	public float bevelAmount;
	public float bevelOffset = 0f;
	public float bevelWidth = 0;
	public float bevelRound;
	public float bevelClamp;
	public int bevelType = 1;//0Inner,1Outer

	public bool lightOn = false;
	public Color lightColor = Color.white;
	public float lightAngle = 3.14f;
	public float lightSpecular = 4;
	public float lightReflect = 10;
	public float lightDiffuse = 0.5f;

	public bool bumpOn = false;
	public float bumpFace = 0.5f;
	public float bumpOutline = 0.5f;
	public Texture2D bumpTexture;
	public static TextDefault GetInstance()
	{
		if (instance == null)
			instance = new TextDefault ();
		return instance;
	}

}
