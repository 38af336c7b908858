/*
 * Estimates frames per second by counting frames and summing Time.deltaTime until the total
 * reaches m_refreshTime, then storing frames divided by elapsed time. GetLastFramerate returns 0
 * until the first window completes.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour {

    #region Variables
    float m_timeCounter = 0.0f;
    float m_lastFramerate = 0.0f;
    float m_refreshTime = 1.0f;

    int m_frameCounter = 0;
    #endregion

    #region MonoBehaviour functions
    void Start () {
	
	}

    void Update()
    {
        if (m_timeCounter < m_refreshTime)
        {
            m_timeCounter += Time.deltaTime;
            m_frameCounter++;
        }
        else
        {
            // For example, 60 frames over 1.01 s gives about 59.4, and the frame that resets the
            // counters is not counted.
            m_lastFramerate = m_frameCounter / m_timeCounter;
            m_frameCounter = 0;
            m_timeCounter = 0.0f;
        }
    }
    #endregion

    #region Functions

    public float GetLastFramerate()
    {
        return m_lastFramerate;
    }
    #endregion
}
