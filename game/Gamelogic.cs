/*
 * Unity component that owns the current game mode, runs that mode's update once per frame, and
 * makes it reachable statically. InitGameMode must run before StartGameMode or RestartGameMode,
 * because those two call the mode without a null check.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class Gamelogic : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it refers to whichever instance awoke last.
    /// </summary>
    public static Gamelogic Instance;

    [HideInInspector]
    public Map map;

    [HideInInspector]
    public GameMode gameMode;

    public GameObject StartGameScenePrefab;

    [HideInInspector]
    public GameObject startGameScene;

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (gameMode != null)
            gameMode.Update();
    }

    public static GameMode GameMode()
    {
        if (Instance != null)
            return Instance.gameMode;

        return null;
    }

    public void InitGameMode()
    {
        // Removes the earlier start scene object so that repeated initialisation leaves only one
        // copy.
        if (startGameScene != null)
            Object.DestroyImmediate(startGameScene);

        startGameScene = Instantiate(StartGameScenePrefab) as GameObject;
        // Moves the new scene object to z = -10.5 along the depth axis.
        startGameScene.transform.position = new Vector3(0, 0, -10.5f);
        
        gameMode = new GameMode();
        gameMode.Init();
    }

    public void StartGameMode()
    {
        gameMode.StartGame();
    }

    public void RestartGameMode()
    {
        gameMode.DeInit();
        // Revive counters are reset here before the level is reloaded.
        gameMode.reviveCount = 0;
        gameMode.freeReviveCount = 0;
        // reload
        CGame.menuLayer.EnableMainCamera();
        CGame.Instance.OnLevelWasLoaded1(Application.loadedLevel);
    }
}
