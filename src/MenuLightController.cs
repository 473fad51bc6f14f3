/*
 * Animates a menu light: hue cycles through HSVToRGB each frame, while intensity follows
 * |sin(angle)| only during one of every skipBumps full turns of angle, holding its last value
 * otherwise.
 */
using UnityEngine;

public class MenuLightController : MonoBehaviour
{
	public Light light;
	public float H;
	public float S;
	public float V;
	public float colorChangeRate = 0.0001f;

	public float angle;
	public float angleInc = 6;

	public float MaxIntensity = 8;
	public float MinIntensity = 0.5f;

	public int skipBumps = 5;

	public static Color HSVToRGB(float H, float S, float V) 
	{
		if (S == 0f)
		{
			return new Color(V,V,V);
		}
		else if (V == 0f)
		{
			return Color.black;
		}
		else
		{
			Color col = Color.black;
			// Six hue sectors: sel picks one and mod the place within it. For H 0.25, S 1, V 1:
			// Hval 1.5, sel 1, mod 0.5, so case 2 gives (0.5, 1, 0).
			float Hval = H * 6f;
			int sel = Mathf.FloorToInt(Hval);
			float mod = Hval - sel;
			float v1 = V * (1f - S);
			float v2 = V * (1f - S * mod);
			float v3 = V * (1f - S * (1f - mod));
			switch (sel + 1)
			{
			case 0:
				col.r = V;
				col.g = v1;
				col.b = v2;
				break;
			case 1:
				col.r = V;
				col.g = v3;
				col.b = v1;
				break;
			case 2:
				col.r = v2;
				col.g = V;
				col.b = v1;
				break;
			case 3:
				col.r = v1;
				col.g = V;
				col.b = v3;
				break;
			case 4:
				col.r = v1;
				col.g = v2;
				col.b = V;
				break;
			case 5:
				col.r = v3;
				col.g = v1;
				col.b = V;
				break;
			case 6:
				col.r = V;
				col.g = v1;
				col.b = v2;
				break;
			case 7:
				col.r = V;
				col.g = v3;
				col.b = v1;
				break;
			}
			col.r = Mathf.Clamp(col.r, 0f, 1f);
			col.g = Mathf.Clamp(col.g, 0f, 1f);
			col.b = Mathf.Clamp(col.b, 0f, 1f);
			return col;
		}
	}
	
	void Update () 
	{
		light.color = HSVToRGB(H, S, V);

		// Hue advances per frame, not per second: at 0.0001 one full cycle takes 10000 frames.
		H += colorChangeRate;
		if (H > 1)
			H--;

		angle += angleInc * Time.deltaTime;

		// skipBumps must be nonzero; integer modulo by zero throws.
		int skipind = (int)(angle / (2*Mathf.PI));
		if (skipind % skipBumps == 0)
		light.intensity = MinIntensity + (Mathf.Abs(Mathf.Sin(angle)) * (MaxIntensity - MinIntensity));
	}
}
