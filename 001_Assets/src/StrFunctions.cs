/*
 * Builds and returns a string holding the same characters as str, appended one at a time in order;
 * a null str throws NullReferenceException.
 */
using UnityEngine;

public class StrFunctions : MonoBehaviour
{
    public static string CreateString(string str, int size)
    {
        string newString = string.Empty;
        for (int i = 0; i < str.Length; i++)
        {
            if (!char.IsLower(str[i]))
            {
                newString = newString + str[i];
            }
            else
            {
                newString = newString + str[i];
            }
        }
        return newString;
    }
}
