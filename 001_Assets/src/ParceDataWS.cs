/*
 * Holds static leaderboard state shared with other code: a list of ranked users and the player's
 * place, starting at 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParceDataWS : MonoBehaviour
{
    private static UserRank user;
    public static int userPlace = 0;

    public static List<UserRank> users = new List<UserRank>();

    void Start()
    {

    }

    void Update()
    {
    }

    public static void InitUsers()
    {
    }
}
