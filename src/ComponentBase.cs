using System.Collections.Generic;

abstract class ComponentBase
{
    public ComponentBase(string name, string caption, uint id)
    {
        this.Name = name;
        this.Caption = caption;
        this.Id = id;
        this.Width = 100;
        this.Height = 80;
        this.PaddingX = 50;
        this.PaddingY = 20;
        this.GroupId = id;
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

    public int Width
    {
        get
        {
            return this.width;
        }
        set
        {
            this.width = value;
        }
    }

    public int Height
    {
        get
        {
            return this.height;
        }
        set
        {
            this.height = value;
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

    public int PaddingY
    {
        get
        {
            return this.paddingY;
        }
        set
        {
            this.paddingY = value;
        }
    }

    public uint GroupId
    {
        get
        {
            return this.groupId;
        }
        set
        {
            this.groupId = value;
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

    public void AddCommand(CommandMatcher child)
    {
        this.children.Add(child);
    }

    internal List<CommandMatcher> Children
    {
        get
        {
            return this.children;
        }
    }

    private string name;
    private string caption;
    private uint id;
    private int width;
    private int height;
    private int paddingX;
    private int paddingY;
    private uint groupId;
    private float fontSize;
    private float lineSpacing;
    private List<CommandMatcher> children = new List<CommandMatcher>();
}
