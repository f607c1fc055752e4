/*
 * Collects button values and, once as many have arrived as debugCode holds, compares them in
 * order. A match unlocks every level button, sends UnlockLastLevel and plays a sound. Either way
 * the buffer is cleared, so entry starts over.
 */
using System.Collections.Generic;
using UnityEngine;
public class DebugSystem : MonoBehaviour
{
	public List<int> debugCode;

	private List<int> buttons;

	private void Start()
	{
		buttons = new List<int>();
	}    

	public void DebugButton(int value)
	{
		buttons.Add(value);

		if(buttons.Count == debugCode.Count)
		{
			if(CheckCode())
			{
				//Unlock all levels
				foreach (UILevelSelectComponent button in FindObjectsOfType<UILevelSelectComponent>())
				{
					button.EnableLevel();
				}
				SendMessage("UnlockLastLevel");

				AudioSystem.instance.PlaySound2D("Plop");
			}

			buttons.Clear();
		}
	}

	bool CheckCode()
	{
		for(int i = 0; i < debugCode.Count; i++)
		{
			if(buttons[i] != debugCode[i])
			{
				return false;
			}
		}

		return true;
	}
}
