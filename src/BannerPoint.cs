/*
 * Holds a page-dot image and its sprites; RoomActivityBanner uses sprite 1 for the shown page and
 * sprite 0 otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class BannerPoint : MonoBehaviour
{
	[Header("UIImage")]
	public Image pointImg;
	public Sprite[] pointSprite;
	//---------------------------------------------------
	public void setBannerPoint()
	{

	}
	//--------------------------------------------------
}
