/*
 * Drives menu, dialog, compositor, picker and console logic through the SessionRunner singleton's
 * compositor, without opening a window. A static constructor fills the runner's private layout,
 * profiles and window fields by reflection. It fills only fields that are still null, so values
 * put there earlier by another test class are kept. The nested subclasses record activations,
 * pointer presses, deactivations and commits so the tests can assert on them. Show makes an actor
 * current through an immediate transition and one update. Press sends a control to whatever actor
 * is current, so each test calls Show before pressing anything.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using SimpleEngineDotNet;
using Xunit;

// every test class shares SessionRunner.Instance, which is made lazily and not for two threads at once
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class UiTests
{
    static UiTests()
    {
        // what SessionRunner.Launch sets up before the window opens (no window is opened here)
        SetUp("layout", new DefaultLayout());
        // The profile pipeline writes to a GUID-named temp folder of its own, apart from the
        // folders used by the other test classes.
        SetUp("profiles", new Pipeline(new UserFolder(Path.Combine(Path.GetTempPath(), "RetroRatRaceUiTests-" + Guid.NewGuid().ToString("N")))));
        SetUp("window", Application.CreateWindow());
    }

    private static void SetUp(string name, object value)
    {
        FieldInfo field = typeof(SessionRunner).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
        // A field that is already set is left alone, because the singleton keeps whatever was put
        // on it first.
        if (field.GetValue(SessionRunner.Instance) == null)
        {
            field.SetValue(SessionRunner.Instance, value);
        }
    }

    private class TestMenu : MenuScreen
    {
        public Button Play;
        public TextInput Name;
        public SliderControl Volume;
        public RadioButton Easy;
        public RadioButton Hard;
        /// <summary>
        /// Holds each entity passed to OnItemActivated, in the order it was activated.
        /// </summary>
        public List<Entity> Activated = new List<Entity>();

        public TestMenu(ControlData data) : base(data)
        {
            Play = new Button(data);
            Name = new TextInput(data);
            Volume = new SliderControl(data);
            Easy = new RadioButton(data);
            Hard = new RadioButton(data);
        }

        public override void OnInitialize()
        {
            // This order is the focus order that the test walks with the down arrow: Play, Name,
            // Volume, Easy, Hard, then round again to Play.
            AddItem(Play);
            AddItem(Name);
            AddItem(Volume);
            AddItem(Easy);
            AddItem(Hard);
        }

        public override void OnItemActivated(Entity item)
        {
            Activated.Add(item);
        }

        public override void Close()
        {
        }
    }

    private class TestActor : Actor
    {
        public int Presses;
        public int Activations;

        public override void Activate() { Activations++; }
        public override void Refresh() { }
        public override void Deactivate() { }
        public override void Render(Renderer2 renderer) { }
        public override bool IsActive { get { return true; } }
        public override void OnPointerDown(uint button, BoundingBox box) { Presses++; }
    }

    private class CountingField : TextField
    {
        public int Deactivations;

        /// <summary>
        /// Only x varies, so the two fields in FieldDialog are built with x values of 0 and 20 and
        /// every other argument the same.
        /// </summary>
        public CountingField(float x) : base(x, 0f, 10f, 10f) { }

        public override void Deactivate() { Deactivations++; }
    }

    private class FieldDialog : Dialog
    {
        public CountingField Field = new CountingField(0f);
        public CountingField Other = new CountingField(20f);
        public List<Widget> Committed = new List<Widget>();

        public override void OnStart()
        {
            AnchoredPanel panel = new AnchoredPanel(AnchoredPanel.VerticalAlign2.Top, 20f);
            panel.AddChild(Field);
            panel.AddChild(Other);
            AddPanel(panel);
        }

        public override void OnActivate() { }
        public override void OnPreUpdate(bool hover) { }
        public override void OnDraw(Renderer2 renderer) { }
        public override void Deactivate() { }
        public override void OnCommit(Widget widget) { Committed.Add(widget); }
    }

    /// <summary>
    /// Passes zero for the first two numbers after the actor and then runs one Update, which is
    /// enough for the actor to be shown fully (Progress 100 in the compositor test).
    /// </summary>
    private static Compositor Show(Actor actor)
    {
        Compositor compositor = SessionRunner.Instance.Compositor;
        compositor.TransitionTo(actor, 0f, 0f, false);
        compositor.Update();
        return compositor;
    }

    private static void Press(FixedControl control)
    {
        // Goes to Compositor.Current, which is whichever actor the most recent Show or transition
        // made current.
        SessionRunner.Instance.Compositor.Current.OnControlPressed(control);
    }

    [Fact]
    public void MenuMovesFocusAndActivatesEditsAndStepsItsItems()
    {
        TestMenu menu = new TestMenu(new ControlData(100f, 80f));
        Show(menu);
        // Focus starts on the first item added in OnInitialize.
        Assert.True(menu.IsFocused(menu.Play));
        Press(FixedControl.Key_Return);
        Assert.Equal(new List<Entity> { menu.Play }, menu.Activated);

        Press(FixedControl.Key_DownArrow);
        Assert.True(menu.IsFocused(menu.Name));
        foreach (char c in "ab!")
        {
            menu.OnCharTyped(c);
        }
        // Three characters are typed and one Backspace is pressed, yet "a" remains. So the input
        // took only two of the characters, and Backspace removed the last one it took.
        Press(FixedControl.Key_Backspace);
        Assert.Equal("a", menu.Name.Text);

        Press(FixedControl.Key_DownArrow);
        Press(FixedControl.Key_RightArrow);
        Press(FixedControl.Key_RightArrow);
        Press(FixedControl.Key_LeftArrow);
        // Starting from 0, two steps right and one step left leave the slider exactly one StepSize
        // along.
        Assert.Equal(menu.Volume.StepSize, menu.Volume.Percent);

        Press(FixedControl.Key_DownArrow);
        Press(FixedControl.Key_Return);
        Press(FixedControl.Key_DownArrow);
        Press(FixedControl.Key_Return);
        // Return on Easy and then Return on Hard leaves only Hard selected, so selecting one radio
        // button clears the other.
        Assert.True(menu.Hard.IsSelected);
        Assert.False(menu.Easy.IsSelected);
        Press(FixedControl.Key_DownArrow);
        // The down arrow from the last item wraps focus back to the first.
        Assert.True(menu.IsFocused(menu.Play));
    }

    [Fact]
    public void CompositorFadesToTheNextActorAndRoutesPointerPressesToIt()
    {
        TestActor first = new TestActor();
        TestActor second = new TestActor();
        Compositor compositor = Show(first);
        Assert.Equal(100f, first.Progress);

        // The old actor runs from 100 down to the 50 passed here over 0.5 s, which is 30 updates
        // at 60 a second. After 16 updates the new actor is about half in (40 to 60) and the old
        // one is near 75 (70 to 80).
        compositor.TransitionTo(second, 0.5f, 50f, false);
        for (int frame = 0; frame < 16; frame++)
        {
            compositor.Update();
        }
        // Activate runs once, when the transition starts, not once for each update.
        Assert.Equal(1, second.Activations);
        Assert.InRange(second.Progress, 40f, 60f);
        Assert.InRange(first.Progress, 70f, 80f);
        Assert.Same(first, second.ActorBelow);
        // During the fade the old actor is kept as ActorBelow, and only the new one counts as
        // visible.
        Assert.True(second.IsVisible && !first.IsVisible && second.IsInTransition);

        for (int frame = 0; frame < 15; frame++)
        {
            compositor.Update();
        }
        Assert.Equal(100f, second.Progress);
        Assert.Equal(50f, first.Progress);
        // The pointer press goes only to the current actor, so the actor underneath records no
        // press.
        compositor.OnPrimaryDown(0, new BoundingBox(true, 1f, 2f, 0L, 1f, 2f));
        Assert.Equal(1, second.Presses);
        Assert.Equal(0, first.Presses);
    }

    [Fact]
    public void DialogTextFieldTakesCharactersBackspaceAndCommits()
    {
        FieldDialog dialog = new FieldDialog();
        Show(dialog);
        // The field is activated first so that it holds focus and takes the typed characters.
        dialog.Field.Activate();
        Assert.True(dialog.IsFocused(dialog.Field));
        dialog.OnCharTyped('4');
        dialog.OnCharTyped('2');
        Press(FixedControl.Key_Backspace);
        Assert.Equal("4", dialog.Field.Content);
        // Return commits the focused field through OnCommit and takes focus away from it.
        Press(FixedControl.Key_Return);
        Assert.Equal(new List<Widget> { dialog.Field }, dialog.Committed);
        Assert.False(dialog.IsFocused(dialog.Field));
    }

    [Fact]
    public void ClickingAnotherFieldMovesTheFocusAndDeactivatesTheOldField()
    {
        FieldDialog dialog = new FieldDialog();
        Show(dialog);
        dialog.Field.Activate();
        // the pointer rests on the other field, as the frame's hover test found it
        typeof(Dialog).GetField("m_hoverWidget", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(dialog, dialog.Other);
        // Releases the pointer one unit inside Other's corner. With the hover set to Other, focus
        // moves there and Field's Deactivate runs exactly once.
        dialog.OnPointerUp(0, new BoundingBox(false, dialog.Other.X + 1f, dialog.Other.Y + 1f, 0L, dialog.Other.X + 1f, dialog.Other.Y + 1f));
        Assert.True(dialog.IsFocused(dialog.Other));
        Assert.Equal(1, dialog.Field.Deactivations);
        Assert.Equal(0, dialog.Other.Deactivations);
    }

    [Fact]
    public void APickerWithNoValueYetIgnoresActivation()
    {
        ChoicePicker picker = new ChoicePicker(new ControlData(100f, 80f));
        // A fresh picker has no value yet; activating it must leave SelectedValue null rather than
        // throwing.
        picker.OnActivated();
        Assert.Null(picker.SelectedValue);
    }

    [Fact]
    public void ConsoleRunsTheCommandTypedOnItsLine()
    {
        int resets = 0;
        DefaultLayout layout = new DefaultLayout();
        // The line typed below is in capitals and uses "res", so it matches only if case is
        // ignored and the bracketed part may be left off.
        layout.AddCommand(new CommandMatcher(new string[] { "progress", "res[et]" }, "Reset progress",
            new CommandMatcher.NoArgHandler(() => resets++), true));
        DebugConsole console = new DebugConsole(layout.FontId, layout.FontSize, layout.LineSpacing, layout.Commands);
        Show(console);
        foreach (char c in "PROGRESS res")
        {
            console.OnCharTyped(c);
        }
        Press(FixedControl.Key_Return);
        // The second Return must not run the command again, so the count stays at one.
        Press(FixedControl.Key_Return);
        Assert.Equal(1, resets);
    }
}
