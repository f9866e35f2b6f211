/*
 * Converts between HSV and RGB, maps a 0 to 1 value onto a rainbow, measures luminosity and shifts
 * a colour toward a target luminosity. ChangeColorLuminosity calls GetLuminosity on each candidate
 * while it searches for a blend factor.
 */
using UnityEngine;

/// <summary>
/// Supplier to handle additional color functions
/// </summary>
public static class ColorSupplier 
{
	/// <summary>
	/// Expects h in degrees and s, v in 0 to 1, and splits the hue into 60-degree sectors; h 90
	/// gives sector 1 with f 0.5, so red is q, green v and blue p. A sector index of 5 or more, or
	/// below 0, falls to the default branch.
	/// </summary>
	public static Color HSVToRGB(float h, float s, float v, float a=1)
	{
		Color c = new Color(0,0,0,a);
		
		if(s==0)
		{
			c.r=c.g=c.b=v;
			return c;
		}
		float hue=h/60;
		int i=(int)(hue);
		float f=hue-i;
		float p=v*(1-s);
		float q=v*(1-s*f);
		float t=v*(1-s*(1-f));
		switch(i)
		{
		case 0:
		{
			c.r=v;
			c.g=t;
			c.b=p;
			break;
		}
		case 1:
		{
			c.r=q;
			c.g=v;
			c.b=p;
			break;
		}
		case 2:
		{
			c.r=p;
			c.g=v;
			c.b=t;
			break;
		}
		case 3:
		{
			c.r=p;
			c.g=q;
			c.b=v;
			break;
		}
		case 4:
		{
			c.r=t;
			c.g=p;
			c.b=v;
			break;
		}
		default:
		{
			c.r=v;
			c.g=p;
			c.b=q;
			break;
		}
		}
		return c;
	}
	
	//*** source: http://wiki.unity3d.com/index.php/HSVColor
	public static Color RGBToHSV(Color color, out float h, out float s, out float v)
	{
		float min = Mathf.Min(Mathf.Min(color.r, color.g), color.b);
		
		float max = Mathf.Max(Mathf.Max(color.r, color.g), color.b);
		
		float delta = max - min;
		
		v = max;
		
		if (!Mathf.Approximately (max, 0))
		{  
			s = delta / max;
		} 
		else
		{
	        // Grayscale
	        s = 0;
	        h = -1;
	        return new Color(h, s, v, color.a); 
		}
		
		if (Mathf.Approximately (min, max))
		{   
			v = max;
			s = 0;
			h=-1;
			return new Color(h, s, v, color.a);
		}
		
		if (color.r == max)
		{
			h = (color.g - color.b) / delta;        	// between yellow & magenta
		}
		else if (color.g == max)
		{
			h = 2 + (color.b - color.r) / delta;  	// between cyan & yellow
		}
		else
		{
			h = 4 + (color.r - color.g) / delta;  	// between magenta & cyan
		}
		
		h = h * 60;              				// degrees
		if (h < 0)h = h + 360;
		
		return new Color(h, s, v, color.a);
    }
	
	/// <summary>
	/// Returns a color based on the spectrum at the given percentage (a rainbow)
	/// </summary>
	/// <returns>The spectrum color.</returns>
	/// <param name="percent">Percent.</param>
	public static Color GetSpectrumColor(float percent)
    {       
		// Splits 0 to 1 into six equal bands, each fading one channel; 0.25 lies in the second
		// band with rangePercent 0.5, giving (0.5, 1, 0). Values of 5/6 and above, 1 included,
		// land in the last band.
		float rangeValue = 1f/6f;
		
		float rangePercent = (percent % rangeValue) / rangeValue;
		
		if(percent < rangeValue)return new Color(1, rangePercent, 0);

		if(percent < rangeValue * 2f)return new Color(1-rangePercent, 1, 0);
		
		if(percent < rangeValue * 3f)return new Color(0, 1, rangePercent);
		
		if(percent < rangeValue * 4f)return new Color(0, 1-rangePercent, 1);

		if(percent < rangeValue * 5f)return new Color(rangePercent, 0, 1);

		return new Color(1, 0, 1-rangePercent);
    }
	
	/// <summary>
	/// *** source:http://stackoverflow.com/questions/596216/formula-to-determine-brightness-of-rgb-color
	/// </summary>
	/// <returns>The luminosity.</returns>
	/// <param name="color">Color.</param>
	public static float GetLuminosity(Color color)
	{
		// The weights add up to 1, so white gives 1 and black 0, and green counts most.
		return 0.2126f * color.r + 0.7152f * color.g + 0.0722f * color.b;
	}
	
	/// <summary>
	/// Changes to luminosity.
	/// </summary>
	/// <returns>The to luminosity.</returns>
	/// <param name="luminosity">Value between 0 and 1.</param>
	/// <param name="maxVariance">How precises is the change</param>
	public static Color ChangeColorLuminosity(Color color, float luminosity, float maxVariance = 0.001f)
	{ 
		// Searches for a blend factor toward black (when darkening) or toward white, halving the
		// step each round until the luminosity is within maxVariance or 10000 rounds have passed.
		float startLuminosity = GetLuminosity(color);

		if(startLuminosity == luminosity)
		{
			return color;
		}
		
		bool makeDarker = startLuminosity > luminosity;
		
		float variance = startLuminosity - luminosity;
		
		float range = 0.5f;
		
		float factor = 0.5f;
		
		Color tempColor = color;
		
		int escapeCounter = 10000;
		
		while(Mathf.Abs(variance) > maxVariance && (--escapeCounter) > 0)
		{
			tempColor = Color.Lerp(color, makeDarker?Color.black:Color.white, factor);
			
			range *= 0.5f;
			
			startLuminosity = GetLuminosity(tempColor);
			
			variance = startLuminosity - luminosity;
			
			// Overshooting moves the factor back toward the original colour. Darkening white to
			// 0.25: factor 0.5 gives 0.5, still too bright, so the factor becomes 0.75 and the
			// next round hits 0.25 exactly.
			if((makeDarker && variance < 0) || (!makeDarker && variance > 0))
			{
				factor -= range;
			}
			else
			{
				factor += range;
			}
		}

		return tempColor;
    }
}
