/*
 * Runs the game's menu and in-game UI by switching panel GameObjects on and off, sliding each
 * newly shown panel into view and recording in backAction what the Escape key does next. One
 * instance survives scene loads and subscribes once to GameManager's start, end, continue-offer
 * and resume events, which lead into OnGameStart, GameOver, ShowContinue and ResumeFromContinue.
 * Most screen changes call DisableAll first, then activate one panel, set currentMenu and set
 * backAction. Shop and settings save the previous backAction in menuBackAction so that leaving
 * them restores it. Level data is read from GameManager's per-car arrays, indexed by selectedCar
 * and then by level index.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using TioSdk;

public class GUIController : SingletonBehaviour<GUIController>
{
    /// <summary>
    /// Cached references for one level button, built in Start from a child of levelGrid; stars are
    /// kept sorted by name so list index j is the (j+1)th star.
    /// </summary>
    internal class Level
    {
        public GameObject parent;
        public GameObject lockSprite;
        public UILabel score;
        public List<UISprite> stars = new List<UISprite>();
    }

	private delegate void VoidDelegate();

	/// <summary>
	/// Static, so it outlives scene reloads; the first Awake claims it and any later copy of this
	/// object is destroyed.
	/// </summary>
	private static bool menuCreated = false;

	private UIRoot uiRoot;

	public GameObject panelChooseRide;
	public GameObject panelChooseMode;
	public GameObject panelLevels;
	public GameObject panelSettings;
	public GameObject panelPause;
	public GameObject panelSummary;
	public GameObject panelSummaryFailed;
	public GameObject panelGame;
	public GameObject panelShop;
	public GameObject panelUnlockLevel;
	public GameObject panelAdNotAvailable;
    public GameObject panelContinue;
    public GameObject panelBuyContinue;
    public GameObject[] panelsHelp;
	public GameObject panelMoreGames;

	public GameObject panelTutorial;
	public GameObject panelFirstSteering;
    
    /// <summary>
    /// Panel that LeaveShop and LeaveSettings reactivate, so an Enter method that sets it must run
    /// before either of them; Start guarantees this through EnterChooseRide.
    /// </summary>
    private GameObject currentMenu;
	/// <summary>
	/// Index into panelsHelp of the visible help page; it wraps at both ends.
	/// </summary>
	private int helpIdx = 0;

	[HideInInspector]
	public bool multiplayerGame;

    private List<Level> levels = new List<Level>();
	public UILabel smallLevel;
	public UILabel bigLevel;
	public UILabel summaryBestTime;
	public UILabel summaryTime;
	public UILabel summaryTargetTime;
	public UILabel summaryScore;
	public UILabel summaryLevel;
	public UISprite[] summaryStars;
	public UILabel summaryFailedBestTime;
	public UILabel summaryFailedTargetTime;
	public UILabel summaryFailedLevel;
    public UILabel protectionsFromGameModeLabel;
    public UILabel[] worldRanks;
    public GameObject checkpointTimer;
    public UISprite checkpointTimerAmount;
    public UILabel checkpointAmount;
	public Transform levelGrid;

	[HideInInspector]
	public Timer timer;

	/// <summary>
	/// What Escape runs through Back; null makes Escape do nothing, which several game states rely
	/// on.
	/// </summary>
	private VoidDelegate backAction;
	/// <summary>
	/// Holds the backAction that was active when the shop or settings opened, so the matching Leave
	/// method can put it back.
	/// </summary>
	private VoidDelegate menuBackAction;

	/// <summary>
	/// Tells CloseVideoNotAvailable whether to reopen the buy-continue panel or the unlock-level
	/// panel.
	/// </summary>
	private bool adForContinue;

    public GameObject progressBar;
    public UISprite progressBarValue;
    public UILabel parkingSpeedLabel;
    public UILabel parkingEngineWarning;
    public UILabel parkingAcc;

	private float mDeltaTime;
	
	void Awake()
	{
		// The static guard keeps the GameManager events from being subscribed a second time when a
		// scene holding another copy loads; DestroyImmediate removes that copy before its Start
		// can run.
		if(!menuCreated)
		{
			menuCreated = true;
			DontDestroyOnLoad(gameObject);

			_instance = this;

 			uiRoot = GetComponent<UIRoot>();
			GameManager.OnGameStart += OnGameStart;
			GameManager.OnGameEnd += GameOver;
			GameManager.OnShowContinue += ShowContinue;
			GameManager.OnResumeFromContinue += ResumeFromContinue;
		}
		else
			DestroyImmediate(gameObject);
	}
	
	void Start()
	{ 
		// Every listed panel starts hidden, and each menu becomes visible only through an Enter
		// method.
		DisableAll();

		if(GameManager.instance.inGame)
			DisableProgressBar();

		// Each child of levelGrid is one level button; its second child (index 1) must contain
		// "Label - score", "Lock" and "Stars", and may contain "Door".
		foreach(Transform child in levelGrid)
		{
			var level = new Level();
			level.parent = child.gameObject;
			level.score = child.GetChild(1).FindChild("Label - score").GetComponent<UILabel>(); 
			level.lockSprite = child.GetChild(1).FindChild("Lock").gameObject;
			foreach(Transform star in child.GetChild(1).FindChild("Stars"))
				level.stars.Add(star.GetComponent<UISprite>());
			level.stars.Sort((UISprite x, UISprite y) => {return String.Compare(x.name, y.name); });
			levels.Add(level);
		}
		// After sorting, list index i must match level i in GameManager's arrays, so button names
		// must sort in level order; without zero padding "Level 10" would sort before "Level 2".
		levels.Sort((Level x, Level y) => { return String.Compare(x.parent.name, y.parent.name); });

		EnterChooseRide();
	}

	/// <summary>
	/// Places the panel's "Content" child one screen away in UI units, on the side named by its
	/// PanelAnimation component, then lets the coroutine slide it back to zero; for example a
	/// 1080-pixel-high screen with an adjustment of 1 starts a "top" panel at y = 1080.
	/// </summary>
	private void AnimatePanel(GameObject panel)
	{
		PanelAnimation.AnimationDirections direction = panel.GetComponent<PanelAnimation>().animationDirection;
		Transform content  = panel.transform.FindChild("Content");
		switch(direction)
		{
		case PanelAnimation.AnimationDirections.top:
			content.localPosition = new Vector3(0, Screen.height * uiRoot.pixelSizeAdjustment, 0);
			break;
		case PanelAnimation.AnimationDirections.down:
			content.localPosition = new Vector3(0, -Screen.height * uiRoot.pixelSizeAdjustment, 0);
			break;
		case PanelAnimation.AnimationDirections.left:
			content.localPosition = new Vector3(Screen.width * uiRoot.pixelSizeAdjustment, 0, 0);
			break;
		case PanelAnimation.AnimationDirections.right:
			content.localPosition = new Vector3(-Screen.width * uiRoot.pixelSizeAdjustment, 0, 0);
			break;
		}
		StartCoroutine(ShowPanelAnimation(content));
	}

	/// <summary>
	/// Keeps easing for about one second of accumulated RealTime.deltaTime, then snaps to the exact
	/// origin, because SmoothDamp only approaches its target.
	/// </summary>
	private IEnumerator ShowPanelAnimation(Transform panel)
	{
		float t = 0;
		var velocity = Vector3.zero;
		while(t <= 1)
		{
			// velocity is carried by ref across frames, as SmoothDamp requires; 0.15 is the
			// smoothing time in seconds.
			panel.localPosition = Vector3.SmoothDamp(panel.localPosition, Vector3.zero, ref velocity, 0.15f, Mathf.Infinity, RealTime.deltaTime);
			t += RealTime.deltaTime;
			yield return 0;
		}
		panel.localPosition = Vector3.zero;
   	}

	private void Update()
	{
		// The return skips CallbackHandler.Update on the frame Escape is pressed.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			 Back();
			 return;
		}

		// Update SDK callbacks
        CallbackHandler.Update();
	}

	private void Back()
	{
			if(backAction != null)
				backAction();
	}

    /// <summary>
    /// Help pages and the more-games panel are not touched here; only the help methods switch the
    /// help pages.
    /// </summary>
    private void DisableAll()
    {
        panelChooseMode.SetActive(false);
        panelChooseRide.SetActive(false);
        panelLevels.SetActive(false);
		panelSettings.SetActive(false);
		panelPause.SetActive(false);
		panelSummary.SetActive(false);
		panelSummaryFailed.SetActive(false);
		panelGame.SetActive(false);
		panelShop.SetActive(false);
		panelUnlockLevel.SetActive(false);
		panelAdNotAvailable.SetActive(false);
        panelContinue.SetActive(false);
        panelBuyContinue.SetActive(false);
		panelTutorial.SetActive(false);
		panelFirstSteering.SetActive(false);
    }

	public void EnterChooseMode()
	{
		// The first call ever shows the first-steering panel in place of the mode panel and saves
		// the flag, so every later call reaches the mode panel; backAction is left unchanged in
		// that branch.
		if(!PlayerPrefsX.GetBool("FirstSteering")) 
		{
			DisableAll();
			PlayerPrefsX.SetBool("FirstSteering", true);
			panelFirstSteering.SetActive(true);
			return;
		}
		DisableAll();
        panelChooseMode.SetActive(true);
		AnimatePanel(panelChooseMode);
        currentMenu = panelChooseMode;
		backAction = EnterChooseRide;
	}

    public void EnterChooseRide()
    {
		DisableAll();
		panelChooseRide.SetActive(true);
		AnimatePanel(panelChooseRide);
        currentMenu = panelChooseRide;
		backAction = ExitGame;
    }

	public void EnterShop()
	{ 
		DisableAll();
		panelShop.SetActive(true);
		AnimatePanel(panelShop);
		// currentMenu is left as it was, so LeaveShop returns to the menu that was open before the
		// shop.
		menuBackAction = backAction;
		backAction = LeaveShop;
	}

	public void LeaveShop()
	{
		// Unlike LeaveSettings, this hides only the shop panel and leaves any other active panel
		// as it is.
		panelShop.SetActive(false);
		currentMenu.SetActive(true);
		AnimatePanel(currentMenu);
		backAction = menuBackAction;
	}

	public void EnterSettings()
	{
		DisableAll();
		panelSettings.SetActive(true);
		AnimatePanel(panelSettings);
		menuBackAction = backAction;
		backAction = LeaveSettings;
	}

	public void LeaveSettings()
	{
		DisableAll();
		currentMenu.SetActive(true);
		AnimatePanel(currentMenu);
		backAction = menuBackAction;
	}

	public void EnterLevels()
	{
		DisableAll();
		PrepareLevelSelection();
		panelLevels.SetActive(true);
		AnimatePanel(panelLevels);
		currentMenu = panelLevels;
		backAction = BackFromLevels;
	}

	/// <summary>
	/// The destination depends on game state: a running game returns to pause, a finished one to
	/// the win or loss summary, and outside a game to ride selection. In the summary cases
	/// backAction keeps its current value.
	/// </summary>
	public void BackFromLevels()
	{
		DisableAll();

		if(GameManager.instance.inGame)
		{
			if(!GameManager.instance.gameEnded)
			{
				currentMenu = panelPause;
				panelPause.SetActive(true);
				AnimatePanel(panelPause);
				backAction = Resume;
			}
			else
			{
				if(GameManager.instance.win)
				{
					currentMenu = panelSummary;
					panelSummary.SetActive(true);
					AnimatePanel(panelSummary);
				}
				else
				{
					currentMenu = panelSummaryFailed;
					panelSummaryFailed.SetActive(true);
					AnimatePanel(panelSummaryFailed);
				}
			}
		}
		else
		{
			// Both branches enter ride selection; only the multiplayer branch also clears the
			// flag.
			if(multiplayerGame)
			{
				EnterChooseRide();
				multiplayerGame = false;
			}
			else
				EnterChooseRide();
		}
	}
	
    /// <summary>
    /// The selected object must be one of the level button roots; otherwise FirstOrDefault yields
    /// null and num becomes -1.
    /// </summary>
    public void SelectLevel()
    {
        var selected = UICamera.selectedObject;
        int num = levels.IndexOf(levels.FirstOrDefault(i => i.parent == selected));
        // Any unlock value other than 1 counts as locked, and the method only logs and returns.
        if (GameManager.instance.levelsUnlocked[GameManager.instance.selectedCar][num] != 1)
        {
			Debug.Log("this.ShowUnlockLevel(num);");
            return;
        }
        // Cleared before the game starts; OnGameStart then sets it to Pause.
        backAction = null;
        GameManager.instance.currentLevel = num;
        // In multiplayer only currentLevel is recorded and nothing starts here.
        if (multiplayerGame)
        {
            if (!GameManager.instance.inGame)
            {
                return;
            }
        }
        else
        {
            panelLevels.SetActive(false);
            GameManager.instance.StartGame();

			AdsManager.instance.showAds(AdsManager.AdPoint.GameLaunch);
        }
    }
    
	public void NextLevel()
	{
		// Stays on the last level once it is reached; with 11 levels, level 10 stays 10 while
		// level 3 becomes 4.
		var idxLevel = GameManager.instance.currentLevel < GameManager.instance.levels - 1 ? GameManager.instance.currentLevel + 1 : GameManager.instance.currentLevel;
		if(GameManager.instance.levelsUnlocked[GameManager.instance.selectedCar][idxLevel] == 1)
        {
			GameManager.instance.currentLevel = idxLevel;
			DisableAll();

            AdsManager.instance.showAds(AdsManager.AdPoint.GameLaunch);
			GameManager.instance.StartGame();
        }
		else
			ShowUnlockLevel(idxLevel);
	}

	private void ShowUnlockLevel(int level)
	{
		// A purchase request is sent only when the failed summary is not showing, and a successful
		// purchase is then consumed through ShopController.
		if(!panelSummaryFailed.activeSelf)
			IAP.purchaseNonconsumableProduct(PluginsConfiguration.shopProductsIOS[PluginsConfiguration.ShopItems.unlockLevel], (succes, s) =>
            {
                if (succes)
				    ShopController.instance.ConsumeProduct(PluginsConfiguration.ShopItems.unlockLevel);
            });
	}

    public void CloseUnlockLevel()
	{
			panelUnlockLevel.SetActive(false);
			EnterLevels();
	}

    public void UpdateCheckpointAmount(int amount, int totalAmount)
    {
        // Zero-pads both numbers, so 3 of 12 becomes "03/12".
        checkpointAmount.text = amount.ToString("00") + "/" + totalAmount.ToString("00");
    }

	/// <summary>
	/// Refreshes every button from the selected car's unlock, score and star arrays, which must
	/// each be at least levels.Count long.
	/// </summary>
	private void PrepareLevelSelection()
	{
        for(int i = 0; i<levels.Count; i++)
        {
            if (GameManager.instance.levelsUnlocked[GameManager.instance.selectedCar][i] == 1)
            {
                levels[i].lockSprite.SetActive(false);
                if(levels[i].parent.transform.GetChild(1).FindChild("Door"))
                    levels[i].parent.transform.GetChild(1).FindChild("Door").gameObject.SetActive(true);
                levels[i].score.text = GameManager.instance.levelScores[GameManager.instance.selectedCar][i].ToString();
                for (int j = 0; j < levels[i].stars.Count; j++ )
                {
                    // Star j is shown when more than j stars were earned; with 2 stars, stars 0
                    // and 1 are shown and star 2 is hidden.
                    if (GameManager.instance.levelStars[GameManager.instance.selectedCar][i] > j)
                        levels[i].stars[j].enabled = true;
                    else
                        levels[i].stars[j].enabled = false;
                }
            }
            else
            {
                levels[i].lockSprite.SetActive(true);
                if (levels[i].parent.transform.GetChild(1).FindChild("Door"))
                    levels[i].parent.transform.GetChild(1).FindChild("Door").gameObject.SetActive(false);
                levels[i].score.text = "0";
                foreach (UISprite star in levels[i].stars)
                    star.enabled = false;
            }
        }
	}

	public void Pause()
	{
		Debug.Log("@@@Pause");
		GameManager.instance.Pause();
		currentMenu = panelPause;
		panelGame.SetActive(false);
		panelPause.SetActive(true);
		AnimatePanel(panelPause);
		backAction = Resume;

		AdsManager.instance.showAds(AdsManager.AdPoint.GamePause);

		// GetComponentsInChildren without arguments returns only active objects, including
		// panelPause itself, so every active child whose name contains "Continue" is hidden.
		foreach(Transform child in panelPause.GetComponentsInChildren<Transform>())
		{
			Debug.Log("@@@GameOverGUI:" + child.gameObject);
			if(child.gameObject.name.Contains("Continue"))
			{
				child.gameObject.SetActive(false);
			}
		}
	}

	public void Resume()
	{
		GameManager.instance.Resume();
		panelPause.SetActive(false);
		panelGame.SetActive(true);
		backAction = Pause;
	}

	public void EndMultiplayerGame()
	{
		multiplayerGame = false;
		backAction = null;
	}

	/// <summary>
	/// Clearing inGame makes BackFromLevels treat the game as over and send the player to ride
	/// selection.
	/// </summary>
	public void LoadMainMenu()
	{
		backAction = null;
		GameManager.instance.inGame = false;
		DisableAll();
		EnterChooseRide();
	}

	public void Retry()
	{
		Debug.Log("@@@Retry");
		backAction = null;
		// During a running multiplayer game the retry only clears backAction.
		if(multiplayerGame && GameManager.instance.inGame)
			return;
		DisableAll();

		AdsManager.instance.showAds(AdsManager.AdPoint.GameReplay);
		GameManager.instance.StartGame();
	}

	/// <summary>
	/// Runs on GameManager.OnGameEnd; level 0 ends in the tutorial panel, and a multiplayer game
	/// shows no summary panel.
	/// </summary>
	public void GameOver(bool win)
	{
		DisableAll();
		backAction = null;
		if(GameManager.instance.currentLevel == 0)
		{
			panelTutorial.SetActive(true);
			panelTutorial.GetComponent<TutorialController>().ShowTutorialEnd();
		}
		else
		{
			if(!multiplayerGame)
			{
				if(win)
				{
					currentMenu = panelSummary;
					summaryScore.text = GameManager.instance.levelScores[GameManager.instance.selectedCar][GameManager.instance.currentLevel].ToString();
					// mm:ss comes from TimeSpan.Minutes and Seconds, so 125.7 s gives "02:05";
					// whole hours are dropped because Minutes only ranges from 0 to 59.
					summaryBestTime.text = TimeSpan.FromSeconds(GameManager.instance.levelTimes[GameManager.instance.selectedCar][GameManager.instance.currentLevel]).Minutes.ToString("00") + ":" + TimeSpan.FromSeconds(GameManager.instance.levelTimes[GameManager.instance.selectedCar][GameManager.instance.currentLevel]).Seconds.ToString("00");
					summaryTime.text = TimeSpan.FromSeconds(timer.guiTime).Minutes.ToString("00") + ":" + TimeSpan.FromSeconds(timer.guiTime).Seconds.ToString("00");
					summaryTargetTime.text = TimeSpan.FromSeconds(GameManager.instance.targetTimes[GameManager.instance.currentLevel]).Minutes.ToString("00") + ":" + TimeSpan.FromSeconds(GameManager.instance.targetTimes[GameManager.instance.currentLevel]).Seconds.ToString("00");
					
					summaryLevel.text = "任务 " + GameManager.instance.currentLevel;
					// All stars are enabled, then those from index timer.score on are hidden; a
					// score of 2 with 3 stars hides only star 2.
					foreach(var star in summaryStars)
						star.enabled = true;
					for(int i = timer.score; i < summaryStars.Length; i++)
						summaryStars[i].enabled = false;
					panelSummary.SetActive(true);
					AnimatePanel(panelSummary);
					// Level 10 gets a different heading from the other levels.
					panelSummary.transform.Find("Content/summary/Label - well done").gameObject.GetComponent<UILabel>().text = (10 == GameManager.instance.currentLevel ? "恭喜通关！" : "任务完成！");
				}
				else
				{
					currentMenu = panelSummaryFailed;
					summaryFailedBestTime.text = TimeSpan.FromSeconds(GameManager.instance.levelTimes[GameManager.instance.selectedCar][GameManager.instance.currentLevel]).Minutes.ToString("00") + ":" + TimeSpan.FromSeconds(GameManager.instance.levelTimes[GameManager.instance.selectedCar][GameManager.instance.currentLevel]).Seconds.ToString("00");
					summaryFailedTargetTime.text = TimeSpan.FromSeconds(GameManager.instance.targetTimes[GameManager.instance.currentLevel]).Minutes.ToString("00") + ":" + TimeSpan.FromSeconds(GameManager.instance.targetTimes[GameManager.instance.currentLevel]).Seconds.ToString("00");
					summaryFailedLevel.text = "任务 " + GameManager.instance.currentLevel;
					panelSummaryFailed.SetActive(true);
					AnimatePanel(panelSummaryFailed);
				}
			}
		}
	}

	/// <summary>
	/// Level 0 shows only the small label; other levels show a zero-padded number, so 7 becomes
	/// "07".
	/// </summary>
	private void ShowLevel()
	{
		if(GameManager.instance.currentLevel == 0)
		{
			bigLevel.transform.parent.gameObject.SetActive(false);
			smallLevel.text = "教学";
		}
		else
		{
			bigLevel.transform.parent.gameObject.SetActive(true);
			smallLevel.text = "关卡 " + GameManager.instance.currentLevel.ToString("00");
			bigLevel.text = "关卡 " + GameManager.instance.currentLevel.ToString("00");
			// Invoke finds DelayedLevelHide by name, so renaming that method stops the banner from
			// hiding after 2.5 s.
			Invoke("DelayedLevelHide", 2.5f);
		}
	}

	private void DelayedLevelHide()
	{
		bigLevel.transform.parent.gameObject.SetActive(false);
	}

	/// <summary>
	/// Runs on GameManager.OnGameStart and resets the checkpoint timer to full and hidden before
	/// gameplay shows.
	/// </summary>
	private void OnGameStart()
	{
		DisableAll();
        checkpointTimer.SetActive(false);
        checkpointTimerAmount.fillAmount = 1;
		ShowLevel();
        backAction = Pause;
        panelGame.SetActive(true);
		if(GameManager.instance.currentLevel == 0)
		{
		    panelTutorial.SetActive(true);
		}
        DisableProgressBar();
	}

    public void ShowCheckpointTimer()
    {
        checkpointTimer.SetActive(true);
    }

    public void HideCheckpointTimer()
    {
        checkpointTimer.SetActive(false);
    }

    public void UpdateCheckPointTimer(float amount)
    {
        checkpointTimerAmount.fillAmount = amount;
    }

	public void RestorePruchases()
	{
        ShopController.instance.RestorePurchases();
	}

    /// <summary>
    /// Shows the notice in place of whichever offer panel was open, and adForContinue records which
    /// one to reopen.
    /// </summary>
    public void VideoNotAvailable(bool continueAd = false)
    {
        adForContinue = continueAd;
        panelAdNotAvailable.SetActive(true);
        panelBuyContinue.SetActive(false);
		panelUnlockLevel.SetActive(false);
        backAction = CloseVideoNotAvailable;
    }

    public void CloseVideoNotAvailable()
    {
        panelAdNotAvailable.SetActive(false);
        if(adForContinue)
        {
            backAction = CloseBuyProtections;
            panelBuyContinue.SetActive(true);
        }
        else
        { 
            backAction = CloseUnlockLevel;
				panelUnlockLevel.SetActive(true);
        }
        adForContinue = false;
    }

	public void ShowMoreGames()
	{
	}

	public void CloseMoreGames()
	{
	}

	public void SharingReplay()
	{
	}

	public void ShowReplay()
	{
	}

	/// <summary>
	/// Runs on GameManager.OnShowContinue; time scale 0 freezes play, and the null backAction makes
	/// Escape ignore the prompt until the player chooses.
	/// </summary>
	public void ShowContinue()
	{
		Debug.Log("@@@ShowContinue");
		backAction = null;
        VehicleManager.instance.currentVehicle.SoundOff();
		Time.timeScale = 0;

		panelContinue.SetActive(true);
	}

	public void CancelContinue()
	{ 
		GameManager.instance.GameOver(false);
	}

	public void UseContinue()
	{
		Debug.Log("@@@UseContinue");
		// A true result resumes through GameManager, which raises OnResumeFromContinue and so
		// reaches ResumeFromContinue here; false ends the run as a loss.
		AdsManager.instance.showAds(AdsManager.AdPoint.GameLaunch, (result)=> 
		{
			if(result)
				GameManager.instance.ResumeFromContinue();
			else
				CancelContinue();
		});
	}

	public void CloseBuyProtections()
	{
		backAction = null;
		panelBuyContinue.SetActive(false);
		panelContinue.SetActive(true);
		AnimatePanel(panelContinue);
	}

	public void ShowAdForContinue()
	{
		Debug.Log("@@@ShowAdForContinue");
	}

	/// <summary>
	/// Undoes ShowContinue: time scale returns to 1, sound comes back on, both continue panels
	/// close and Escape pauses again.
	/// </summary>
	public void ResumeFromContinue()
	{
		VehicleManager.instance.currentVehicle.Stop();
		VehicleManager.instance.currentVehicle.ResumeFromContinue();
		Time.timeScale = 1;
		panelContinue.SetActive(false);
        panelBuyContinue.SetActive(false);
		panelGame.SetActive(true);
        VehicleManager.instance.currentVehicle.SoundOn();
		backAction = Pause;
	}

    //help
	public void OpenHelp()
	{
		backAction = CloseHelp;
		panelPause.SetActive(false);
		helpIdx = 0;
		panelsHelp[helpIdx].SetActive(true);
		AnimatePanel(panelsHelp[helpIdx]);
	}

	public void HelpNextPage()
	{
		panelsHelp[helpIdx].SetActive(false);
		// Wraps forward; with 3 pages the index goes 0, 1, 2, then back to 0.
		helpIdx = helpIdx != panelsHelp.Length - 1 ? helpIdx + 1 : 0;
		panelsHelp[helpIdx].SetActive(true);
		AnimatePanel(panelsHelp[helpIdx]);
	}

	public void HelpPreviousPage()
	{
		panelsHelp[helpIdx].SetActive(false);
		// Wraps backward, so page 0 goes to the last page.
		helpIdx = helpIdx != 0 ? helpIdx - 1 : panelsHelp.Length - 1;
		panelsHelp[helpIdx].SetActive(true);
		AnimatePanel(panelsHelp[helpIdx]);
    }

	public void CloseHelp()
	{
		panelsHelp[helpIdx].SetActive(false);
		panelPause.SetActive(true);
		AnimatePanel(panelPause);
		backAction = Resume;
    }

	public void SensitivityUp()
	{
		// Sensitivity stays within 0 to 10 inclusive.
		if(GameManager.instance.settings.sensitivity < 10)
		{
			GameManager.instance.settings.sensitivity++;
			UpdateSensitivityGrid();
        }   
    }

	public void SensitivityDown()
	{
		if(GameManager.instance.settings.sensitivity > 0)
		{
			GameManager.instance.settings.sensitivity--;
			UpdateSensitivityGrid();
        }
    }

	private void UpdateSensitivityGrid()
	{
    }

    /// <summary>
    /// level is used as a 0 to 1 fill fraction; the percentage is truncated, so 0.456 shows "45%".
    /// </summary>
    public void UpdateProgressBar(float level, float currentSpeed, bool engineOn)
    {
        progressBar.SetActive(true);
        progressBarValue.fillAmount = level;
        parkingAcc.text = ((int)(level * 100)) + "%";
        if(engineOn)
            parkingEngineWarning.enabled = true;
        else
            parkingEngineWarning.enabled = false;
    }

    public void DisableProgressBar()
    {
        progressBar.SetActive(false);
    }

    public void UpdateRank (int rank)
    {
        foreach (var worldRank in worldRanks)
        {
            worldRank.text = rank.ToString();
        }
    }

	public void OpenLeaderboards()
	{
	}

	public void SelectMultiplayerGame()
    {
    }

	public void AbortGame000()
	{
		// Ads are requested before the return to the main menu.
		AdsManager.instance.showAds(AdsManager.AdPoint.GameAbort);
		LoadMainMenu();
    }

	/// <summary>
	/// Checks free continues in a fixed order: baby and kids modes always resume; otherwise one
	/// mode protection is used up if any remain; otherwise a bought protection resumes without
	/// being used up; otherwise the run ends as a loss.
	/// </summary>
	public void UseContinue1()
	{
        Debug.Log("@@@UseContinue1");
        if ((GameManager.instance.selectedMode == GameManager.GameModes.baby) || (GameManager.instance.selectedMode == GameManager.GameModes.kids))
        {
			GameManager.instance.ResumeFromContinue();
            return;
        }

        if (GameManager.instance.crashProtectionsFromMode > 0)
        {
			GameManager.instance.crashProtectionsFromMode--;
			GameManager.instance.ResumeFromContinue();
            return;
        }
		if(GameManager.instance.crashProtectionBought)
		{
			GameManager.instance.ResumeFromContinue();
			return;
		}
        CancelContinue();
	}

    public void ExitGame()
    {
        // Application.Quit runs only when PayManager.ExitGame returns false.
        if(!PayManager.Instance.ExitGame())
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// Applies the same result handling as the callback in UseContinue.
    /// </summary>
    private void OnContinueAdResult(bool result)
    {
        if (result)
            GameManager.instance.ResumeFromContinue();
        else
            CancelContinue();
    }
}
