/*
 * Writes a LevelMap as an indented XML document: a root element with the map's own values as
 * attributes, then the items of the connectors, links and entities. Each component writes its
 * items through SetValue and the raw XmlWriter. Numbers use the invariant culture, and floats use
 * the round-trip format, so MapFileReader parses back the same values.
 */
using System.Globalization;
using System.IO;
using System.Xml;

/// <summary>
/// Writes a map file (see MapFileReader): the root element with the map's own values, then the
/// items of the connectors, the links and the entities.
/// </summary>
internal class MapFileWriter : ElementWriter
{
    /// <summary>
    /// MapFileReader reads with these same constants, so changing one changes both sides of the
    /// format.
    /// </summary>
    internal const string RootName = "map";
    internal const string NameKey = "name";
    internal const string OrderKey = "order";
    internal const string StartAngleKey = "time";
    internal const string GoldKey = "goldthreshold";
    internal const string SilverKey = "silverthreshold";
    internal const string BronzeKey = "bronzethreshold";

    private XmlWriter xml;

    public MapFileWriter(StreamWriter writer)
    {
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Indent = true;
        xml = XmlWriter.Create(writer, settings);
    }

    public void WriteMap(LevelMap map, IMapComponent connectors, IMapComponent links, IMapComponent entities)
    {
        xml.WriteStartDocument();
        xml.WriteStartElement(RootName);
        SetValue(NameKey, map.Name);
        xml.WriteAttributeString(OrderKey, map.Order.ToString(CultureInfo.InvariantCulture));
        SetValue(StartAngleKey, map.StartAngle);
        SetValue(GoldKey, map.GoldThreshold);
        SetValue(SilverKey, map.SilverThreshold);
        SetValue(BronzeKey, map.BronzeThreshold);
        // The root attributes must be written before this, since XmlWriter cannot add attributes
        // to an element once a child has started.
        connectors.SaveItems(this, xml);
        links.SaveItems(this, xml);
        entities.SaveItems(this, xml);
        xml.WriteEndElement();
        xml.WriteEndDocument();
        // Flush pushes the output into the StreamWriter, which this method leaves open.
        xml.Flush();
    }

    public void SetValue(string name, string value)
    {
        xml.WriteAttributeString(name, value);
    }

    public void SetValue(string name, float value)
    {
        xml.WriteAttributeString(name, value.ToString("R", CultureInfo.InvariantCulture));
    }

    public void SetValue(string name, bool value)
    {
        xml.WriteAttributeString(name, value.ToString());
    }
}
