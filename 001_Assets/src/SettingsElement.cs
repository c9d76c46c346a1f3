/*
 * Tuning row: plus and minus pass this element with +1 or -1 to Settings.onClick, and the setters
 * write a value into valueField.
 */
using UnityEngine;

public class SettingsElement : MonoBehaviour {
	
	public TextMesh valueField;

	public void onPlus()
	{
        Settings.instance.onClick(this, 1);
	}
	
	public void onMinus()
	{
        Settings.instance.onClick(this, -1);
	}

	public void setIntValue(int value)
	{
		valueField.text = value + "";
	}
	
	public void setFloatValue(float value)
	{
		valueField.text = value + "";
	}
}
