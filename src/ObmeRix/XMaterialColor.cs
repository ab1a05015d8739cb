/*
 * Serializable pair of a color and an intensity that writes to a sprite material's
 * "_EmissionColor" or "_Blend" property.
 */
using UnityEngine;

namespace ObmeRix
{
	[System.Serializable]
	public class XMaterialColor
	{
		public Color MaterialColor;
		public float Intensity;

		public XMaterialColor()
		{
			// The default is clear at intensity 0, so GetEmissionColor returns all zeros until
			// Setup is called.
			MaterialColor = Color.clear;
			Intensity = 0.0f;
		}

		public XMaterialColor(Color color, float intensity)
		{
			MaterialColor = color;
			Intensity = intensity;
		}

		public void Setup(Color color, float intensity)
		{
			MaterialColor = color;
			Intensity = intensity;
		}

		public void Setup(XMaterialColor materialColor)
		{
			MaterialColor = materialColor.MaterialColor;
			Intensity = materialColor.Intensity;
		}

		public void SetEmissionColor(ref SpriteRenderer spriteRenderer, bool useIntensity = true)
		{
			if (useIntensity)
			{
				// Unity multiplies all four components, alpha included; for example, (1, 0.5, 0,
				// 1) at intensity 2 gives (2, 1, 0, 2).
				spriteRenderer.material.SetColor("_EmissionColor", MaterialColor * Intensity);
			}
			else
			{
				spriteRenderer.material.SetColor("_EmissionColor", MaterialColor);
			}
		}

		public void SetBlendColor(ref SpriteRenderer spriteRenderer)
		{
			spriteRenderer.material.SetColor("_Blend", MaterialColor);
		}

		public Color GetEmissionColor()
		{
			return MaterialColor * Intensity;
		}
	}
}
