// Stand-in for the Sinput input library: a fixed default set of controls, each bound to keys,
// mouse buttons or mouse axes read through UnityEngine.Input. No rebinding.
using System.Collections.Generic;
using UnityEngine;

public static class Sinput
{
	/// <summary>
	/// One binding: a key or mouse button (negative for the minus side of an axis), or a mouse axis.
	/// </summary>
	public class DeviceInput
	{
		public string key;
		public bool negative;
		public string mouseAxis;

		public string GetDisplayName ()
		{
			return key ?? mouseAxis;
		}

		public float Value ()
		{
			if (mouseAxis != null)
			{
				return Input.GetAxis(mouseAxis);
			}
			return Input.GetKey(key) ? (negative ? -1 : 1) : 0;
		}
	}

	public class Control
	{
		public string name;
		public List<DeviceInput> inputs = new List<DeviceInput>();
	}

	public static Control[] controls = {
		Bind("Horizontal", "d", "-a"),
		Bind("Vertical", "w", "-s"),
		Bind("Look Horizontal", "Mouse X", "l", "-j"),
		Bind("Look Vertical", "Mouse Y", "i", "-k"),
		Bind("Zoom", "Mouse ScrollWheel", "e", "-q"),
		Bind("Reset Zoom", "mouse 2", "z"),
		Bind("Pause", "escape", "p"),
		Bind("Cover Eyes", "space", "c"),
		Bind("Rewind", "mouse 1", "r"),
		Bind("Submit", "return"),
		Bind("Cancel", "backspace"),
		Bind("Up", "up", "w"),
		Bind("Down", "down", "s"),
		Bind("Left", "left", "a"),
		Bind("Right", "right", "d"),
	};

	// "Mouse ..." names a mouse axis; a leading "-" the minus side of an axis.
	static Control Bind (string name, params string[] bindings)
	{
		Control c = new Control();
		c.name = name;
		foreach (string b in bindings)
		{
			DeviceInput i = new DeviceInput();
			if (b.StartsWith("Mouse "))
			{
				i.mouseAxis = b;
			}
			else
			{
				i.negative = b.StartsWith("-");
				i.key = b.TrimStart('-');
			}
			c.inputs.Add(i);
		}
		return c;
	}

	static Control Find (string controlName)
	{
		return System.Array.Find(controls, c => c.name == controlName);
	}

	public static float GetAxis (string controlName)
	{
		float value = 0;
		foreach (DeviceInput i in Find(controlName).inputs)
		{
			value += i.Value();
		}
		return value;
	}

	public static bool GetButton (string controlName)
	{
		return Find(controlName).inputs.Exists(i => i.key != null && Input.GetKey(i.key));
	}

	public static bool GetButtonDown (string controlName)
	{
		return Find(controlName).inputs.Exists(i => i.key != null && Input.GetKeyDown(i.key));
	}

	/// <summary>
	/// True when the value comes from keys (a rate, to scale by frame time), false while a mouse
	/// axis moves it.
	/// </summary>
	public static bool PrefersDeltaUse (string controlName)
	{
		return !Find(controlName).inputs.Exists(i => i.mouseAxis != null && Input.GetAxis(i.mouseAxis) != 0);
	}
}
