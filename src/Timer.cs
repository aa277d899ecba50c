/*
 * Counts elapsed play time for the current level and shows it as minutes and seconds. A three-star
 * score drops as time passes a level target, loosened by an extra allowance for the selected game
 * mode. Reset runs in Awake and again on every GameManager game start, and the game end event
 * stops counting by disabling the component.
 */
using UnityEngine;
using System;

public class Timer : SingletonBehaviour<Timer>
{

    public UILabel timerMesh;

    public UISprite star1;
    public UISprite star2;
    public UISprite star3;

    public float guiTime;
    int roundedSeconds;
    public int displaySeconds;
    public int displayMinutes;
    public int score = 3;

    private float _additionalTime = 0;
    public float funAddTime = 30;
    public float kidsAddTime = 60;
    public float babyAddTime = 1000;

    public float twoStarsOffset = 45;
    public float oneStarOffset = 90;
    private float targetTime = 0;

    private static bool _loaded = false;

    void Awake()
    {
        Debug.Log("Timer.Awake");
        GameManager.OnGameStart += Reset;
        GameManager.OnGameEnd += OnGameEnd;
        // Registers this timer with GUIController before the first Reset, which registers it
        // again.
        GUIController.instance.timer = this;
        Reset();
    }

    void Start()
    {
        guiTime = 0.0f;
    }

    void OnGameEnd(bool win)
    {
        enabled = false;
    }

    void Update()
    {
        if (SingletonBehaviour<GameManager>.instance.gameEnded)
            return;

        guiTime += Time.deltaTime;

        // The int cast truncates first, so 61.7 seconds gives 61: displaySeconds 1, displayMinutes
        // 1.
        roundedSeconds = Mathf.CeilToInt((int)guiTime);
        displaySeconds = roundedSeconds % 60;
        displayMinutes = roundedSeconds / 60;

        // Example: a target of 120 in fun mode with funAddTime 30 gives 150.
        targetTime = GameManager.instance.targetTimes[GameManager.instance.currentLevel] + _additionalTime;

        // Set into score count
		if(guiTime >= (targetTime))
		{
			star3.enabled = false;
			score = 2;
		}
		if(guiTime >= (targetTime + twoStarsOffset))
		{
			star2.enabled = false;
			score = 1;
		}
		if(guiTime >= (targetTime + oneStarOffset))
		{
			star1.enabled = false;
			score = 0;
		}

        timerMesh.text = TimeSpan.FromSeconds(guiTime).Minutes.ToString("00") + ":" + TimeSpan.FromSeconds(guiTime).Seconds.ToString("00") + " Sec";
    }

    void Reset()
    {
        Debug.Log("Reset timer");
        GUIController.instance.timer = this;

        guiTime = 0.0f;
        star1.enabled = true;
        star2.enabled = true;
        star3.enabled = true;

        score = 3;

        // Reset is the only place that sets the mode allowance, so a mode change takes effect at
        // the next game start.
        switch (GameManager.instance.selectedMode)
        {
            case GameManager.GameModes.normal:
                _additionalTime = 0f;
                break;
            case GameManager.GameModes.fun:
                _additionalTime = funAddTime;
                break;
            case GameManager.GameModes.kids:
                _additionalTime = kidsAddTime;
                break;
            case GameManager.GameModes.baby:
                _additionalTime = babyAddTime;
                break;
        }

        // Re-enables counting after OnGameEnd disabled the component.
        enabled = true;
    }

    public void OnDestroy()
    {
        // Unsubscribing keeps the static events from calling this timer after it is destroyed.
        GameManager.OnGameStart -= Reset;
        GameManager.OnGameEnd -= OnGameEnd;
		Debug.Log ("Removing Timer.Reset on GameManager.OnGameStart");
    }
}
