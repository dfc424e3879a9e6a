/*
 * Starts the game: Main registers the glyph filters and two editor commands, then hands them and
 * the progress screen to SessionRunner.Launch.
 */
using System;

internal class Program
{
    /// <summary>
    /// Puts the main thread in a single-threaded COM apartment, which Windows UI and clipboard APIs
    /// require.
    /// </summary>
    [STAThread]
    private static void Main(string[] args)
    {
        ConverterRegistry converters = new ConverterRegistry();
        // Two keys map to ApplyShadow and two to ApplyHighlight.
        converters.AddConverter(StringTable.Get(18586), new ConverterRegistry.GlyphFilter(LightingEffects.ApplyShadow));
        converters.AddConverter(StringTable.Get(18572), new ConverterRegistry.GlyphFilter(LightingEffects.ApplyHighlight));
        converters.AddConverter(StringTable.Get(18506), new ConverterRegistry.GlyphFilter(LightingEffects.ApplyShadow));
        converters.AddConverter(StringTable.Get(18593), new ConverterRegistry.GlyphFilter(LightingEffects.ApplyHighlight));

        DefaultLayout layout = new DefaultLayout();
        // Both commands share their first word entry; each handler is bound to the ResultsScreen
        // instance read at this point.
        layout.AddCommand(new CommandMatcher(
            new string[] { StringTable.Get(29601), StringTable.Get(29615) },
            StringTable.Get(29584),
            new CommandMatcher.NoArgHandler(new CommandMatcher.NoArgHandler.NoArgCallback(GameServices.Instance.ResultsScreen.OpenAssetMapEditor)),
            false));
        layout.AddCommand(new CommandMatcher(
            new string[] { StringTable.Get(29601), StringTable.Get(29693) },
            StringTable.Get(29670),
            new CommandMatcher.NoArgHandler(new CommandMatcher.NoArgHandler.NoArgCallback(GameServices.Instance.ResultsScreen.OpenDocumentMapEditor)),
            false));

        SessionRunner.Instance.Launch(args, GameServices.Instance.ProgressScreen, layout, converters);
    }
}
