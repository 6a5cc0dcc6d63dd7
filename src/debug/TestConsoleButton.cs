/*
 * Instantiates the test console prefab from Resources and parents it under the object named
 * Canvas.
 */
using UnityEngine;

public class TestConsoleButton : MonoBehaviour
{
	public void ButtonClick_ShowConsole()
	{
		GameObject console = Instantiate(Resources.Load("Console/TestConsole")) as GameObject;
		console.transform.SetParent(GameObject.Find("Canvas").transform, false);
	}
}
