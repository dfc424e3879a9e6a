/*
 * Holds per-component settings for derived classes: a name, caption and numeric id, audio volumes,
 * horizontal padding, stick dead zone, font id, size and line spacing, plus a list of command
 * matchers. The constructor gives every setting a default, and each property is a plain get/set
 * with no range checks. Matchers are appended with AddCommand and read back internally through
 * Commands.
 */
using System.Collections.Generic;

abstract class ComponentBase
{
    public ComponentBase(string name, string caption, uint id)
    {
        this.Name = name;
        this.Caption = caption;
        this.Id = id;
        this.SfxVolume = 100;
        this.MusicVolume = 80;
        this.PaddingX = 50;
        this.StickDeadZone = 20;
        // FontId starts equal to the id passed in rather than a fixed default; setting Id later
        // does not change it.
        this.FontId = id;
        this.FontSize = 6.5f;
        this.LineSpacing = 2.5f;
    }

    public string Name
    {
        get
        {
            return this.name;
        }
        set
        {
            this.name = value;
        }
    }

    public string Caption
    {
        get
        {
            return this.caption;
        }
        set
        {
            this.caption = value;
        }
    }

    public uint Id
    {
        get
        {
            return this.id;
        }
        set
        {
            this.id = value;
        }
    }

    public int SfxVolume
    {
        get
        {
            return this.sfxVolume;
        }
        set
        {
            this.sfxVolume = value;
        }
    }

    public int MusicVolume
    {
        get
        {
            return this.musicVolume;
        }
        set
        {
            this.musicVolume = value;
        }
    }

    public int PaddingX
    {
        get
        {
            return this.paddingX;
        }
        set
        {
            this.paddingX = value;
        }
    }

    public int StickDeadZone
    {
        get
        {
            return this.stickDeadZone;
        }
        set
        {
            this.stickDeadZone = value;
        }
    }

    public uint FontId
    {
        get
        {
            return this.fontId;
        }
        set
        {
            this.fontId = value;
        }
    }

    public float FontSize
    {
        get
        {
            return this.fontSize;
        }
        set
        {
            this.fontSize = value;
        }
    }

    public float LineSpacing
    {
        get
        {
            return this.lineSpacing;
        }
        set
        {
            this.lineSpacing = value;
        }
    }

    /// <summary>
    /// Appends in call order without checking for null or duplicates, so the same matcher can be
    /// stored twice.
    /// </summary>
    public void AddCommand(CommandMatcher command)
    {
        this.commands.Add(command);
    }

    /// <summary>
    /// Returns the backing list itself, not a copy, so internal callers that add to or remove from
    /// it change this component's commands directly.
    /// </summary>
    internal List<CommandMatcher> Commands
    {
        get
        {
            return this.commands;
        }
    }

    private string name;
    private string caption;
    private uint id;
    private int sfxVolume;
    private int musicVolume;
    private int paddingX;
    private int stickDeadZone;
    private uint fontId;
    private float fontSize;
    private float lineSpacing;
    private List<CommandMatcher> commands = new List<CommandMatcher>();
}
