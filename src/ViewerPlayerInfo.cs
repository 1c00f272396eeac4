using MessagePack;

namespace RalrerioProj.POSA2.Protocol
{
    /// <summary>
    /// A player in a machine's room (a viewer, or the one playing): name and picture.
    /// </summary>
    [MessagePackObject(true)]
    public class ViewerPlayerInfo
    {
        public string name;
        public string headUrl;
    }
}
