/*
 * Shows a toggle's state by tinting an Image with enabledColor when on and defaultColor when off.
 * Both colours default to white, so the tint changes only once they are set.
 */
using UnityEngine;
using UnityEngine.UI;

public class FastForwardButton : MonoBehaviour, ToggleButton 
{
	[SerializeField] private Image fastForwardButtonImage;
	[SerializeField] private Color defaultColor = Color.white;
	[SerializeField] private Color enabledColor = Color.white;

	public void SetButtonToggleState(bool isOn)
	{
		if(isOn)
		{
			fastForwardButtonImage.color = enabledColor;
		}
		else
		{
			fastForwardButtonImage.color = defaultColor;
		}
	}

}
