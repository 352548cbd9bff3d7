/*
 * Adjusts the quality level from the measured frame rate. Update recomputes fps every 0.5 real
 * seconds, and each OnGUI call files the current fps as low (under 45), high (over 75) or medium.
 * When more than 200 samples pile up in one band, quality moves up or down one level within 0 to
 * 5, and all counts restart.
 */
using UnityEngine;

public class GraphismAutoUpdate : MonoBehaviour
{
    private float updateInterval = 0.5f;
    private float lastInterval;
    private int frames = 0;
    private float fps;
    private int TEST_RANGE = 200;
    private int lowFpsSamples;
    private int mediumFpsSamples;
    private int highFpsSamples;
    public void Start()
    {
        lastInterval = Time.realtimeSinceStartup;
        frames = 0;
    }
    /// <summary>
    /// OnGUI can run several times per frame, so samples count GUI events rather than frames.
    /// </summary>
    public void OnGUI()
    {
        
        LevelsAnalytics();
    }
    public void Update()
    {
        ++frames;
        float timeNow = Time.realtimeSinceStartup;
        if (timeNow > lastInterval + updateInterval)
        {
            fps = frames / (timeNow-lastInterval);
            frames = 0;
            lastInterval = timeNow;
        }
    }
    void LevelsAnalytics()
    {
        if (fps < 45)
        {
            lowFpsSamples++;
        }
        else if (fps > 75)
        {
            highFpsSamples++;
        }
        else
        {
            mediumFpsSamples++;
        }
        if (highFpsSamples > TEST_RANGE)
        {
            if (QualitySettings.GetQualityLevel() < 5)
            {
                QualitySettings.IncreaseLevel();
            }
        }
        else if (lowFpsSamples > TEST_RANGE)
        {
            if (QualitySettings.GetQualityLevel() > 0)
            {
                QualitySettings.DecreaseLevel();
            }
        }
        if (lowFpsSamples > TEST_RANGE || mediumFpsSamples > TEST_RANGE || highFpsSamples > TEST_RANGE)
        {
            lowFpsSamples = highFpsSamples = mediumFpsSamples = 0;
        }
    }
}
