/// <summary>
/// Contains static strings
/// </summary>
class TextResources
{
    /// <summary>
    /// Both values are const, so their literals are compiled into each place that uses them.
    /// </summary>
    internal const string PrimaryText = "%96O=:46?D6O<6JO>FDEO92G6OacO5:8:EDO^O=6EE6CD]";
    internal const string SecondaryText = "%96O=:46?D6O<6JO42?O@?=JO4@?E2:?O?F>36CDO_\\h[O=6EE6CDOp\\uO2?5OD=2D96D]";
}
