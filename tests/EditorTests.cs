using System.Globalization;
using System.Threading;
using Xunit;

public class EditorTests
{
    private static readonly HudOverlayRenderer view = new HudOverlayRenderer(false);

    // a pointer drag from (x1, y1) to (x2, y2), as the editor screen hands it to a tool
    private static BoundingBox Drag(float x1, float y1, float x2, float y2)
    {
        return new BoundingBox(true, x1, y1, 0, x2, y2);
    }

    private static uint CountAll(EditableLevelMap map)
    {
        map.SelectAll();
        uint count = map.SelectedCount;
        map.ClearSelection();
        return count;
    }

    private static EditableLevelMap MapWithWires(params float[] heights)
    {
        EditableLevelMap map = new EditableLevelMap();
        foreach (float y in heights)
        {
            new IconPainter.SaveIcon(24f, 0f).Place(view, map, Drag(0f, y, 50f, y));
        }
        map.ClearSelection();
        return map;
    }

    [Fact]
    public void PlacedWireIsUndoneAndRedone()
    {
        EditableLevelMap map = new EditableLevelMap();
        new IconPainter.SaveIcon(24f, 0f).Place(view, map, Drag(0f, 0f, 50f, 20f));
        Wire wire = (Wire)map.PropertyTarget;
        Assert.Equal(50f, wire.start.X);
        Assert.Equal(0f, wire.end.X);

        map.Undo();
        Assert.Equal(0u, CountAll(map));
        Assert.Same(map, map.PropertyTarget);
        map.Redo();
        Assert.Equal(1u, CountAll(map));
        Assert.True(map.IsDirty);
    }

    [Fact]
    public void EveryPlacingToolPlacesUndoably()
    {
        IconPainter.IconBase[] tools =
        {
            new IconPainter.SaveIcon(24f, 0f), new IconPainter.DeleteIcon(24f, 0f), new IconPainter.CopyIcon(24f, 0f),
            new IconPainter.HighlightIcon(24f, 0f), new IconPainter.StorageIcon(24f, 0f, LevelMap.MapStorageLocations.DocumentStorage),
            new IconPainter.LogIcon(24f, 0f),
            new IconPainter.CrossIcon(24f, 0f), new IconPainter.LockIcon(24f, 0f), new IconPainter.SignalIcon(24f, 0f),
            new IconPainter.SwitchIcon(24f, 0f), new IconPainter.GateIcon(24f, 0f), new IconPainter.ToggleBarIcon(24f, 0f),
        };
        EditableLevelMap map = new EditableLevelMap();
        for (int index = 0; index < tools.Length; index++)
        {
            tools[index].Place(view, map, Drag(0f, index * 100f, 50f, index * 100f + 40f));
            Assert.Equal(1u, map.SelectedCount);
        }
        Assert.Equal((uint)tools.Length, CountAll(map));
        foreach (IconPainter.IconBase tool in tools)
        {
            map.Undo();
        }
        Assert.Equal(0u, CountAll(map));
    }

    [Fact]
    public void TheToolInUseIsTheSelectedItemOfTheSelectedGroup()
    {
        IconControl toolbar = new IconControl(IconControl.IconStyle.Top, 48f);
        IconPainter.ForwardingIcon selectGroup = new IconPainter.ForwardingIcon(0f);
        IconPainter.ForwardingIcon editGroup = new IconPainter.ForwardingIcon(24f);
        toolbar.AddChild(selectGroup);
        toolbar.AddChild(editGroup);
        IconPainter.IconBase selectTool = new IconPainter.ModifierIcon(24f, 0f, SelectMode.Replace);
        IconPainter.IconBase wireTool = new IconPainter.SaveIcon(24f, 24f);
        selectGroup.AddChild(selectTool);
        editGroup.AddChild(wireTool);
        editGroup.Select();
        selectTool.Select();
        wireTool.Select();

        EditableLevelMap map = new EditableLevelMap();
        IconPainter.IIconRenderer tool = selectGroup.ActiveGroup as IconPainter.IIconRenderer;
        tool.Place(view, map, Drag(0f, 0f, 50f, 0f));
        Assert.Equal(1u, CountAll(map));
        selectGroup.Select();
        Assert.Same(selectGroup, editGroup.ActiveGroup);
    }

