/// <summary>
/// The raw fields of one input line; toString joins them with no separator.
/// </summary>
public class ProvinceRowData
{
    public string[] items = new string[3];

    public string toString()
    {
        return items[0] + items[1] + items[2];
    }

}
