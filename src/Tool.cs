using UnityEngine;

/// <summary>
/// A tool button in the ToolBox. Task names the task it fixes, as the level's task objects are
/// named: Recolor, Vinyl, HeadLights, Tire or Engine.
/// </summary>
public class Tool : MonoBehaviour {

	public string Task;

	public void ToolPressed()
	{
		Transform level = GameObject.Find ("Levels").transform.GetChild (PlayerPrefs.GetInt ("LevelSelected") - 1);
		for (int i = 0; i < level.childCount; i++)
		{
			if (level.GetChild (i).name == Task && level.GetChild (i).gameObject.activeSelf)
			{
				level.GetChild (i).gameObject.SetActive (false);
				GameObject.Find ("ScriptManager").GetComponent<LevelManager> ().TaskDone++;
				GameObject.Find ("ScriptManager").GetComponent<LevelManager> ().TaskChecker ();
				return;
			}
		}
		GameObject.Find ("ScriptManager").GetComponent<MainGameUIManager> ().WrongPickUpButtonPressed ();
	}
}