    [Fact]
    public void ANewChangeDropsTheRedoAndAnEmptyUndoDoesNothing()
    {
        EditableLevelMap map = MapWithWires(0f);
        map.Undo();
        map.Undo();
        new IconPainter.SaveIcon(24f, 0f).Place(view, map, Drag(0f, 50f, 50f, 50f));
        map.Redo();
        Assert.Equal(1u, CountAll(map));
    }

    [Fact]
    public void RectangleSelectsThenADragMovesAndDeleteRemoves()
    {
        EditableLevelMap map = MapWithWires(0f, 100f);
        map.ApplySelection(view, Drag(-10f, -10f, 60f, 10f), SelectMode.Replace);
        Assert.Equal(1u, map.SelectedCount);
        Assert.Equal(0f, ((Wire)map.PropertyTarget).start.Y);

        map.ApplySelection(view, Drag(25f, 0f, 25f, 30f), SelectMode.Replace);
        Wire moved = (Wire)map.PropertyTarget;
        Assert.Equal(30f, moved.start.Y);
        Assert.Equal(30f, moved.end.Y);

        map.DeleteSelected();
        Assert.Equal(0u, map.SelectedCount);
        Assert.Equal(1u, CountAll(map));
        map.Undo();
        map.Undo();
        Assert.Equal(0f, ((Wire)map.PropertyTarget).start.Y);
        Assert.Equal(2u, CountAll(map));
    }

    [Fact]
    public void ClicksSelectInTheFourModes()
    {
        EditableLevelMap map = MapWithWires(0f, 100f);
        map.ApplySelection(view, Drag(25f, 0f, 25f, 0f), SelectMode.Replace);
        map.ApplySelection(view, Drag(25f, 100f, 25f, 100f), SelectMode.Add);
        Assert.Equal(2u, map.SelectedCount);
        map.ApplySelection(view, Drag(25f, 100f, 25f, 100f), SelectMode.Toggle);
        Assert.Equal(1u, map.SelectedCount);
        map.ApplySelection(view, Drag(25f, 100f, 25f, 100f), SelectMode.Toggle);
        Assert.Equal(2u, map.SelectedCount);
        map.ApplySelection(view, Drag(25f, 0f, 25f, 0f), SelectMode.Remove);
        Assert.Equal(100f, ((Wire)map.PropertyTarget).start.Y);
        map.ApplySelection(view, Drag(25f, 50f, 25f, 50f), SelectMode.Replace);
        Assert.Equal(0u, map.SelectedCount);
    }

    [Fact]
    public void PropertyChangedInTheGridIsRecordedAndUndone()
    {
        EditableLevelMap map = MapWithWires(0f);
        map.SelectAll();
        StatusGauge.LevelBar editor = new StatusGauge.LevelBar(0f, 0f, 50f, 8f);
        editor.BindProperty(map.PropertyTarget, typeof(Wire).GetProperty("OffsetX"));
        editor.SetContent("20");
        Assert.True(editor.TryCommit());
        Assert.Equal(20f, ((Wire)map.PropertyTarget).OffsetX);

        map.Undo();
        Assert.Equal(-50f, ((Wire)map.PropertyTarget).OffsetX);
        map.Redo();
        Assert.Equal(20f, ((Wire)map.PropertyTarget).OffsetX);
    }

    [Fact]
    public void AFloatTypedWithAPointIsKeptUnderACommaCulture()
    {
        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            EditableLevelMap map = MapWithWires(0f);
            map.SelectAll();
            StatusGauge.LevelBar editor = new StatusGauge.LevelBar(0f, 0f, 50f, 8f);
            editor.BindProperty(map.PropertyTarget, typeof(Wire).GetProperty("OffsetX"));
            editor.SetContent("2.5");
            Assert.True(editor.TryCommit());
            Assert.Equal(2.5f, ((Wire)map.PropertyTarget).OffsetX);
            editor.Deactivate();
            Assert.Equal("2.5", editor.Content);
        }
        finally
        {
            Thread.CurrentThread.CurrentCulture = culture;
        }
    }
}
