/*
 * An entry in the sort list that holds its byte value and check mark object. Setting optionName
 * also writes the text into optionText.
 */
using UnityEngine;
using UnityEngine.UI;

public class SortOption : ButtonBase
{
	public Text optionText;
	public byte option;
	public GameObject CheckMark;
	private string _optionName;
	
	public string optionName
	{
		get
		{
			return _optionName;
		}
		set
		{
			_optionName = value;
			optionText.text = _optionName;
		}
	}
}
