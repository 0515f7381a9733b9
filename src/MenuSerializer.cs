using UnityEngine;
using System.IO;
using System.Xml.Serialization;

using Flickball;

/// <summary>
/// Converts MenuItem arrays to and from XML with XmlSerializer over in-memory string readers and
/// writers; MenuBuilder reads its menu through Deserialize.
/// </summary>
public class MenuSerializer {

	public static string Serialize(MenuItem[] menuItems){
		string xml="";
		using(StringWriter textWriter = new StringWriter()){
			XmlSerializer serializer = new XmlSerializer(typeof(MenuItem[]));
			serializer.Serialize(textWriter, menuItems);
			xml= textWriter.ToString();
		}
		return xml;
	}
	
	public static MenuItem[] Deserialize(string xml){
		
		MenuItem[] menuItems;
		using(StringReader textReader = new StringReader(xml)){
			XmlSerializer serializer = new XmlSerializer(typeof(MenuItem[]));
			// XmlSerializer throws on malformed XML; the cast yields null if the result is not a
			// MenuItem array.
			menuItems = serializer.Deserialize(textReader) as MenuItem[];
		}
		return menuItems;
	}
}
