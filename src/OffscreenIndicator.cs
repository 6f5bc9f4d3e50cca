using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tracks four kinds of world objects, each list paired by index with its own indicator array.
/// Every frame it pins each indicator to the screen edge nearest its object.
/// </summary>
public class OffscreenIndicator : MonoBehaviour {

	//Offscreen Enemy attributes
    [SerializeField]
    private RectTransform[] EnemyIndicator;
	/// <summary>
	/// target[i] drives EnemyIndicator[i]. The array must hold at least as many entries as targets
	/// tracked at once, or the index lookups throw.
	/// </summary>
	[SerializeField]
	private List<Transform> target = new List<Transform>();
	
	//Coin attributes
    [SerializeField]
    private RectTransform[] _coinIndicator;
	[SerializeField]
	private List<Transform> _coin = new List<Transform>();

	//Offscreen Power attributes
    [SerializeField]
    private RectTransform[] _powerIndicator;
	[SerializeField]
	private List<Transform> _power = new List<Transform>();

	//Offscreen Booster Attributes
    [SerializeField]
    private RectTransform[] _boosterIndicator;
	[SerializeField]
	private List<Transform> _booster = new List<Transform>();

    [SerializeField]
    private Transform center;
	private Vector3 screenPos;
	private Camera camera;
	/// <summary>
	/// Set in Awake. Registrations made before this object wakes are skipped by callers that check
	/// for null.
	/// </summary>
	public static OffscreenIndicator instance;

	private void Awake()
	{
		instance = this;
	}
//  make sure that each indicator has matching index with added target 

    // Use this for initialization
    void Start () {
		// Camera.main is read once here, so a camera swapped in later is not followed.
		camera = Camera.main;
	}

