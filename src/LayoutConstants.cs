/*
 * Shared layout sizes: a fixed row height and spacing, plus header and button sizes that shrink on
 * small screens.
 */
using System.Windows.Forms;
using System.Web;
using OpenTK;
using OpenTK.Audio;
using OpenTK.Input;
using OpenTK.Graphics.OpenGL;
using SimpleEngineDotNet;

partial class LayoutConstants
{
    public const float DefaultRowHeight = 48f / 2f;
    public const float ThinSpacing = 20f / 8f;
    /// <summary>
    /// As a static field, this is computed once when the type initialises, so it won't follow a
    /// later screen-size change. It is (28 - 16) / 2 = 6 on large screens and (16 - 8) / 2 = 4 on
    /// small ones.
    /// </summary>
    public static float HeaderInset = (HeaderHeight - HeaderIconSize) / 2f;
    public static float HeaderHeight { get { return SessionRunner.Instance.ActiveConsole.IsSmallScreen == false ? 28f : 16f; } }
    public static float HeaderIconSize { get { return SessionRunner.Instance.ActiveConsole.IsSmallScreen == false ? 16f : 8f; } }
    public static float ButtonDiameter { get { return SessionRunner.Instance.ActiveConsole.IsSmallScreen ? 16f : 24f; } }
}
