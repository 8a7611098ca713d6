// Stand-in for NGUI's controls: UIButton (click list, isEnabled), UIToggle (value and its change list), UIInput (text).
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
}

public class UIButtonColor : UIWidgetContainer
{
}

public class UIButton : UIButtonColor
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	/// <summary>
	/// Follows the component's enabled flag, which the game sets to lock the button.
	/// </summary>
	public bool isEnabled
	{
		get { return enabled; }
		set { enabled = value; }
	}

	/// <summary>
	/// A click: runs the onClick list when the button is enabled and active.
	/// </summary>
	public void OnClick()
	{
		if(!isActiveAndEnabled)
			return;
		UIButton prev = current;
		current = this;
		EventDelegate.Execute(onClick);
		current = prev;
	}
}

public class UIToggle : UIWidgetContainer
{
	public static UIToggle current;

	public bool startsActive;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mValue;

	/// <summary>
	/// Setting a different value runs the onChange list, with current pointing at this toggle.
	/// </summary>
	public bool value
	{
		get { return mValue; }
		set
		{
			if(mValue == value)
				return;
			mValue = value;
			UIToggle prev = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = prev;
		}
	}

	/// <summary>
	/// A click: flips the value when the toggle is enabled and active.
	/// </summary>
	public void OnClick()
	{
		if(isActiveAndEnabled)
			value = !value;
	}
}

public class UIInput : MonoBehaviour
{
	string mText = "";

	public string defaultText = "";
	public UILabel label;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; if (label != null) label.text = mText; }
	}

	public string value
	{
		get { return text; }
		set { text = value; }
	}
}
