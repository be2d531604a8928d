/*
 * Moves the actual rudder toward a commanded value over time, scaled by the session's time warp
 * and kept within -1 to 1. init must run before update, because update reads the warp from the
 * Session that init finds.
 */
using UnityEngine;

public class RudderSteering
{
    private Session _session;
    private float _rudder;
    private float _currentRudder;

    private float _rudderThrust;
    
    
    public RudderSteering()
    {

    }

    public void init()
    {
        _rudder = 0.0f;
        _currentRudder = 0.0f;
        // Constant returned by getRudderThrust; load and save do not store it.
        _rudderThrust = -0.5f;

        GameObject session = GameObject.Find("Session");
        _session = session.GetComponent<Session>();
    }

    public void load()
    {
        _rudder = GameData._instance._RuddersteeringRudder;
        _currentRudder = GameData._instance._RuddersteeringCurrentRudder;
    }

    public void save()
    {
        GameData._instance._RuddersteeringRudder = _rudder;
        GameData._instance._RuddersteeringCurrentRudder = _currentRudder;
    }

    public void update()
    {
        // Each frame closes restDistance × deltaTime × warp / 2; at 0.02 s and warp 1 that is 1%
        // of the gap. The clamps keep high warp from overshooting the target.
        float restDistance = _rudder - _currentRudder;
        float timewarp = _session.getTimeWarp();
        float newRudder = restDistance * Time.deltaTime * timewarp/2.0f;
        if (restDistance < 0.0f)
        {
            newRudder = Mathf.Clamp(newRudder, restDistance, 0.0f);
        }
        else if (restDistance > 0.0f)
        {
            newRudder = Mathf.Clamp(newRudder, 0.0f, restDistance);
        }

        _currentRudder += newRudder;
        _currentRudder = Mathf.Clamp(_currentRudder, -1.0f, 1.0f);
    }

    public void reset()
    {
        _rudder = 0.0f;
        _currentRudder = 0.0f;
    }

    public void setRudder(float rudder)
    {
        _rudder = rudder;
    }

    public float getCurrentRudder()
    {
        return _currentRudder;
    }

    public float getRudderThrust()
    {
        return _rudderThrust;
    }
}
