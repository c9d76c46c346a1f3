using UnityEngine;

public class LevelUpWindow : MonoBehaviour {

	//текст с белочками
	public TextMesh text;

	/// <summary>
	/// Refreshed on each enable, so reopening shows the current reward, three per level.
	/// </summary>
	void OnEnable()
	{
		//обновляем
		text.text = (3*LevelWindow.LevelUpCount).ToString ();

	}
}
