/*
 * Runs a countdown popup. Show reveals the buttons and, one second later, enables Update, which
 * slides the indicator bar across popupTime seconds and then calls GameScript.GameOver and Hide,
 * unless the popup was hidden first. The video button appears only while per-game counters stay
 * below their limits, the app isn't in review and an ad is available. Both counters reset on the
 * game start event.
 */
using UnityEngine;
using System.Collections;

public class GameOverPopup : MonoBehaviour 
{
	public GuiAnim[] elements;
	public GuiAnim buttonForCoin;
	public GuiAnim buttonForVideo;
	public Transform indicatorBar;

	private Vector3 indicatorBarStart;
	private Vector3 indicatorBarEnd;
	float factor;
	float currentTime;
	public float popupTime = 3f;
	private int showCounter;
	private int freeVideoUseCounter;

	[HideInInspector]
	public int videoSaveInOneGameCount = 1;
	[HideInInspector]
	public int videoSaveMaxTry = 2;

	public Transform bgIndicatorParent;

	public bool allowSaveMeButtons;
	
	public GameObject buttonExitObj;

	public bool show;

	private DeviceOrientation currentDeviceOrientation;

	private void Start()
	{
		// Start also disables the component, so Update runs only after the countdown coroutine
		// enables it.
		indicatorBarStart = indicatorBar.localPosition;
		indicatorBarEnd = indicatorBarStart;
		indicatorBarEnd.x = 18.2f;
		UpdateIndicatorScale();
		GameScript.Instance.OnDeviceOrientationChange += UpdateIndicatorScale;
		GameScript.Instance.OnGameStart += GameStart;
		enabled = false;
	}

	private void GameStart()
	{
		showCounter = 0;
		freeVideoUseCounter = 0;
	}

	public void UsedSaveMeVideo()
	{
		freeVideoUseCounter++;
	}

	private void UpdateIndicatorScale()
	{
		bgIndicatorParent.localScale = new Vector3(1f + GalmeLorLibrary.ScreenProportiesNormalizedFactor2 * 0.35f, 1f, 1f);
	}
	
	public void Show()
	{
		show = true;
		allowSaveMeButtons = true;
		currentTime = 0;
		factor = 0f;
		indicatorBar.localPosition = indicatorBarStart;
		for(int i = 0; i < elements.Length; i++)
		{
			elements[i].Show();
		}
		buttonForCoin.Show();
		
		bool showVideoButton = true;
		if(showCounter >= videoSaveMaxTry) 
		{ 
			showVideoButton = false; 
		}
		if(freeVideoUseCounter >= videoSaveInOneGameCount) 
		{ 
			showVideoButton = false; 
		}
		if(PluginManager.IsInReview())
		{
			showVideoButton = false;
		}
		if(!PluginsBinding.Instance.IsAnyVideoAdAvaileable("GAME"))
		{
			showVideoButton = false;
		}
		if(showVideoButton)
		{
			buttonForVideo.Show();
		}
		
		DimmerAnim.Instance.Show();

		// Stopping by name first restarts the one-second delay when Show is called again; the
		// string form is needed for StopCoroutine(string) to find it.
		StopCoroutine("StartCounterCor");
		StartCoroutine("StartCounterCor");
	}

	private IEnumerator StartCounterCor()
	{
		yield return new WaitForSeconds(1f);
		enabled = true;
		SoundManager.Instance.Stop(SoundManager.Sound.jungleAmbient);
		SoundManager.Instance.Play(SoundManager.Sound.countdown);
	}

	private void Update()
	{
		if(Time.timeScale == 0f) { return; }
		
		currentTime += Time.deltaTime;
		// With popupTime 3, after 1.5 seconds the factor is 0.5 and the bar sits halfway to x
		// 18.2.
		factor = currentTime/popupTime;
		if(factor < 1f)
		{
			indicatorBar.localPosition = Vector3.Lerp(indicatorBarStart, indicatorBarEnd, factor);
		}
		else
		{
			GameScript.Instance.GameOver();
			Hide();
		}
	}

	public void Hide()
	{
		if(show)
		{
			// Counts only hides of a visible popup; with videoSaveMaxTry 2, the video button is
			// withheld from the third showing in a game.
			showCounter++;
		}
		show = false;
		allowSaveMeButtons = true;
		StopCoroutine("StartCounterCor");
		enabled = false;
		for(int i = 0; i < elements.Length; i++)
		{
			elements[i].Hide();
		}
		buttonForCoin.Hide();
		buttonForVideo.Hide();

		DimmerAnim.Instance.Hide();

		SoundManager.Instance.Stop(SoundManager.Sound.countdown);

	}
}
