using UnityEngine;

/// <summary>
/// The persistent object that holds the background music.
/// </summary>
public class BGMObject : MonoBehaviour
{
}
