/*
 * Writes one attribute into hand-built XML, escaping the value with SecurityElement.Escape so that
 * quotes, ampersands and angle brackets cannot break the markup.
 */
namespace com.daltenor.artes.ihas.xml
{
	using StringBuilder = System.Text.StringBuilder;
	using SecurityElement = System.Security.SecurityElement;

	internal class XmlFormatHelper
	{
		/// <summary>
		/// Appends ' name="value"' with the value XML-escaped.
		/// </summary>
		public static void addAttributeValue(StringBuilder result, string name, string value)
		{
			result.Append(" ");
			result.Append(name);
			result.Append("=\"");
			result.Append(SecurityElement.Escape(value));
			result.Append("\"");
		}
	}
}
