/// <summary>
/// Provides fixed layout and drawing sizes for the interface and map elements as read-only
/// properties that return constants. Most are static and can be read without an instance. The medal
/// node, link, trail, margin and scale values are instance properties, so callers reach them
/// through the lazily created Instance. Nothing here is computed or stored, so changing a size
/// means editing its literal, and every reader then sees the new value.
/// </summary>
internal class UiMetrics
{
	/// <summary>
	/// Created on the first read of Instance and reused after that; the private constructor
	/// prevents any other instance.
	/// </summary>
	static UiMetrics instance;
	UiMetrics()
	{
	}
	public static UiMetrics Instance
	{
		get
		{
			if (instance == null)
				instance = new UiMetrics();
			return instance;
		}
	}

	public static float InViewMargin { get { return 50; } }
	public static float ButtonMargin { get { return 12; } }
	public static float LabelWidth { get { return 16; } }
	public static float LineGap { get { return 2; } }
	public static float IconSize { get { return 10; } }
	public static float TextGap { get { return 15; } }
	public static float BarrierWidth { get { return 15; } }
	/// <summary>
	/// Related sizes come in sets for a base, pulse and glow variant; for barriers these are 15, 25
	/// when pulsing, and 70 and 80 for the glow.
	/// </summary>
	public static float BarrierPulseWidth { get { return 25; } }
	public static float BarrierGlowWidth { get { return 70; } }
	public static float BarrierGlowPulseWidth { get { return 80; } }
	public static float BarrierHitRadius { get { return 6.5f; } }
	public static float BumperWidth { get { return 20; } }
	public static float BumperPulseWidth { get { return 30; } }
	public static float BumperGlowWidth { get { return 25; } }
	public static float BumperGlowPulseWidth { get { return 35; } }
	public static float BumperHitRadius { get { return 6.5f; } }
	public static float LineWidth { get { return 12; } }
	public static float CornerSize { get { return 18; } }
	public static float GlowLineWidth { get { return 50; } }
	public static float GlowCornerSize { get { return 35; } }
	public static float HighlightLineWidth { get { return 30; } }
	public static float HighlightCornerSize { get { return 25; } }
	public static float SignalLinkWidth { get { return 11; } }
	public static float SignalDotSize { get { return 15; } }
	public static float SignalLinkGlowWidth { get { return 25; } }
	public static float SignalGlowDotSize { get { return 50; } }
	public static float FrameLineWidth { get { return 10; } }
	public static float FrameCornerSize { get { return 12.5f; } }
	public static float ThinLineWidth { get { return 10; } }
	public static float DotSize { get { return 12.5f; } }
	public static float ImageLineWidth { get { return 50; } }
	public static float ImageCellSize { get { return 62.5f; } }
	public static float PointerLineWidth { get { return 10; } }
	public static float PointerCenterSize { get { return 10; } }
	public static float PressedPointerLineWidth { get { return 12; } }
	public static float PressedPointerCenterSize { get { return 12; } }
	public static float SliderFrameWidth { get { return 8; } }
	public static float SliderCornerSize { get { return 9; } }
	public static float BannerHeight { get { return 23; } }
	public static float OutlineWidth { get { return 1.5f; } }
	/// <summary>
	/// Gold, silver and bronze node sizes step down by one (13, 12, 11), and so do the link sizes
	/// (12, 11, 10); the ring values match silver.
	/// </summary>
	public float GoldNodeSize { get { return 13; } }
	public float SilverNodeSize { get { return 12; } }
	public float BronzeNodeSize { get { return 11; } }
	public float RingNodeSize { get { return 12; } }
	public float GoldLinkSize { get { return 12; } }
	public float SilverLinkSize { get { return 11; } }
	public float BronzeLinkSize { get { return 10; } }
	public float RingLinkSize { get { return 11; } }
	public float TrailWidth { get { return 15; } }
	/// <summary>
	/// Values close to 1 in this group, such as this one and the ScaleFactor properties, are scale
	/// factors rather than lengths.
	/// </summary>
	public float TrailWidthScale { get { return 1.00175f; } }
	public float LineHeightJ { get { return 12; } }
	public float ScaleFactorB { get { return 1.005f; } }
	public float MarginA { get { return 20; } }
	public float ScaleFactorC { get { return 0.980f; } }
	public float MarginB { get { return 10; } }
	public float ScaleFactorD { get { return 1.005f; } }
	public float MarginC { get { return 20; } }
	public float ScaleFactorE { get { return 0.995f; } }
	public float BurstTrailWidth { get { return 20; } }
	public float BurstTrailWidthScale { get { return 1.005f; } }

}