	/// <summary>
	/// Empties the lists and hides every indicator, which Update would no longer move.
	/// </summary>
	public void ClearAll()
	{
		target.Clear();
		_coin.Clear();
		_power.Clear();
		_booster.Clear();
		foreach (RectTransform[] indicators in new[] { EnemyIndicator, _coinIndicator, _powerIndicator, _boosterIndicator })
		{
			foreach (RectTransform indicator in indicators)
			{
				indicator.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// List.Add allows duplicates, so the same transform added twice takes two indicator slots.
	/// </summary>
	public void AddEnemy(Transform enemy)
	{
		target.Add(enemy);
		int index = target.Count-1;

		//Hide Previous Offscreen Enemy
        for (int i = 0; i < EnemyIndicator.Length; i++) {
			EnemyIndicator[i].gameObject.SetActive(false);
		}

		for (int i = 0; i < target.Count; i++){
			// An inactive target keeps its slot, but its indicator stays hidden. Update still
			// moves it.
			if(target[i].gameObject.activeInHierarchy){
				EnemyIndicator[i].gameObject.SetActive(true);
			}
		}
	}

    //When a missile disappears, the indicator would disapperas as well
	public void RemoveEnemy(Transform enemy)
	{
		// On an empty list the indicators are left as they are. A transform that was never added
		// still triggers the full visibility pass below.
		if(target.Count == 0)
        {
			return;
        }

		// Removes only the first match, and later entries move down one index.
		target.Remove(enemy);

        //Hide Previous Offscreen Enemy
        for (int i = 0; i < EnemyIndicator.Length; i++) {
			EnemyIndicator[i].gameObject.SetActive(false);
		}

		for (int i = 0; i < target.Count; i++){
			if(target[i].gameObject.activeInHierarchy){
				EnemyIndicator[i].gameObject.SetActive(true);
			}
		}
	}
	
	//Methods for coin indicator

	public void AddCoin(Transform coin)
	{
		// Same index pairing as enemies: _coin[i] drives _coinIndicator[i].
		_coin.Add(coin);
		int index = _coin.Count-1;

		//Hide Previous Offscreen Coin Indicator
		for (int i = 0; i < _coinIndicator.Length; i++)
		{
			_coinIndicator[i].gameObject.SetActive(false);
		}

		//Then make only the current visible coin indicator active
		for (int i = 0; i < _coin.Count; i++)
		{
			if(_coin[i].gameObject.activeInHierarchy)
			{
				_coinIndicator[i].gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Same rules as RemoveEnemy: an empty list returns early, and only the first match is removed.
	/// </summary>
	public void RemoveCoin(Transform coin)
	{
		if(_coin.Count == 0)
        {
			return;
        }

		_coin.Remove(coin);

		//Hide Previous Offscreen Coin Indicator
		for (int i = 0; i < _coinIndicator.Length; i++)
		{
			_coinIndicator[i].gameObject.SetActive(false);
		}

		//Then make only the current visible coin indicator active
		for (int i = 0; i < _coin.Count; i++)
		{
			if(_coin[i].gameObject.activeInHierarchy)
			{
				_coinIndicator[i].gameObject.SetActive(true);
			}
		}
	}

	//Methods for Power Indicator
	public void AddPower(Transform power)
	{
		// _power[i] drives _powerIndicator[i], so the array must cover the most power-ups tracked
		// at once.
		_power.Add(power);
		int index = _power.Count-1;

		//Hide Previous Offscreen Powerup Indicator
		for (int i = 0; i < _powerIndicator.Length; i++)
		{
			_powerIndicator[i].gameObject.SetActive(false);
		}

		//Then make only the current visible powerup indicator active
		for (int i = 0; i < _power.Count; i++)
		{
			if(_power[i].gameObject.activeInHierarchy)
			{
				_powerIndicator[i].gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Same rules as RemoveEnemy: an empty list returns early, and only the first match is removed.
	/// </summary>
	public void RemovePower(Transform power)
	{
		if(_power.Count == 0)
        {
			return;
        }

		_power.Remove(power);

		//Hide Previous Offscreen Powerup Indicator
		for (int i = 0; i < _powerIndicator.Length; i++)
		{
			_powerIndicator[i].gameObject.SetActive(false);
		}

		//Then make only the current visible Powerup indicator active
		for (int i = 0; i < _power.Count; i++)
		{
			if(_power[i].gameObject.activeInHierarchy)
			{
				_powerIndicator[i].gameObject.SetActive(true);
			}
		}
	}

	//Methods for booster indicator
	public void AddBooster(Transform booster)
	{
		// _booster[i] drives _boosterIndicator[i], so the array must cover the most boosters
		// tracked at once.
		_booster.Add(booster);
		int index = _booster.Count-1;

		//Hide Previous Booster Indicator
		for (int i = 0; i < _boosterIndicator.Length; i++)
		{
			_boosterIndicator[i].gameObject.SetActive(false);
		}

		//Then make only the current visible Booster indicator active
		for (int i = 0; i < _booster.Count; i++)
		{
			if(_booster[i].gameObject.activeInHierarchy)
			{
				_boosterIndicator[i].gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Same rules as RemoveEnemy: an empty list returns early, and only the first match is removed.
	/// </summary>
	public void RemoveBooster(Transform booster)
	{
		if(_booster.Count == 0)
        {
			return;
        }

		_booster.Remove(booster);

		//Hide Previous Booster Indicator
		for (int i = 0; i < _boosterIndicator.Length; i++)
		{
			_boosterIndicator[i].gameObject.SetActive(false);
		}

		//Then make only the current visible booster indicator active
		for (int i = 0; i < _booster.Count; i++)
		{
			if(_booster[i].gameObject.activeInHierarchy)
			{
				_boosterIndicator[i].gameObject.SetActive(true);
			}
		}
	}

	// Update is called once per frame
	void Update () {
		//Methods to updates off screen enemy indicator
		if(target.Count>0){
			
			// Viewport coordinates run 0..1 across the visible screen. Anything outside that range
			// is off-screen.
			for (int i = 0; i < target.Count; i++) {
				screenPos = camera.WorldToViewportPoint(target[i].position);
				// Corners are tested first so an object beyond two edges pins to the corner. For
				// example, (-0.2, 1.5) anchors at (0,1), top-left.
				if(screenPos.x < 0 && screenPos.y < 0){
					EnemyIndicator[i].anchorMax = new Vector2(0,0); EnemyIndicator[i].anchorMin = new Vector2(0,0);
				} else if(screenPos.x > 1 && screenPos.y < 0){
					EnemyIndicator[i].anchorMax = new Vector2(1,0); EnemyIndicator[i].anchorMin = new Vector2(1,0);
				} else if(screenPos.x > 1 && screenPos.y > 1){
					EnemyIndicator[i].anchorMax = new Vector2(1,1); EnemyIndicator[i].anchorMin = new Vector2(1,1);
				} else if(screenPos.x < 0 && screenPos.y > 1){
					EnemyIndicator[i].anchorMax = new Vector2(0,1); EnemyIndicator[i].anchorMin = new Vector2(0,1);
				} else if(screenPos.x < 0){
					// On a single edge one axis is clamped and the other follows the object. For
					// example, (1.4, 0.3) anchors at (1, 0.3), the right edge at 30% height.
					EnemyIndicator[i].anchorMax = new Vector2(0,screenPos.y); EnemyIndicator[i].anchorMin = new Vector2(0,screenPos.y);
				} else if(screenPos.x > 1){
					EnemyIndicator[i].anchorMax = new Vector2(1,screenPos.y); EnemyIndicator[i].anchorMin = new Vector2(1,screenPos.y);
				} else if(screenPos.y < 0){
					EnemyIndicator[i].anchorMax = new Vector2(screenPos.x,0); EnemyIndicator[i].anchorMin = new Vector2(screenPos.x,0);
				} else if(screenPos.y > 1){
					// An anchor of 2 on both axes lies outside the parent rect's 0..1 range. The
					// indicator is moved off view rather than deactivated.
					EnemyIndicator[i].anchorMax = new Vector2(screenPos.x,1); EnemyIndicator[i].anchorMin = new Vector2(screenPos.x,1);
				} else {
					//Disable the Offscreen Enemy Indicator when it's on the visible range of the camera
					EnemyIndicator[i].anchorMax = new Vector2(2,2); EnemyIndicator[i].anchorMin = new Vector2(2,2);
				}
				//This code will make the center of the image whereever the anchor position is and point the red arrow towards the enemy
				EnemyIndicator[i].transform.up = center.position - EnemyIndicator[i].transform.position ;
			}
		}

		//Methods to update Offscreen Coin indicator
		if(_coin.Count > 0)
		{
			// Same edge placement as the enemy loop, with the same corner-first order.
			for (int i = 0; i < _coin.Count; i++) {
				screenPos = camera.WorldToViewportPoint(_coin[i].position);
				if(screenPos.x < 0 && screenPos.y < 0){
					_coinIndicator[i].anchorMax = new Vector2(0,0); 
					_coinIndicator[i].anchorMin = new Vector2(0,0);
				} else if(screenPos.x > 1 && screenPos.y < 0){
					_coinIndicator[i].anchorMax = new Vector2(1,0); 
					_coinIndicator[i].anchorMin = new Vector2(1,0);
				} else if(screenPos.x > 1 && screenPos.y > 1){
					_coinIndicator[i].anchorMax = new Vector2(1,1); 
					_coinIndicator[i].anchorMin = new Vector2(1,1);
				} else if(screenPos.x < 0 && screenPos.y > 1){
					_coinIndicator[i].anchorMax = new Vector2(0,1); 
					_coinIndicator[i].anchorMin = new Vector2(0,1);
				} else if(screenPos.x < 0){
					_coinIndicator[i].anchorMax = new Vector2(0,screenPos.y); 
					_coinIndicator[i].anchorMin = new Vector2(0,screenPos.y);
				} else if(screenPos.x > 1){
					_coinIndicator[i].anchorMax = new Vector2(1,screenPos.y); 
					_coinIndicator[i].anchorMin = new Vector2(1,screenPos.y);
				} else if(screenPos.y < 0){
					_coinIndicator[i].anchorMax = new Vector2(screenPos.x,0);
					_coinIndicator[i].anchorMin = new Vector2(screenPos.x,0);
				} else if(screenPos.y > 1){
					_coinIndicator[i].anchorMax = new Vector2(screenPos.x,1);
					_coinIndicator[i].anchorMin = new Vector2(screenPos.x,1);
				} else {
					//Disable the Offscreen Coin Indicator when it's on the visible range of the camera
					_coinIndicator[i].anchorMax = new Vector2(2,2); _coinIndicator[i].anchorMin = new Vector2(2,2);
				}
				//This code will make the center of the image whereever the anchor position is and point the arrow towards the coin
				_coinIndicator[i].transform.up = center.position - _coinIndicator[i].transform.position;
			}
		}

		//Methods to updates off screen power up indicator
		if(_power.Count>0){
			
			// Same edge placement as the enemy loop, with the same corner-first order.
			for (int i = 0; i < _power.Count; i++) {
				screenPos = camera.WorldToViewportPoint(_power[i].position);
				if(screenPos.x < 0 && screenPos.y < 0){
					_powerIndicator[i].anchorMax = new Vector2(0,0); _powerIndicator[i].anchorMin = new Vector2(0,0);
				} else if(screenPos.x > 1 && screenPos.y < 0){
					_powerIndicator[i].anchorMax = new Vector2(1,0); _powerIndicator[i].anchorMin = new Vector2(1,0);
				} else if(screenPos.x > 1 && screenPos.y > 1){
					_powerIndicator[i].anchorMax = new Vector2(1,1); _powerIndicator[i].anchorMin = new Vector2(1,1);
				} else if(screenPos.x < 0 && screenPos.y > 1){
					_powerIndicator[i].anchorMax = new Vector2(0,1); _powerIndicator[i].anchorMin = new Vector2(0,1);
				} else if(screenPos.x < 0){
					_powerIndicator[i].anchorMax = new Vector2(0,screenPos.y); _powerIndicator[i].anchorMin = new Vector2(0,screenPos.y);
				} else if(screenPos.x > 1){
					_powerIndicator[i].anchorMax = new Vector2(1,screenPos.y); _powerIndicator[i].anchorMin = new Vector2(1,screenPos.y);
				} else if(screenPos.y < 0){
					_powerIndicator[i].anchorMax = new Vector2(screenPos.x,0); _powerIndicator[i].anchorMin = new Vector2(screenPos.x,0);
				} else if(screenPos.y > 1){
					_powerIndicator[i].anchorMax = new Vector2(screenPos.x,1); _powerIndicator[i].anchorMin = new Vector2(screenPos.x,1);
				} else {
					//Disable the Offscreen Powerup Indicator when it's on the visible range of the camera
					_powerIndicator[i].anchorMax = new Vector2(2,2); _powerIndicator[i].anchorMin = new Vector2(2,2);
				}
				//This code will make the center of the image whereever the anchor position is and point the arrow towards the powerup
				_powerIndicator[i].transform.up = center.position - _powerIndicator[i].transform.position ;
			}
		}

		/* The following code is for updating the Booster Indicator */
		if(_booster.Count>0)
		{
			// Same edge placement as the enemy loop, with the same corner-first order.
			for (int i = 0; i < _booster.Count; i++) {
				screenPos = camera.WorldToViewportPoint(_booster[i].position);
				if(screenPos.x < 0 && screenPos.y < 0){
					_boosterIndicator[i].anchorMax = new Vector2(0,0); _boosterIndicator[i].anchorMin = new Vector2(0,0);
				} else if(screenPos.x > 1 && screenPos.y < 0){
					_boosterIndicator[i].anchorMax = new Vector2(1,0); _boosterIndicator[i].anchorMin = new Vector2(1,0);
				} else if(screenPos.x > 1 && screenPos.y > 1){
					_boosterIndicator[i].anchorMax = new Vector2(1,1); _boosterIndicator[i].anchorMin = new Vector2(1,1);
				} else if(screenPos.x < 0 && screenPos.y > 1){
					_boosterIndicator[i].anchorMax = new Vector2(0,1); _boosterIndicator[i].anchorMin = new Vector2(0,1);
				} else if(screenPos.x < 0){
					_boosterIndicator[i].anchorMax = new Vector2(0,screenPos.y); _boosterIndicator[i].anchorMin = new Vector2(0,screenPos.y);
				} else if(screenPos.x > 1){
					_boosterIndicator[i].anchorMax = new Vector2(1,screenPos.y); _boosterIndicator[i].anchorMin = new Vector2(1,screenPos.y);
				} else if(screenPos.y < 0){
					_boosterIndicator[i].anchorMax = new Vector2(screenPos.x,0); _boosterIndicator[i].anchorMin = new Vector2(screenPos.x,0);
				} else if(screenPos.y > 1){
					_boosterIndicator[i].anchorMax = new Vector2(screenPos.x,1); _boosterIndicator[i].anchorMin = new Vector2(screenPos.x,1);
				} else {
					//Disable the Offscreen Booster Indicator when it's on the visible range of the camera
					_boosterIndicator[i].anchorMax = new Vector2(2,2); _boosterIndicator[i].anchorMin = new Vector2(2,2);
				}
				//This code will make the center of the image whereever the anchor position is and point the arrow towards the booster
				_boosterIndicator[i].transform.up = center.position - _boosterIndicator[i].transform.position ;
			}
		}
	}
}
