/*
 * Holds one ranking entry's name, picture, country, Facebook id and score.
 */
using UnityEngine;

public class RankingUser : MonoBehaviour 
{

	public string name;

	public string picture;

	public string country;

	public long facebookId;

	public long score;

}
