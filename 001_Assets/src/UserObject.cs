using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the new leaderboard. Each value set here is shown at once in the row's texts and
/// images.
/// </summary>
public class UserObject : MonoBehaviour
{
	public Text placeText;
	public Text nameText;
	public Text metersText;
	public Image avatar;
	public Image flag;
	/// <summary>
	/// Shown on the player's own row.
	/// </summary>
	public GameObject meHighlight;

	private bool isMe;

	public bool IsMe
	{
		get { return isMe; }
		set
		{
			isMe = value;
			meHighlight.SetActive(value);
		}
	}

	public string Name
	{
		get { return nameText.text; }
		set { nameText.text = value; }
	}

	public string Place
	{
		get { return placeText.text; }
		set { placeText.text = value; }
	}

	public string Meters
	{
		get { return metersText.text; }
		set { metersText.text = value; }
	}

	private string country;

	/// <summary>
	/// The country code; the flag comes from Resources "Flags/&lt;code&gt;".
	/// </summary>
	public string Country
	{
		get { return country; }
		set
		{
			country = value;
			flag.sprite = Resources.Load<Sprite>("Flags/" + value);
		}
	}

	public Sprite Image
	{
		get { return avatar.sprite; }
		set { avatar.sprite = value; }
	}
}
