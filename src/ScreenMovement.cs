/*
 * Scrolls its object downward at a speed that eases toward a requested value, and recycles
 * background tiles by stacking a tile that left view on top of the highest one. Awake numbers
 * every Background in the scene by its array position, and that number is the index
 * OnBackgroundInvisible expects.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScreenMovement : MonoBehaviour
{
    private Background[] backgrounds;
    public float speed;
    public const float BG_HIGH = 20.48f;

    private Transform mTransform;

    private Vector3 target;

    private float newSpeed;

    private bool speedUp;
    void Awake()
    {
        newSpeed = speed;
        mTransform = GetComponent<Transform>();

        backgrounds = FindObjectsOfType<Background>();

        for (int i = 0; i < backgrounds.Length; i++)
        {
            backgrounds[i].index = i;
        }
      
    }

    private void RestartGame()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    private void Test()
    {
        ChangeSpeed(4f);
    }

    private void Test2()
    {
        ChangeSpeed(1f);
    }
    public void ChangeSpeed(float newSpeed)
    {
        this.newSpeed = newSpeed;
        speedUp = (newSpeed > speed);
    }
  


    void Update()
    {
        // Speed moves toward newSpeed by one unit per second, e.g. going from 1 to 4 takes about 3
        // seconds; once it reaches or passes the goal it snaps to it.
        if (speedUp && speed < newSpeed)
        {
            speed += Time.deltaTime;
        }
        else if (!speedUp && speed > newSpeed)
        {
            speed -= Time.deltaTime;
        }
        else
        {
            speed = newSpeed;
        }
        var s = speed * Time.deltaTime;
        mTransform.Translate(s * Vector3.down);
    }

    public void OnBackgroundInvisible(int index)
    {
        // Because the maximum starts at 0, tile 0 is used when no YPos is above zero.
        var currentMaxY = 0f;
        var trackIndex = 0;

        for (var i = 0; i < backgrounds.Length; i++)
        {
            if (currentMaxY < backgrounds[i].YPos)
            {
                currentMaxY = backgrounds[i].YPos;
                trackIndex = i;
            }
        }

        var pos = backgrounds[trackIndex].YPos + BG_HIGH;

        backgrounds[index].RePosition(pos);
    }

}
