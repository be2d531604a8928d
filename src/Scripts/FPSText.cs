using UnityEngine;
using System;

// Attach this script to the object holding the tk2dTextMesh that displays the FPS.
public class FPSText : MonoBehaviour
{
    tk2dTextMesh _text;
    // Frames/second indicator.
    //
    // It calculates frames/second over each updateInterval,
    // so the display does not keep changing wildly.
    //
    // It is also fairly accurate at very low FPS counts (<10).
    // We do this not by simply counting frames per interval, but
    // by accumulating FPS for each frame. This way we end up with
    // correct overall FPS even if the interval renders something like
    // 5.5 frames.
    
    public  float _updateInterval = 0.5f;
    
    float accum   = 0.0f; // FPS accumulated over the interval
    int   frames  = 0; // Frames drawn over the interval
    float timeleft; // Left time for current interval
    
    /// <summary>
    /// The minimum starts at 100, so readings at or above 100 never lower it. The maximum starts at
    /// 0, so the first interval sets it.
    /// </summary>
    float _minFPS = 100.0f;
    float _maxFPS = 0.0f;
    
    void Start()
    {
        _text = GetComponent<tk2dTextMesh>();
        timeleft = _updateInterval;
    }
    
    void Update()
    {
        timeleft -= Time.deltaTime;
        // Each frame adds its own rate, scaled by timeScale, so the result is an average of
        // per-frame FPS. Five frames of 0.1 s each give accum 50 and fps 10.
        accum += Time.timeScale/Time.deltaTime;
        ++frames;
        
        // Interval ended - update text and start new interval
        if( timeleft <= 0.0 )
        {
            // display one fractional digit (F1 format)
            float fps = accum/frames;
            if(fps < _minFPS)
            {
                _minFPS = fps;
            }
            if(fps > _maxFPS)
            {
                _maxFPS = fps;
            }
            string format = String.Format("FPS: {0:F1} ({1:F1}/{2:F1})",fps, _minFPS, _maxFPS);
            _text.text = format;
            _text.Commit();
            // Overshoot past zero is dropped, so each interval lasts at least _updateInterval.
            timeleft = _updateInterval;
            accum = 0.0f;
            frames = 0;
        }
    }
}
