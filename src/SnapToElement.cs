using UnityEngine;

public class snapToElement : MonoBehaviour
{

}
