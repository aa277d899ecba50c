/*
 * Runs a level-0 tutorial as a sequence of UI panels, with public methods switching which panel is
 * active. Awake subscribes StartTutorial to the static GameManager.OnGameStart event, and
 * OnDestroy removes it. EndTutorial returns to the main menu through GUIController.
 */
using UnityEngine;

public class TutorialController : MonoBehaviour
{
    public GameObject tutorialWelcome;
    public GameObject tutorialGarbageStart;
    public GameObject tutorialGarbage;
    public GameObject tutorialParking;
    public GameObject tutorialParkingStart;
    public GameObject tutorialEnd;

    public TutorialController()
    {

    }


    private void Awake()
    {
        Debug.Log("add start");
        GameManager.OnGameStart += this.StartTutorial;
	}
    
    public void StartTutorial(){
        Debug.Log("Tutorial test:"+ SingletonBehaviour<GameManager>.instance.currentLevel);
        // Only level 0 runs the tutorial; any other level returns without touching the panels.
        if(SingletonBehaviour<GameManager>.instance.currentLevel != 0)
        {
            return;
        }

        // Hiding the other five panels first means a second game start shows only the welcome
        // panel, even if an earlier run left panels open.
        tutorialGarbage.SetActive(false);
        tutorialParkingStart.SetActive(false);
        tutorialGarbageStart.SetActive(false);
        tutorialParking.SetActive(false);
        tutorialEnd.SetActive(false);

        tutorialWelcome.SetActive(true);
        
	}

    public void ShowGarbageInfo(){
        tutorialWelcome.SetActive(false);

        tutorialGarbage.SetActive(true);
    }

    public void ShowGarbageStart(){
        tutorialGarbage.SetActive(false);
        tutorialGarbageStart.SetActive(true);
    }
    public void CloseGarbageStart(){
        tutorialGarbageStart.SetActive(false);
    }

    public void ShowParking(){
        tutorialParking.SetActive(true);
    }

    public void ShowParkingStart(){
        tutorialParking.SetActive(false);
        tutorialParkingStart.SetActive(true);
    }
    
    public void CloseParkingStart(){
        tutorialParkingStart.SetActive(false);
    }

    public void ShowTutorialEnd(){
        tutorialEnd.SetActive(true);
    }

    public void EndTutorial(){
        tutorialEnd.SetActive(false);
        SingletonBehaviour<GUIController>.instance.LoadMainMenu();
    }

	public void OnDestroy()
	{
		// Removing the handler stops the static event from calling into a destroyed object.
		GameManager.OnGameStart -= this.StartTutorial;
	}
}
