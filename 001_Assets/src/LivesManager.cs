/*
 * Changes the life count in Logic.life, shows it on the hearts display and saves it; the add
 * methods also record a lives date, and main stays null until Start runs.
 */
using UnityEngine;

public class LivesManager : MonoBehaviour {
	public static LivesManager main; //For simplicity
	
	// Use this for initialization
	void Start () {
		Debug.Log("LivesManager object : "+this.name);
		main = this;
	}

	public void AddLife() {
		Debug.Log ("AddLife");
		Logic.life++;
		Game.instance.guiController.HeartsController.setHealth(Logic.life);
		
		SaveManager.SaveLivesCount(Logic.life);
		
		SaveManager.SetLifesDate();
	}

	public void AddLives(int count) {
		Debug.Log ("AddLives");
		Logic.life += count;
		Game.instance.guiController.HeartsController.setHealth(Logic.life);
		
		SaveManager.SaveLivesCount(Logic.life);
		
		SaveManager.SetLifesDate();
	}

	public void SetLifesCount(int count)
	{
		Debug.Log ("SetLifesCount");
		// Applies count only while the current count is below 9; the current value is saved either
		// way.
		if(Logic.life < 9)
		{
			Logic.life = count;
			Game.instance.guiController.HeartsController.setHealth(Logic.life);
		}
		SaveManager.SaveLivesCount(Logic.life);
	}
}
