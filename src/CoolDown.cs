/*
 * Counts down a percentage label. StartCoolDown shows the object and sets the time, Update lowers
 * it each frame and writes the truncated percentage, and the object hides itself when that reaches
 * 0. Stop ends it early.
 */
using UnityEngine;

public class CoolDown : MonoBehaviour
{
    private tk2dTextMesh mPercentageText;
    private float cooldownTime;
    private float remainTime;
    private int percentage;

    private void Awake()
    {
        mPercentageText = GetComponent<tk2dTextMesh>();
    }

    private void Update()
    {
        if(remainTime > 0)
        {
            remainTime -= Time.deltaTime;
            // Truncation hides the label slightly early: with cooldownTime 4, remainTime 1.01
            // shows 25%, and remainTime 0.03 gives 0 and hides it. A cooldownTime of 0 never
            // reaches this division.
            percentage = (int)(remainTime * 100.0f / cooldownTime);
            UpdatePercentage();
            if (percentage <= 0)
            {
                mPercentageText.gameObject.SetActive(false);
                gameObject.SetActive(false);
            }
        }
        else
        {
            percentage = 0;
        }
    }

    public void StartCoolDown(float cooldownTime)
    {
        gameObject.SetActive(true);
        this.cooldownTime = cooldownTime;
        remainTime = cooldownTime;
        mPercentageText.gameObject.SetActive(true);
    }

    public void Stop()
    {
        remainTime = 0;
       gameObject.SetActive(false);
    }

    private void UpdatePercentage()
    {
        mPercentageText.text = string.Format("{0}%", percentage);
    }
}
