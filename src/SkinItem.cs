using UnityEngine; 

/// <summary>
/// One skin of the skin dialog; its button is a child, so SkinDialog finds the item as the
/// button's parent.
/// </summary>
public class SkinItem : MonoBehaviour 
{ 
	public int key;
	public GameObject selectMark;

	public void OnSelect(bool _state)
	{
		selectMark.SetActive(_state);
	}
} 
