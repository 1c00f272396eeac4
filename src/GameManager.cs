using UnityEngine;
using UGAT;
using ZenveNex.AppData;
using ZenveNex.NetMessage;



public class GameManager : MonoBehaviour {
}
