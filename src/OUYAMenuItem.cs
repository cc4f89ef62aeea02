using UnityEngine;

/// <summary>
/// One entry of a menu set. While its set is shown and it is highlighted it takes the menu input:
/// Submit runs its button, Up/Left and Down/Right move the highlight.
/// </summary>
public class OUYAMenuItem : MonoBehaviour
{
	public OUYAMenuSet menuSet;

	public string buttonName;

	public bool highlighted;

	public int inputWait;

	bool setActiveLastFrame = false;

	void Update ()
	{
		// A set that has just opened takes no input, so the press that opened it does nothing
		// more.
		if (menuSet.activeMenu && highlighted)
		{
			if (inputWait > 0)
			{
				inputWait --;
			}
			else if (setActiveLastFrame)
			{
				if (Sinput.GetButtonDown("Submit"))
				{
					menuSet.ButtonAction(buttonName);
				}
				else if (Sinput.GetButtonDown("Up") || Sinput.GetButtonDown("Left"))
				{
					MoveHighlight(-1);
				}
				else if (Sinput.GetButtonDown("Down") || Sinput.GetButtonDown("Right"))
				{
					MoveHighlight(1);
				}
			}
		}

		setActiveLastFrame = menuSet.activeMenu;
	}

	void MoveHighlight (int step)
	{
		int index = menuSet.menuItems.IndexOf(this) + step;

		if (index >= 0 && index < menuSet.menuItems.Count)
		{
			highlighted = false;
			menuSet.menuItems[index].highlighted = true;
			// One press moves one step: the next item waits out this frame's press.
			menuSet.menuItems[index].inputWait = 2;
		}
	}
}
