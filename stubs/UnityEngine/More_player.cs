// Stand-in members of Unity's player that the player-menu and notice scripts use (AudioSource.priority).
namespace UnityEngine
{
    public partial class AudioSource
    {
        public int priority { get; set; } = 128;
    }
}
