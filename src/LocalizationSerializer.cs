/*
 * Turns a string-to-string dictionary into XML and back. It goes through a List<TextItem>, because
 * XmlSerializer writes a list of key/text objects, not a Dictionary.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;


public class LocalizationSerializer
{
    public LocalizationSerializer()
    {
    }

    public static string Serialize(Dictionary<string,string> dictionary)
    {
        string result;
        var serializer = new XmlSerializer(typeof(List<TextItem>));

        using (var writer = new StringWriter())
        {
            serializer.Serialize(writer, Convert(dictionary));
            result = writer.ToString();
        }

        return result;
    }

    public static Dictionary<string,string> Deserialize(string xml)
    {
        Dictionary<string,string> result;
        var serialize = new XmlSerializer(typeof(List<TextItem>));

        using (var reader = new StringReader(xml))
        {
            result = Convert(serialize.Deserialize(reader) as List<TextItem>);
        }

        return result;
    }

    private static Dictionary<string,string> Convert(List<TextItem> list)
    {
        var result = new Dictionary<string,string>();
        foreach (var item in list)
        {
            // Add throws on a repeated key, so XML holding a duplicate key fails to deserialize.
            result.Add(item.key,item.text);
        }

        return result;
    }

    private static List<TextItem> Convert(Dictionary<string,string> dictionary)
    {
        var result = new List<TextItem>();
        // Item order follows the dictionary's enumeration order, which Dictionary does not
        // guarantee.
        foreach (var key in dictionary.Keys)
        {
            result.Add(new TextItem()
                {
                    key=key,
                    text=dictionary[key]
                });
        }

        return result;
    }
}
