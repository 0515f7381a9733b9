/// <summary>
/// Holds one key/text pair in a shape XmlSerializer can write and read.
/// </summary>
public class TextItem
{
    public string key;
    public string text;

    public TextItem()
    {
    }
}
