/*
 * Skin picker popup. On each opening it highlights the current skin, shows its preview and puts
 * lock overlays on unowned skins. Any skin can be previewed, but only owned ones are applied.
 */
using UnityEngine; 

public class SkinDialog : MonoBehaviour 
{ 
	public SkinItem[] items;
	
	bool isActive = false;

	public TweenScale tweenScale;
	public TweenAlpha tweenAlpha;
	
	public CameraMovement camera;

	public GameObject[] monsterObj;
	public GameObject[] monsterLockObj;

	int selectKey;

	void Start()
	{
	}
	
	void Update()
	{
		// OnDisable clears isActive, so the first Update after every re-enable runs OnActivate
		// once.
		if(!isActive)
		{
			isActive = true;
			OnActivate();
		}
	}
	
	void OnActivate()
	{
		selectKey = PlayerInfo.GetSkin();
		
		OnRefresh(selectKey);

		tweenAlpha.Reset();
		tweenAlpha.Play(true);
	}
	
	void OnRefresh(int _key)
	{
		for(int i=0; i<items.Length; i++)
		{
			items[i].OnSelect(i==_key);
		}
		
		// monsterObj and monsterLockObj are indexed up to items.Length, so each needs at least as
		// many entries.
		for(int i=0; i<items.Length; i++)
		{
			monsterObj[i].gameObject.SetActive(i==_key);
			monsterLockObj[i].gameObject.SetActive(!PlayerInfo.IsSkinHaved(i));
		}
	}

	public void GoReview()
	{
		Application.OpenURL("market://details?id=com.example.monstercracker");
		// Grants skin 1, then OnActivate refreshes the dialog so its lock overlay disappears.
		PlayerInfo.PurchaseSkin(1);
		OnActivate();
	}
	
	void OnDisable()
	{
		isActive = false;
		
		// Collapses the scale to zero and restarts the grow tween for the next opening.
		tweenScale.transform.localScale = new Vector3(0f, 0f, 1f);
		tweenScale.Reset();
		tweenScale.Play(true);
	}
	
	public void OnQuitPopup()
	{
		tweenAlpha.Play(false);
		camera.OnQuitPopup();
	}
	
	public void OnSelect(GameObject obj)
	{
		SkinItem temp = obj.transform.parent.GetComponent<SkinItem>();
		selectKey = temp.key;

		OnRefresh(selectKey);

		// An unowned skin is previewed and highlighted but not applied.
		if(PlayerInfo.IsSkinHaved(selectKey))
			PlayerInfo.SetSkin(selectKey);
	}
} 
