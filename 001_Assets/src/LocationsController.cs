using UnityEngine;

public class LocationsController : MonoBehaviour {

	//ссылка на синглтон
	public static LocationsController instance;
	
	//текущий уровень
	public LocationsController.LocationType currentLocation;
	
	//массив локаций с инвентарем и именами сцен
	public MultiDimensionalGameObject[] locationsObjects;
	
	//Enum с локациями и их количество
	public enum LocationType {
		/// <summary>
		/// Enum order must match the order of locationsObjects, since values index that array.
		/// </summary>
		FOREST,
		CAVE,
		CITY,
		CEMETERY,
		UNKNOWN	
	};
	
	[System.Serializable]
	//класс, содержащий игровые объекты конкретной локации
	public class MultiDimensionalGameObject {
		//все игровые объекты при переходе на уровень будут включены или выключены отталкиваясь от property enabled 
		public GameObject[] locationObjects;
	}
	
	
	// Use this for initialization
	void Start () {

		//стартовая инициализация синглтона самим собой
		instance = this;

	}
	
	// Update is called once per frame
	void Update () {
		
		// Number keys 1 to 4 jump straight to each location.
		if(Input.GetKeyDown(KeyCode.Alpha1))
			SetLocation(LocationType.FOREST);
		
		if(Input.GetKeyDown(KeyCode.Alpha2))
			SetLocation(LocationType.CAVE);
		
		if(Input.GetKeyDown(KeyCode.Alpha3))
			SetLocation(LocationType.CITY);
		
		if(Input.GetKeyDown(KeyCode.Alpha4))
			SetLocation(LocationType.CEMETERY);
		

	}

	//метод вызываемый для перехода на какую-либо локацию
	public void SetLocation(LocationType location)
	{
		//отключаем все предасущие объекты для текущкей локации
		foreach(GameObject go in locationsObjects[(int)currentLocation].locationObjects)
			go.SetActive (false);
		
		//активируем все предсуственные объекты новой локации
		foreach(GameObject go in locationsObjects[(int)location].locationObjects)
			go.SetActive (true);

		// Must run before currentLocation is updated, as it compares the old location with the new
		// one.
		if (currentLocation == LocationType.CEMETERY && location == LocationType.FOREST) 
		{
			GooglePlayManager.instance.UnlockAchievementById ("YOUR_ACHIEVEMENT_ID_RETURN_TO_FOREST");
		}
		
		//обновляем текущую локацию
		currentLocation = location;
		
		
		//обновляем позиции перемещения
		if (location == LocationType.CAVE) {
			// Cave uses teleport set 1, city uses 2; forest and cemetery share set 0.
			UIManager.instant.SetTeleportType (1);
		} else 
		if (location == LocationType.CITY) {
			UIManager.instant.SetTeleportType(2);
		
		} else {
			UIManager.instant.SetTeleportType(0);
		}
		
		//зацикленный звук (ветер или улица)
		if(location == LocationType.CITY || location == LocationType.CEMETERY){
			// City and cemetery play the second looping sound; the other locations play the first,
			// and only one is active.
			UIManager.instant.GameplaySound.SetActive(false);
			UIManager.instant.GameplaySound2.SetActive(true);
			if(UIManager.instant.GameplaySound2.GetComponent<AudioSource>()!=null)
				UIManager.instant.GameplaySound2.GetComponent<AudioSource>().volume = 1;
		}else{
			UIManager.instant.GameplaySound.SetActive(true);
			UIManager.instant.GameplaySound2.SetActive(false);
			if(UIManager.instant.GameplaySound.GetComponent<AudioSource>()!=null)
				UIManager.instant.GameplaySound.GetComponent<AudioSource>().volume = 1;
		}

		// Unlocking repeats on every visit to cave or city.
		if (location == LocationType.CAVE) 
		{
			GooglePlayManager.instance.UnlockAchievementById ("YOUR_ACHIEVEMENT_ID_CAVE");
		}
		else if (location == LocationType.CITY) 
		{
			GooglePlayManager.instance.UnlockAchievementById ("YOUR_ACHIEVEMENT_ID_CITY");
		}
	}
}
