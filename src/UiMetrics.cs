internal class UiMetrics
{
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

	public static float ButtonHeight { get { return 50; } }
	public static float ButtonMargin { get { return 12; } }
	public static float LabelWidth { get { return 16; } }
	public static float LineGap { get { return 2; } }
	public static float IconSize { get { return 10; } }
	public static float TextGap { get { return 15; } }
	public static float PanelPadding { get { return 15; } }
	public static float HeaderHeight { get { return 25; } }
	public static float ListWidth { get { return 70; } }
	public static float ListHeight { get { return 80; } }
	public static float ScrollStep { get { return 6.5f; } }
	public static float RowHeight { get { return 20; } }
	public static float FooterHeight { get { return 30; } }
	public static float CellHeight { get { return 25; } }
	public static float CellWidth { get { return 35; } }
	public static float ScrollSpeed { get { return 6.5f; } }
	public static float SmallText { get { return 12; } }
	public static float MediumText { get { return 18; } }
	public static float WideButton { get { return 50; } }
	public static float NarrowButton { get { return 35; } }
	public static float TabWidth { get { return 30; } }
	public static float TabHeight { get { return 25; } }
	public static float CaptionSize { get { return 11; } }
	public static float CaptionGap { get { return 15; } }
	public static float SectionGap { get { return 25; } }
	public static float SectionWidth { get { return 50; } }
	public static float BorderSize { get { return 10; } }
	public static float FocusOffset { get { return 12.5f; } }
	public static float ShadowOffset { get { return 10; } }
	public static float HighlightOffset { get { return 12.5f; } }
	public static float SliderWidth { get { return 50; } }
	public static float SliderTrack { get { return 62.5f; } }
	public static float KnobSize { get { return 10; } }
	public static float TickSize { get { return 10; } }
	public static float LegendText { get { return 12; } }
	public static float HintText { get { return 12; } }
	public static float CounterText { get { return 8; } }
	public static float BadgeText { get { return 9; } }
	public static float BannerHeight { get { return 23; } }
	public static float OutlineWidth { get { return 1.5f; } }
	public float GoldNodeSize { get { return 13; } }
	public float SilverNodeSize { get { return 12; } }
	public float BronzeNodeSize { get { return 11; } }
	public float RingNodeSize { get { return 12; } }
	public float GoldLinkSize { get { return 12; } }
	public float SilverLinkSize { get { return 11; } }
	public float BronzeLinkSize { get { return 10; } }
	public float RingLinkSize { get { return 11; } }
	public float TrailWidth { get { return 15; } }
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
