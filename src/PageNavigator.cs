/*
 * Pages a list of label strings across a fixed set of radio-button tiles, with previous and next
 * labels placed left and right of the tiles. offset is the index of the first label shown. Refresh
 * writes labels[offset + i] into tile i, hides tiles past the end, and enables each arrow only
 * when earlier or later labels exist. Activating an arrow, or pressing left or right on any tile,
 * moves one page and focuses the first tile.
 */
using System;
using System.Collections.Generic;

class PageNavigator
{
    public PageNavigator(StaticLabel previous, StaticLabel next, RadioButton[] tiles)
    {
        this.previousButton = previous;
        this.nextButton = next;
        this.previousButton.Activated += new Entity.EntityHandler(this.OnPrevious);
        this.nextButton.Activated += new Entity.EntityHandler(this.OnNext);
        foreach (RadioButton tile in tiles)
        {
            this.buttons.Add(tile);
            tile.LeftPressed += new Entity.EntityHandler(this.OnPrevious);
            tile.RightPressed += new Entity.EntityHandler(this.OnNext);
        }
        {
            // The height runs from the top of the first tile to the bottom of the last, and both
            // arrows are centred on it. For example, tiles at y 100 and 160 of height 40 give a
            // height of 100, so an arrow 20 high sits at y 140. At least one tile is required.
            float height = tiles[tiles.Length - 1].PosY + tiles[tiles.Length - 1].SizeY - tiles[0].PosY;
            this.previousButton.SetPosition(tiles[0].PosX - this.previousButton.SizeX, tiles[0].PosY + (height - this.previousButton.SizeY) / 2f);
            this.nextButton.SetPosition(tiles[0].PosX + tiles[0].SizeX, tiles[0].PosY + (height - this.nextButton.SizeY) / 2f);
        }
    }

    /// <summary>
    /// Returns to page zero and clears the tiles' group selection.
    /// </summary>
    public void ClearLabels()
    {
        this.labels = new List<string>();
        this.offset = 0;
        this.Refresh(true);
    }

    /// <summary>
    /// Adding labels keeps the current offset and selection and only updates tile texts and arrow
    /// states.
    /// </summary>
    public void AddLabel(string label)
    {
        this.labels.Add(label);
        this.Refresh(false);
    }

    public void AddLabels(List<string> newLabels)
    {
        foreach (string label in newLabels)
            this.labels.Add(label);
        this.Refresh(false);
    }

    public void SetLabels(List<string> newLabels)
    {
        this.ClearLabels();
        this.AddLabels(newLabels);
    }

    private void Refresh(bool resetSelection)
    {
        if (resetSelection)
            this.buttons[0].ClearGroupSelection();
        for (int index = 0; index < this.buttons.Count; ++index)
        {
            int labelIndex = this.offset + index;
            if (labelIndex >= 0 && labelIndex < this.labels.Count)
            {
                this.buttons[index].SetText(this.labels[labelIndex]);
                this.buttons[index].IsVisible = true;
            }
            else
            {
                this.buttons[index].SetText("");
                this.buttons[index].IsVisible = false;
            }
        }
        this.previousButton.IsEnabled = this.offset > 0;
        this.nextButton.IsEnabled = this.offset + this.buttons.Count < this.labels.Count;
    }

    private void OnPrevious(Entity sender)
    {
        if (!this.previousButton.IsEnabled)
            return;
        // Clamped so that stepping back from a partial first page lands on 0; e.g. with 5 tiles,
        // offset 3 becomes 0.
        this.offset -= this.buttons.Count;
        if (this.offset < 0)
            this.offset = 0;
        this.Refresh(true);
        // Focus goes to the first tile through the sender's owner, so the sender must have one.
        sender.Owner.SetFocus(this.buttons[0], false);
    }

    private void OnNext(Entity sender)
    {
        if (!this.nextButton.IsEnabled)
            return;
        // No upper clamp is applied; OnNext only proceeds when Refresh enabled nextButton, meaning
        // at least one label lies beyond the current page.
        this.offset += this.buttons.Count;
        this.Refresh(true);
        sender.Owner.SetFocus(this.buttons[0], false);
    }

    private StaticLabel previousButton;
    private StaticLabel nextButton;
    private List<RadioButton> buttons = new List<RadioButton>();
    private List<string> labels = new List<string>();
    private int offset;
}
