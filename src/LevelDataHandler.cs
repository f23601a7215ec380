using UnityEngine;

/// <summary>
/// Holds the PvP level. The master generates it and sends its string form to the guest, again every
/// few seconds until the match ends, in case the guest missed it; the guest keeps what it received.
/// </summary>
public class LevelDataHandler : MonoBehaviour
{
    public const int LEVEL_SIZE = 5000;
    public const float RESEND_INTERVAL = 5f;

    private static LevelDataHandler mInstance;
    private LevelGenerator levelGenerator;
    private string levelDataString = string.Empty;

    public static LevelDataHandler Instance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject go = new GameObject("[LevelDataHandler]");
                DontDestroyOnLoad(go);
                mInstance = go.AddComponent<LevelDataHandler>();
            }
            return mInstance;
        }
    }

    public void InitData()
    {
        levelGenerator = new LevelGenerator();
        levelGenerator.GenerateLevelData(LEVEL_SIZE);
        levelDataString = LevelGenerator.ToDataString(levelGenerator.levelData);
    }

    public LevelGenerator GetLevelGenerator
    {
        get { return levelGenerator; }
    }

    public string LevelDataString
    {
        get { return levelDataString; }
    }

    public void SetLevelData(string data)
    {
        levelDataString = data;
    }

    public void SendData()
    {
        CancelInvoke("Send");
        Send();
        InvokeRepeating("Send", RESEND_INTERVAL, RESEND_INTERVAL);
    }

    public void StopSendData()
    {
        CancelInvoke("Send");
    }

    private void Send()
    {
        PhotonManager.Instance.RaiseEvent(GEventCode.LEVEL_DATA, levelDataString);
    }
}
