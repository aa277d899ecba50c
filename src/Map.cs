/*
 * Draws a map overlay: checkpoint markers, a parking-area pointer and a player pointer, all
 * positioned in this object's local space. It runs only between GameManager's game start and game
 * end events, and moves the player pointer every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class Map : MonoBehaviour
{
    public GameObject checkpointPrefab;
    public Transform parkingAreaPointer;
    public Transform playerPointer;

    private List<GameObject> checkpoints = new List<GameObject>();
    private Vector3 playerPosition;

    void Awake()
    {
        GameManager.OnGameStart += OnGameStart;
        GameManager.OnGameEnd += OnGameEnd;
        // Starts disabled so LateUpdate does not track the player before a game begins.
        enabled = false;
    }

    void OnDestroy()
    {
        GameManager.OnGameStart -= OnGameStart;
        GameManager.OnGameEnd -= OnGameEnd;
    }

    void OnGameStart()
    {
        enabled = true;
    }

    public void SetCheckpoints(List<Transform> availableCheckpoints)
    {
        // resets checkpoints
        foreach (GameObject checkpoint in checkpoints)
            Object.Destroy(checkpoint);
        // Destroy is deferred until the end of the frame, but the list is emptied now so new
        // markers start at index 0.
        checkpoints.Clear();

        // set new checkpoints
        foreach (Transform checkpointStand in availableCheckpoints)
        {
            GameObject checkpoint = Instantiate(checkpointPrefab,
            Vector3.zero, Quaternion.Euler(90,0,0)) as GameObject;
            checkpoint.transform.parent = gameObject.transform;
            // The stand's world position is used as a local coordinate under this object, raised
            // 35 units.
            checkpoint.transform.localPosition = checkpointStand.position + new Vector3(0, 35, 0);
            checkpoints.Add(checkpoint);
        }
    }

    public void RemoveCheckpoint(int idx)
    {
        // Markers are hidden rather than removed so indices keep matching the order given to
        // SetCheckpoints.
        checkpoints[idx].SetActive(false);
    }

    public void UpdateParkingAreaPosition(Vector3 position)
    {
        // Flattens the pointer to a fixed height on the map.
        position.y = 40;
        parkingAreaPointer.localPosition = position;
    }

    public void HideParkingArea()
    {
        parkingAreaPointer.gameObject.SetActive(false);
    }

    public void ShowParkingArea()
    {
        parkingAreaPointer.gameObject.SetActive(true);
    }


    void OnGameEnd(bool win)
    {
        enabled = false;
    }

    void LateUpdate()
    {
        // Runs in LateUpdate so it reads the vehicle position after this frame's movement.
        playerPosition = SingletonBehaviour<VehicleManager>.instance.currentVehicle.transform.position;
        playerPosition.y = 40;
        playerPointer.localPosition = playerPosition;
    }
}
