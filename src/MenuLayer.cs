/*
 * A Dialog layer with empty lifecycle and draw hooks whose Progress and IsVisible come from the
 * compositor's state for the MenuScreen it is built with, so it fades in step with that screen.
 */
using System;
using System.Xml.Serialization;
using SimpleEngineDotNet;

internal abstract class MenuLayer : Dialog
{
    /// <summary>
    /// Screen whose compositor state this layer reports. Set once in the constructor.
    /// </summary>
    private MenuScreen screen;
    public MenuLayer(MenuScreen screen)
    {
        this.screen = screen;
    }
    public override void OnActivate()
    {
    }
    public override void OnPreUpdate(bool hasHover)
    {
    }
    public override void OnDraw(Renderer2 renderer)
    {
    }
    public override void Deactivate()
    {
    }
    public override float Progress
    {
        get
        {
            return SessionRunner.Instance.Compositor.GetProgress(this.screen);
        }
    }
    public override bool IsVisible
    {
        get
        {
            return SessionRunner.Instance.Compositor.IsVisible(this.screen);
        }
    }
}
