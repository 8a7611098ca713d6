using System;
using System.Globalization;
using System.Xml.Linq;

/// <summary>
/// Flat key/value store kept as the attributes of one XML element, e.g.
/// &lt;KeyValues Task_TypeKey="1" CurrentGold="500" /&gt;. Values are written culture-invariant
/// (doubles in round-trip form), so the text reads back the same anywhere. Keys must be XML names.
/// </summary>
public class SimpleXMLKeyValueExporter
{
	const string mcRootName = "KeyValues";

	XElement mRoot;

	/// <summary>
	/// Writer. The flag is always true in the game: keys are stored as attributes.
	/// </summary>
	public SimpleXMLKeyValueExporter(bool asAttributes)
	{
		mRoot = new XElement(mcRootName);
	}

	/// <summary>
	/// Reader. Throws on text that is not XML; callers catch it and drop the data.
	/// </summary>
	public SimpleXMLKeyValueExporter(string xml, bool asAttributes)
	{
		mRoot = XElement.Parse(xml);
	}

	/// <summary>
	/// One line with no '#', since task documents are joined with '#'.
	/// </summary>
	public string ToXML()
	{
		return mRoot.ToString(SaveOptions.DisableFormatting);
	}

	// ____________________________________________________________________________
	// Read: a missing key gives the default; a value that does not parse throws.

	string Read(string key)
	{
		XAttribute attribute = mRoot.Attribute(key);
		return attribute == null ? null : attribute.Value;
	}

	public int ReadInt(string key, int defaultValue)
	{
		string value = Read(key);
		return value == null ? defaultValue : int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
	}

	public long ReadLong(string key, long defaultValue)
	{
		string value = Read(key);
		return value == null ? defaultValue : long.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
	}

	public double ReadDouble(string key, double defaultValue)
	{
		string value = Read(key);
		return value == null ? defaultValue : double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
	}

	public bool ReadBool(string key, bool defaultValue)
	{
		string value = Read(key);
		return value == null ? defaultValue : bool.Parse(value);
	}

	// ____________________________________________________________________________
	// Write: a key written twice keeps the last value.

	void Write(string key, string value)
	{
		mRoot.SetAttributeValue(key, value);
	}

	public void WriteInt(string key, int value)
	{
		Write(key, value.ToString(CultureInfo.InvariantCulture));
	}

	public void WriteLong(string key, long value)
	{
		Write(key, value.ToString(CultureInfo.InvariantCulture));
	}

	public void WriteDouble(string key, double value)
	{
		Write(key, value.ToString("R", CultureInfo.InvariantCulture));
	}

	public void WriteBool(string key, bool value)
	{
		Write(key, value ? "true" : "false");
	}
}
