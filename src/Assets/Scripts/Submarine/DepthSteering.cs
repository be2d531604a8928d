using UnityEngine;

public class DepthSteering
{
	Submarine _submarine;
	
	float _depth;
	
	float _maxDiveThrust;
	float _diveDamping;
	
	float _dive;
	
	float _ballastTank;
	float _ballastDamping;
	float _maxBallastTank;
	
	bool _sink;

	Systems _systems;

	public DepthSteering (Systems systems)
	{
		_systems = systems;
	}

	public void load()
	{
		_depth = GameData._instance._DepthSteeringDepth;

		_sink = GameData._instance._DepthSteeringSink;

#if UNITY_EDITOR
		Debug.Log("Game Loaded");
#endif
	}
	
	public void save()
	{
		GameData._instance._DepthSteeringDepth = _depth;

		GameData._instance._DepthSteeringSink = _sink;

#if UNITY_EDITOR
		Debug.Log("Game saved");
#endif
	}

	public void init()
	{
		GameObject submarine = GameObject.Find("us_balao");
		
		_submarine = submarine.GetComponent<Submarine>();
		
		_depth = 0.0f;
		
		_maxDiveThrust = 0.02f;
		_diveDamping = 0.0001f;
		
		_dive = 0;
		
		_ballastTank = 0.0f;
		_ballastDamping = 0.6f;
		_maxBallastTank = 15.0f;
		
		_sink = false;
	}
	
	public void update()
	{
		float deltaTime = Time.deltaTime;
		
		if (_sink)
		{
			_ballastTank += 1.0f*deltaTime;

			_ballastTank = Mathf.Clamp(_ballastTank, -_maxBallastTank, _maxBallastTank);
			
			_dive -= 2.0f * _maxDiveThrust * deltaTime;
			
			_dive *= Mathf.Pow(_diveDamping, deltaTime);
		}
		else
		{
			float airBubblePercent = _submarine.getAirPercent();
			
			float realDepth = _submarine.transform.position.y;

			float diff = -(Constants.METER_PER_UNIT * realDepth + _depth);
			
			float testDiff = diff;
			
			diff = Mathf.Clamp(diff, -1.0f, 2.0f);

			float velocity = -_submarine.transform.InverseTransformDirection(_submarine.GetComponent<Rigidbody>().velocity).z;

			if (testDiff < -3.0f && velocity >= 0.0f)
			{
				_ballastTank -= 0.5f*deltaTime;
			}
			else if (testDiff > 3.0f && velocity >= 0.0f)
			{
				_submarine.decreaseAirPercentLevelDepthChange(0.33f);
				
				if (airBubblePercent > 1.0f)
				{
					_ballastTank += 0.5f*deltaTime;
				}
			}
			
			_ballastTank = Mathf.Clamp(_ballastTank, -_maxBallastTank, _maxBallastTank);
			
			float ballastDamping = Mathf.Pow(_ballastDamping, deltaTime);
			
			if (Mathf.Abs(testDiff) < 10.0f)
			{
				_ballastTank *= ballastDamping;
			}
			
			if (_submarine.isUnderWater() && Mathf.Abs(testDiff) < 0.5f)
			{
				_ballastTank *= ballastDamping/2.0f;
			}
			
			float factor = Mathf.Abs(_ballastTank/_maxBallastTank);
			
			if (factor < 0.25f)
			{
				factor = 0.25f;
			}
			
			if (diff > 0 && factor < 0.5f)
			{
				factor = 0.5f;
			}
			
			if ((diff <= 0 && _ballastTank <= 0) || (diff >= 0 && _ballastTank >= 0))
			{
				_dive += diff * _maxDiveThrust * deltaTime * factor;
			}
			
			_dive *= Mathf.Pow(_diveDamping, deltaTime);
			
			if (_systems.getDivePlanesStatus() != Systems.Status.OK && _systems.getDivePlanesStatus() != Systems.Status.REPAIRED)
			{
				_ballastTank *= 0.5f;
				_dive *= 0.5f;
			}
		}
	}
	
	public void reset()
	{
		_ballastTank = 0.0f;
		
		_dive = 0.0f;
		
		_depth = 0.0f;
	}
	
	public void sink()
	{
		_sink = true;
	}
	
	public void setDepth(float depth)
	{
		_depth = depth;
	}
	
	public float getBallastTank()
	{
		return _ballastTank;
	}
	
	public float getDive()
	{
		return _dive;
	}
}
