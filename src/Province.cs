/// <summary>
/// One region with its id, display name and parent id. toString returns "id:…, name:…, parent:…".
/// </summary>
public class Province
{
    public int id;
    public int parentId;
    public string name;

    public Province(int id, string name, int parentId)
    {
        this.id = id;
        this.parentId = parentId;
        this.name = name;
    }

    public string toString()
    {
        return string.Format("id:{0}, name:{1}, parent:{2}",id ,name ,parentId);
    }
}
