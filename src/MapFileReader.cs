/*
 * Parses a map file into an XmlDocument and fills a LevelMap from it. The root element's
 * attributes give the map's name, order, start angle and medal thresholds, and each child element
 * becomes one connector, link or object entity, chosen by the element's name. While reading,
 * current points at the element being read, and the Get methods read attributes from it, so each
 * item constructor given this reader reads its values from its own element. A missing attribute
 * gives the default value, and a malformed number or boolean throws.
 */
using System.Globalization;
using System.IO;
using System.Xml;

/// <summary>
/// Reads a map file: an XML root element holding the map's own values, with one child element per
/// map item, named by the item's Label, its values as attributes and its key as text.
/// </summary>
internal class MapFileReader : ElementReader
{
    private LevelMap.MapStorageLocations location;
    private XmlDocument document = new XmlDocument();
    /// <summary>
    /// The element the Get methods read; ReadInto sets it to the root, then to each child in turn.
    /// </summary>
    private XmlElement current;

    public MapFileReader(LevelMap.MapStorageLocations location, StreamReader reader)
    {
        this.location = location;
        // The whole file is parsed here, so a malformed file throws from the constructor.
        document.Load(reader);
    }

    public void ReadInto(LevelMap map, bool loadXPSM)
    {
        current = document.DocumentElement;
        map.Name = GetString(MapFileWriter.NameKey);
        map.Order = GetInt(MapFileWriter.OrderKey);
        map.StartAngle = GetFloat(MapFileWriter.StartAngleKey);
        map.GoldThreshold = GetFloat(MapFileWriter.GoldKey);
        map.SilverThreshold = GetFloat(MapFileWriter.SilverKey);
        map.BronzeThreshold = GetFloat(MapFileWriter.BronzeKey);

        foreach (XmlNode node in document.DocumentElement.ChildNodes)
        {
            // Text, comment and other non-element nodes give null here and are skipped.
            current = node as XmlElement;
            if (current != null)
            {
                // The trimmed inner text becomes the key the map stores the item under.
                ReadItem(map, current.Name, current.InnerText.Trim());
            }
        }
        // The revision is taken from map.SumRevisions once every item has been added.
        map.Revision = map.SumRevisions();
    }

    private void ReadItem(LevelMap map, string label, string key)
    {
        // Any unrecognised element name throws InvalidEntityException, so a single unknown item
        // stops the whole load.
        if (label == StringTable.Get(19152))
            map.AddConnector(key, new Wire(map, this));
        else if (label == StringTable.Get(19137))
            map.AddConnector(key, new Switch(map, this));
        else if (label == StringTable.Get(19479))
            map.AddConnector(key, new Switch2(map, this));
        else if (label == StringTable.Get(19689))
            map.AddLink(key, new TimedSwitch(map, this));
        else if (label == StringTable.Get(20152))
            map.AddLink(key, new ColorTintZone(map, this));
        else if (label == StringTable.Get(19017))
            map.AddObjectEntity(key, new TextLabel(map, this));
        else if (label == StringTable.Get(19338))
            map.AddObjectEntity(key, new MedalMarker(map, this, location));
        else if (label == StringTable.Get(19626))
            map.AddObjectEntity(key, new SignalConverter(map, this));
        else if (label == StringTable.Get(19467))
            map.AddObjectEntity(key, new SignalCounter(map, this));
        else if (label == StringTable.Get(20276))
            map.AddObjectEntity(key, new MapWarpPortal(map, this, location));
        else if (label == "dxTimer")
            map.AddObjectEntity(key, new DelayedSwitch(map, this));
        else if (label == "dwTargetRange")
            map.AddObjectEntity(key, new ResetDelaySwitch(map, this));
        else if (label == "dyTheme")
            map.AddObjectEntity(key, new ColorBand(map, this));
        else
            throw new InvalidEntityException(label);
    }

    public string GetString(string name, string defaultValue = "")
    {
        XmlAttribute attribute = current.Attributes[name];
        return attribute == null ? defaultValue : attribute.Value;
    }

    public int GetInt(string name, int defaultValue = 0)
    {
        XmlAttribute attribute = current.Attributes[name];
        // Parsed with the invariant culture to match the writer, so 1.5 is read the same in every
        // locale.
        return attribute == null ? defaultValue : int.Parse(attribute.Value, CultureInfo.InvariantCulture);
    }

    public float GetFloat(string name, float defaultValue = 0f)
    {
        XmlAttribute attribute = current.Attributes[name];
        return attribute == null ? defaultValue : float.Parse(attribute.Value, CultureInfo.InvariantCulture);
    }

    public bool GetBool(string name, bool defaultValue = false)
    {
        XmlAttribute attribute = current.Attributes[name];
        // bool.Parse ignores case, so it reads the True and False that bool.ToString writes.
        return attribute == null ? defaultValue : bool.Parse(attribute.Value);
    }
}
