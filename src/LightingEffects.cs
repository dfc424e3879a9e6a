/// <summary>
/// Builds shadow and highlight variants of a pixel buffer from three-stop colour ramps passed to
/// GradientFilter.ApplyRamp. Shadow erodes the source before ramping, while highlight ramps the
/// unmodified source and separately builds a dilated, alpha-scaled glow buffer that the ramped
/// image is blended with.
/// </summary>
internal class LightingEffects
{
	public static PixelBuffer ApplyShadow(char ch, uint amount, PixelBuffer source)
	{
		 // The ramp is applied to the eroded copy rather than to source.
		 PixelBuffer buffer = ImageFilters.Erode(source);
		 // SortedDictionary keeps the stops ordered by key (-0.65, -0.3, 0.0) whatever order they
		 // are added in.
		 System.Collections.Generic.SortedDictionary<float, RgbaColor> ramp = new System.Collections.Generic.SortedDictionary<float,RgbaColor>();

		 ramp.Add(-0.65f, new RgbaColor(224,224,224,224));

		 ramp.Add(-0.3f, new RgbaColor(255, 255, 255, 255));

		 ramp.Add(0.0f, new RgbaColor(224, 224, 224, 160));

		 return GradientFilter.ApplyRamp(buffer, amount, ramp);
	}

	public static PixelBuffer ApplyHighlight(char ch, uint amount, PixelBuffer source) 
	{
        System.Collections.Generic.SortedDictionary<float, RgbaColor> ramp = new System.Collections.Generic.SortedDictionary<float, RgbaColor>();

		ramp.Add(-0.65f, new RgbaColor(255,255,255,192));

		ramp.Add(-0.3f, new RgbaColor(255,255,255,255));
			
		ramp.Add(0.0f, new RgbaColor(255,255,255,136));
			 
		PixelBuffer shaded = GradientFilter.ApplyRamp(source, amount, ramp);

		PixelBuffer result = source;

		// Ten dilation passes at 0.15 each widen the glow.
		for (uint pass = 0; pass < 10; pass++)
		{
			result = ImageFilters.Dilate(result, 0.15f);
		}
            
		result = ImageFilters.ScaleAlpha(result, 0.2f);

		// The ramped image is blended with offsets 10 and 10, and result is what the method
		// returns.
		shaded.BlendInto(result, 10, 10, BlendMode.Alpha);
		
         
        return result;
	}
}
