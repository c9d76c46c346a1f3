using UnityEngine;

/// <summary>
/// Marks an Animator of the character (an outfit part) that keeps its own speed when the run
/// speed changes.
/// </summary>
public class CharacterOutfit : MonoBehaviour
{
}
