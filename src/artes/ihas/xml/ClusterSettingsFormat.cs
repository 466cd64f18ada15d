/*
 * Converts a name/value collection to and from a settings XML document whose root element holds
 * self-closing setting elements with name and value attributes. format writes the header, the
 * opening root tag, one line per setting and the closing tag into one string. Both public parse
 * overloads wrap their input in an XmlTextReader and share the private reader loop, which
 * validates structure and collects the pairs.
 */
namespace com.daltenor.artes.ihas.xml
{

	using System;
	using StringBuilder = System.Text.StringBuilder;
	using Stream = System.IO.Stream;
	using StringReader = System.IO.StringReader;
	using NameValueCollection = System.Collections.Specialized.NameValueCollection;
	using XmlException = System.Xml.XmlException;
	using XmlNodeType = System.Xml.XmlNodeType;
	using XmlTextReader = System.Xml.XmlTextReader;
	using ArtesException = com.daltenor.artes.ihap.ArtesException;

	/// <summary>
	/// /artes/settings - formatter used for both the URL and the KEY_CLUSTER_SETTINGS_FILE.
	/// 
	/// <?xml version="1.0" encoding="UTF-8"?>
	/// <settings>
	///   <setting name="" value="" />
	///   <setting name="" value="" />
	/// </settings>
	/// </summary>
	internal class ClusterSettingsFormat
	{

	  public virtual string format(NameValueCollection settings, bool fullFormat)
	  {
		// Build the opening tag
		StringBuilder result = new StringBuilder();
		result.Append(XmlFormatConstants.XML_HEADER);
		result.Append(XmlFormatConstants.CR_LF);
		result.Append(XmlFormatConstants.START_TAG);
		result.Append(XmlFormatConstants.TAG_SETTINGS);
		result.Append(XmlFormatConstants.END_TAG);
		result.Append(XmlFormatConstants.CR_LF);
		// For a key holding several values, NameValueCollection.Get returns them joined by commas,
		// so they are written as one value attribute.
		foreach (object key in settings.Keys)
		{
		  createSetting(result, (string) key, settings.Get((string) key), fullFormat);
		}

		// Build the closing tag
		result.Append(XmlFormatConstants.START_TAG);
		result.Append(XmlFormatConstants.SLASH);
		result.Append(XmlFormatConstants.TAG_SETTINGS);
		result.Append(XmlFormatConstants.END_TAG);

		return result.ToString();
	  }

	  /// <summary>
	  /// Attributes are added through XmlFormatHelper; the element is self-closed with a slash and
	  /// ends with a line break.
	  /// </summary>
	  private void createSetting(StringBuilder result, string key, string value, bool fullFormat)
	  {
		result.Append(XmlFormatConstants.START_TAG);
		result.Append(XmlFormatConstants.TAG_SETTING);
		XmlFormatHelper.addAttributeValue(result, XmlFormatConstants.ATT_NAME, key);
		XmlFormatHelper.addAttributeValue(result, XmlFormatConstants.ATT_VALUE, value);
		result.Append(XmlFormatConstants.SLASH);
		result.Append(XmlFormatConstants.END_TAG);
		result.Append(XmlFormatConstants.CR_LF);
	  }

	  public virtual NameValueCollection parse(Stream stream)
	  {
		XmlTextReader reader = new XmlTextReader(stream);
		return parse(reader);
	  }

	  public virtual NameValueCollection parse(string source)
	  {
		XmlTextReader reader = new XmlTextReader(new StringReader(source));
		return parse(reader);
	  }

	  /// <summary>
	  /// The first element must be the settings root; each later element must be a setting with
	  /// both a name and a value attribute, or an XmlException is raised. Any error, these
	  /// included, is rethrown as an ArtesException wrapping it, and the reader is closed either
	  /// way. Input without elements gives an empty collection.
	  /// </summary>
	  private NameValueCollection parse(XmlTextReader reader)
	  {
		NameValueCollection settings = new NameValueCollection();
		bool first = true;
		// A null resolver stops the reader from loading external resources such as DTDs.
		reader.XmlResolver = null;
		try
		{
		  while (reader.Read())
		  {
			System.Xml.XmlNodeType nodeType = reader.NodeType;
			// End tags, text, comments and the declaration are skipped, so element nesting is not
			// checked.
			if (nodeType != XmlNodeType.Element)
			{
			  continue;
			}
			if (first)
			{
			  // read first opening tag
			  first = false;
			  if (!reader.Name.Equals(com.daltenor.artes.ihas.xml.XmlFormatConstants.TAG_SETTINGS))
			  {
				throw new XmlException("Missing tag '" + com.daltenor.artes.ihas.xml.XmlFormatConstants.TAG_SETTINGS + "'");
			  }
			  continue;
			}
			else
			{
			  // read a setting
			  if (reader.Name.Equals(com.daltenor.artes.ihas.xml.XmlFormatConstants.TAG_SETTING))
			  {
				string name = reader.GetAttribute(com.daltenor.artes.ihas.xml.XmlFormatConstants.ATT_NAME);
				if (name == null)
				{
				  throw new XmlException("Missing attribute '" + com.daltenor.artes.ihas.xml.XmlFormatConstants.ATT_NAME + "'");
				}
				string value = reader.GetAttribute(com.daltenor.artes.ihas.xml.XmlFormatConstants.ATT_VALUE);
				if (value == null)
				{
				  throw new XmlException("Missing attribute '" + com.daltenor.artes.ihas.xml.XmlFormatConstants.ATT_VALUE + "'");
				}
				// Add appends rather than replaces, so a repeated name keeps every value under one
				// key.
				settings.Add(name, value);
				continue;
			  }
			  else
			  {
				throw new XmlException("Unexpected tag '" + reader.Name + "'");
			  }
			}
		  }
		} catch (Exception e)
		{
		throw new ArtesException("Unable to parse domain settings", e);
	  }
		finally
		{
		  reader.Close();
		}
		return settings;
	  }
	}
}
