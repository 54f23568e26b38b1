/*
 * Sets up and switches the level's panels. Awake hides the success, fail and pause panels and
 * publishes the component as Instance. Pausing hides the hideOnPause objects and shows the pause
 * panel, and resuming reverses both. Success or fail hide the same objects and show their own
 * panel. Each frame it also shows the loading panel while an ad is showing.
 */
using System.Collections.Generic;
using UnityEngine;

/// NOTE: Remember, the Instance will be null if its GameObject isn't active.
public class LevelUIManager : UIManager
{
	[SerializeField] List<GameObject> hideOnPause;
	[SerializeField] GameObject pausePanel, levelSuccessPanel, levelFailPanel, inGameUiContainer;
	
	public Transform InGameUiContainer => inGameUiContainer.transform;

	public static LevelUIManager Instance { get; protected set; }

	void Awake()
	{
		if (levelSuccessPanel == null)
			Debug.LogError("levelSuccessPanel should not be null !");
		if (levelFailPanel == null)
			Debug.LogError("levelFailPanel should not be null !");
		if (pausePanel == null)
			Debug.LogError("PausePanel should not be null !");

		levelSuccessPanel.SetActive(false);
		levelFailPanel.SetActive(false);
		pausePanel.SetActive(false);

		Instance = this;
	}

	public void PauseGame()
	{
		PauseManager.Pause();
		pausePanel.SetActive(true);

		foreach (var item in hideOnPause)
			item.SetActive(false);
	}

	public void ResumeGame()
	{
		pausePanel.SetActive(false);

		foreach (var item in hideOnPause)
			item.SetActive(true);

		PauseManager.Resume();
	}

	public void LevelSuccess()
	{
		foreach (var item in hideOnPause)
			item.SetActive(false);
		levelSuccessPanel.SetActive(true);
	}

	public void LevelFail()
	{
		foreach (var item in hideOnPause)
			item.SetActive(false);
		levelFailPanel.SetActive(true);
	}

	public override void OnEnable()
	{
		base.OnEnable();
		// Subscribing here and unsubscribing in OnDisable means the event reaches this manager
		// only while it is enabled.
		EventManager.levelSuccessEvent += LevelSuccess;
	}

	public override void OnDisable()
	{
		base.OnDisable();
		EventManager.levelSuccessEvent -= LevelSuccess;
	}

	protected override void Update()
	{
		base.Update();

		// HasInstance is checked first, so frames with no AdsBehaviour skip the IsShowing check.
		if (GameSingleton<AdsBehaviour>.HasInstance && GameSingleton<AdsBehaviour>.Instance.IsShowing)
		{
			loadingPanel.gameObject.SetActive(true);
		}
	}
}
