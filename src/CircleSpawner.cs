/*
 * Spawns circles on a timer from a LevelData sequence. Normal mode generates 5000 entries locally.
 * Online, the master client uses LevelDataHandler's generator, and other clients parse a string
 * and later updates arriving from PhotonManager. Update spawns once the real time since the last
 * spawn reaches currentSpawnRate. Each spawn uses entry spawnedIndex and takes the next delay from
 * entry spawnedIndex+1.
 */
using System;
using UnityEngine;

public class CircleSpawner : MonoBehaviour
{
    static CircleSpawner mInstance;

    public int testHP;
    private Camera Camera;
    public bool isServer { get; set; }
    public bool isReady { get; set; }

    public static CircleSpawner Instance { get { return mInstance; } }

    private float lastSpawnTime;
    private float currentSpawnRate;
    private int spawnedIndex;
    private LevelData mLevelData;

    private void Awake()
    {
        mInstance = this;
    }

    private void OnEnable()
    {
        // Only non-master clients listen, since they are the ones that receive level data.
        if (!PhotonNetwork.isMasterClient)
        {
            PhotonManager.Instance.OnReceiviedLevelData += OnReceiviedLevelData;
        }
    }

    private void OnDisable()
    {
        if (!PhotonNetwork.isMasterClient)
        {
            PhotonManager.Instance.OnReceiviedLevelData -= OnReceiviedLevelData;
        }
    }

    // Use this for initialization
    private void Start()
    {
        Lean.Touch.LeanTouch.GetCamera(ref Camera);
        // The one-entry arrays give ParseNextData an existing LevelData to pass to
        // LevelGenerator.ParseData.
        InitLevelDataInsance();
        if (PopupSystem.Instance.gameMode == GameMode.Noraml)
        {
            LevelGenerator mLevelGenerator = new LevelGenerator();
            mLevelGenerator.GenerateLevelData(5000);
            SetData(mLevelGenerator.levelData);
        }
        else
        {
            if (PhotonNetwork.isMasterClient)
            {
                SetData(LevelDataHandler.Instance.GetLevelGenerator.levelData);
            }
            else
            {
                ParseNextData(LevelDataHandler.Instance.LevelDataString);
            }
        }

        OnReady();
    }

    public void OnReceiviedLevelData(string data)
    {
        if (!PhotonNetwork.isMasterClient)
            ParseNextData(data);
    }

    public void OnReady()
    {
        // The first wait is times[0]. mLevelData must already be set, so Start calls this last.
        currentSpawnRate = mLevelData.times[spawnedIndex];
        isReady = true;
    }

    public void SetData(LevelData data)
    {
        mLevelData = data;
    }

    public void InitLevelDataInsance()
    {
        mLevelData = new LevelData();
        mLevelData.times = new float[1];
        mLevelData.speeds = new float[1];
        mLevelData.types = new int[1];
        mLevelData.dirs = new Dir[1];
        mLevelData.sizes = new float[1];

        for (int i = 0; i < mLevelData.dirs.Length; i++)
        {
            mLevelData.dirs[i] = new Dir();
        }
    }

    public void ParseNextData(string data)
    {
        mLevelData = LevelGenerator.ParseData(data, mLevelData);
    }


    public static float[] horArrays = { -2f, -1f, 0f, 1f, 2f, 3f, 4f, 5f, 6f, 7f, 8f, 9f, 10f, 11f, 12f };
    public static float[] verArrays = { -4f, -3f, -2f, -1f, 0f, 1f, 2f, 3f, 4, 5f, 6f, 7f, 8f, 9f, 10, 11f, 12f, 13f, 14f };

    // Update is called once per frame
    void Update()
    {
        // Spawning pauses whenever timeScale is not exactly 1. Because realtime keeps running, the
        // first frame after a pause can spawn at once.
        if (!isReady || Time.timeScale != 1) return;
        if (Time.realtimeSinceStartup - lastSpawnTime >= currentSpawnRate)
        {
            lastSpawnTime = Time.realtimeSinceStartup;
            SpawnCircle();
        }
    }

    private void SpawnCircle()
    {
        // A one-off tutorial circle at grid cell (5,5), with speed 0, type 0 and size 1. It does
        // not use up a level entry.
        if (PopupSystem.Instance.isTutorialLevelCircle)
        {
            PopupSystem.Instance.isTutorialLevelCircle = false;
            Dir tutorialDir = new Dir();
            tutorialDir.o = Orbit.D;
            tutorialDir.x = 5;
            tutorialDir.y = 5;
            GameObject circle = TrashMan.spawn("Circle", GetSpawPos(tutorialDir));
            circle.GetComponent<Circle>().Config(0, 0, Orbit.D, 1, true);
        }
        else
        {
            // The last entry only supplies a delay: spawning stops once spawnedIndex reaches
            // Length-1, so that entry is never spawned.
            if (spawnedIndex < mLevelData.times.Length - 1)
            {
                currentSpawnRate = mLevelData.times[spawnedIndex + 1];
                GameObject circle = TrashMan.spawn("Circle", GetSpawPos(mLevelData.dirs[spawnedIndex]));
                circle.GetComponent<Circle>().Config(mLevelData.speeds[spawnedIndex], mLevelData.types[spawnedIndex], mLevelData.dirs[spawnedIndex].o, mLevelData.sizes[spawnedIndex], false);
                spawnedIndex++;
            }
        }
    }

    public Vector3 GetSpawPos(Dir dir)
    {
        Vector3 v = Vector3.zero;
        // Only the array lengths are used: 15-4 = 11 columns and 19-4 = 15 rows, with integer
        // division. On a 1080x1920 screen, cell (5,5) gives x = 98*6 = 588 and y = 1920-128*6 =
        // 1152. z 10 is the depth from the camera for ScreenToWorldPoint.
        v.x = Screen.width / (horArrays.Length - 4) * (dir.x + 1);
        v.y = Screen.height - Screen.height / (verArrays.Length - 4) * (dir.y + 1);
        v.z = 10;
        return Camera.ScreenToWorldPoint(v);
    }

    public int SpawnedIndex { get { return spawnedIndex; } }

    public void StopSpawn()
    {
        // Only blocks Update. spawnedIndex is kept, so OnReady resumes from the same entry.
        isReady = false;
    }
}
