/*
 * Tag record serialized by MessagePack with member names as keys.
 */
using MessagePack;

[MessagePackObject(true)]
public class TagInfo
{
    public string _id;
    public int priority;
    public string name;
}
