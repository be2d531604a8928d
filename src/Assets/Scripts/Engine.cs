/*
 * Simulates the boat's propulsion. Each update sets a thrust cap from the operation mode, fuel,
 * battery charge and the damage states reported by Systems. It ramps current thrust toward the
 * telegraph's share of that cap and integrates it into damped velocity, propeller RPM and output
 * power. Fuel and battery levels change in computeConsumption, which runs at the end of update and
 * acts only once at least one warped second has built up. init sets every field, including the
 * tuning constants; load and save copy only a subset to and from GameData, so the constants stay
 * zero unless init has run.
 */
using UnityEngine;

public class Engine
{
    /// <summary>
    /// Telegraph step. update handles -3 through 5: step n caps thrust at n/5 of the current
    /// maximum, and any other value leaves thrust unchanged.
    /// </summary>
    private int _engineTelegraph;
    private OperationMode _operationMode;
    private float _maxForwardThrust;
    private float _maxBackwardThrust;

    private float _power;
    private float _velocity;

    private float _linearDamping;

    private float _propellerRPM;

    /// <summary>
    /// Full tank, in the same integer units that consumption subtracts. getDieselOilPercent scales
    /// against it.
    /// </summary>
    private const int MAX_DIESEL_OIL = 440000000;
    private int _dieselOil;
    private float _batteryPercent;
    /// <summary>
    /// Warped game seconds gathered since consumption was last applied. It goes back to zero each
    /// time computeConsumption acts.
    /// </summary>
    private float _passedTime;

    private float _maxThrust;
    private float _currentThrust;
    /// <summary>
    /// Thrust change per real second while ramping toward the telegraph's cap.
    /// </summary>
    private float _accelerationFactor;

    //Referenz auf die Systeme des Bootes
    private Systems _systems;

    public Engine(Systems systems)
    {
        _systems = systems;
    }

    /// <summary>
    /// Restores only these seven fields. _maxThrust, _accelerationFactor, _linearDamping,
    /// _propellerRPM and _passedTime keep whatever init or earlier updates left.
    /// </summary>
    public void load()
    {
        _engineTelegraph = GameData._instance._EngineEngineTelegraph;
        _operationMode = GameData._instance._EngineOperationMode;
        _power = GameData._instance._EnginePower;
        _velocity = GameData._instance._EngineVelocity;
        _dieselOil = GameData._instance._EngineDieselOil;
        _batteryPercent = GameData._instance._EngineBatteryPercent;
        _currentThrust = GameData._instance._EngineCurrentThrust;
    }

    public void save()
    {
        GameData._instance._EngineEngineTelegraph = _engineTelegraph;
        GameData._instance._EngineOperationMode = _operationMode;
        GameData._instance._EnginePower = _power;
        GameData._instance._EngineVelocity = _velocity;
        GameData._instance._EngineDieselOil = _dieselOil;
        GameData._instance._EngineBatteryPercent = _batteryPercent;
        GameData._instance._EngineCurrentThrust = _currentThrust;
    }

    /// <summary>
    /// Starts stopped in diesel mode with a full tank and full battery, with a base cap of 5.0
    /// thrust units.
    /// </summary>
    public void init()
    {
        _engineTelegraph = 0;
        _operationMode = OperationMode.DIESEL;
        _maxForwardThrust = 0.12f;
        _maxBackwardThrust = _maxForwardThrust;
        _power = 0;
        _linearDamping = 0.8f;
        _propellerRPM = 0;
        _dieselOil = MAX_DIESEL_OIL;
        _batteryPercent = 100.0f;
        _passedTime = 0;
        _velocity = 0;
        _maxThrust = 5.0f;
        _currentThrust = 0.0f;

        _accelerationFactor = 4.0f;
    }

	public void update(float timewarp)
    {
        // timewarp reaches only computeConsumption. Thrust, velocity, RPM and power advance by
        // unwarped Time.deltaTime.
        float maxThrust = _maxThrust;


        if (_operationMode == OperationMode.BATTERY)
        {
            // Battery mode cuts the cap to 43%, so 5.0 becomes 2.15. Each damaged unit halves it
            // again (both damaged gives 0.5375). A charge under 1%, or a wrecked or flooded unit,
            // gives zero.
            maxThrust *= 0.43f;
            if (_batteryPercent < 1.0f)
            {
                maxThrust = 0.0f;
            }

            if (_systems.getBatteriesStatus() != Systems.Status.OK && _systems.getBatteriesStatus() != Systems.Status.REPAIRED)
            {
                maxThrust *= 0.5f;
            }

            if (_systems.getElectricEngineStatus() != Systems.Status.OK && _systems.getElectricEngineStatus() != Systems.Status.REPAIRED)
            {
                maxThrust *= 0.5f;
            }


            if (_systems.getBatteriesStatus() == Systems.Status.WRECKED || _systems.getBatteriesStatus() == Systems.Status.FLOODED ||
                    _systems.getElectricEngineStatus() == Systems.Status.WRECKED || _systems.getElectricEngineStatus() == Systems.Status.FLOODED)
            {
                maxThrust = 0.0f;
            }
        }
        else
        {
            // An empty tank zeroes the cap before the engine scaling below.
            if (_dieselOil == 0)
            {
                maxThrust = 0.0f;
            }

            // The cap scales with working engines over four; three working engines give 0.75 × 5.0
            // = 3.75.
            float effectFactor = _systems.getNumberOfWorkingDieselEngines() / 4.0f;
            maxThrust *= effectFactor;
        }
        
        // Each case first moves thrust by accelerationFactor × deltaTime toward its cap. Once
        // thrust is past the cap, the same frame takes back 1.1 times that, for a net drift back
        // of 0.4 per second, so thrust hovers at the cap. Example: going from step 5 to step 2
        // with four engines (cap 2.0), thrust falls from 5.0 at about 0.4 per second, which takes
        // roughly 7.5 s.
        switch (_engineTelegraph)
        {
            case -3:
                _currentThrust -= _accelerationFactor * Time.deltaTime;
                if (_currentThrust < -maxThrust*3.0f/5.0f)
                {
                    _currentThrust += 1.1f*_accelerationFactor * Time.deltaTime;
                }
                break;
            case -2:
                _currentThrust -= _accelerationFactor * Time.deltaTime;
                if (_currentThrust < -maxThrust*2.0f/5.0f)
                {
                    _currentThrust += 1.1f*_accelerationFactor * Time.deltaTime;
                }
                break;
            case -1:
                _currentThrust -= _accelerationFactor * Time.deltaTime;
                if (_currentThrust < -maxThrust * 1.0f / 5.0f)
                {
                    _currentThrust += 1.1f * _accelerationFactor * Time.deltaTime;
                }
                break;
            case 0:
                // Idle decays thrust by 0.1% per call rather than per second, so the decay speed
                // follows the frame rate.
                _currentThrust *= 0.999f;
                break;
            case 1:
                _currentThrust += _accelerationFactor * Time.deltaTime;
                if (_currentThrust > maxThrust * 1.0f / 5.0f)
                {
                    _currentThrust -= 1.1f * _accelerationFactor * Time.deltaTime;
                }
                break;
            case 2:
                _currentThrust += _accelerationFactor * Time.deltaTime;
                if (_currentThrust > maxThrust * 2.0f / 5.0f)
                {
                    _currentThrust -= 1.1f * _accelerationFactor * Time.deltaTime;
                }
                break;
            case 3:
                _currentThrust += _accelerationFactor * Time.deltaTime;
                if (_currentThrust > maxThrust * 3.0f/5.0f)
                {
                    _currentThrust -= 1.1f * _accelerationFactor * Time.deltaTime;
                }
                break;
            case 4:
                _currentThrust += _accelerationFactor * Time.deltaTime;
                if (_currentThrust > maxThrust * 4.0f / 5.0f)
                {
                    _currentThrust -= 1.1f * _accelerationFactor * Time.deltaTime;
                    
                }
                break;
            case 5:
                _currentThrust += _accelerationFactor * Time.deltaTime;
                if (_currentThrust > maxThrust * 5.0f / 5.0f)
                {
                    _currentThrust -= 1.1f * _accelerationFactor * Time.deltaTime;
                }
                break;
            default:
                break;
        }

        // Velocity integrates thrust and is then damped.
        _velocity += Time.deltaTime * _currentThrust;

        float deltaTime = Time.deltaTime;

        // Pow(0.8, dt) keeps 80% per second whatever the frame length; two frames of 0.5 s each
        // keep 0.894, and 0.894 × 0.894 ≈ 0.8.
        float effectiveDamping = Mathf.Pow(_linearDamping, deltaTime);
        _velocity *= effectiveDamping;

        // RPM and power build in proportion to telegraph and cap only while the telegraph is
        // non-zero, but the decay below always runs.
        if (_engineTelegraph != 0)
        {
            _propellerRPM += _engineTelegraph * maxThrust * deltaTime;
            _power += _engineTelegraph / 5.0f * maxThrust * deltaTime;
        }
        _power *= effectiveDamping;
        // RPM is damped by the cube of the factor, keeping 0.512 per second, so it falls faster
        // than power.
        _propellerRPM *= effectiveDamping * effectiveDamping * effectiveDamping;

        computeConsumption(timewarp);
	}

    public void reset()
    {
        _engineTelegraph = 0;
        // The telegraph has just been zeroed, so this expression gives 0 and power is cleared. RPM
        // and current thrust are left unchanged.
        _power = _engineTelegraph / 5.0f * _maxForwardThrust * Time.deltaTime;
        _velocity = 0;
    }

    public float getOutputPower()
    {
        return _power;
    }

    public float getVelocity()
    {
        return _velocity;
    }

    public void setTelegraph(int telegraph)
    {
        _engineTelegraph = telegraph;
    }

    public int getTelegraph()
    {
        return _engineTelegraph;
    }

    public float getRPM()
    {
        return _propellerRPM;
    }

    public enum OperationMode { BATTERY = 0, DIESEL = 1 }
    //Motor wird durch Dieselaggregate oder durch Batterien betrieben

    public void setOperationMode(OperationMode operationMode)
    {
        _operationMode = operationMode;
    }

    public OperationMode getOperationMode()
    {
        return _operationMode;
    }

    public float getDieselOilPercent()
    {
        // The float cast before dividing avoids integer division; 220,000,000 gives 50.
        return 100 * (float)_dieselOil / MAX_DIESEL_OIL;
    }

    public float getBatteryPercent()
    {
        return _batteryPercent;
    }

    /// <summary>
    /// Applies fuel and battery changes in lumps after at least one warped second, then restarts
    /// the count. The amounts scale with the whole accumulated time, so high warp gives larger
    /// steps.
    /// </summary>
    private void computeConsumption(float timewarp)
    {
        _passedTime += Time.deltaTime * timewarp;
        if (_passedTime < 1.0f)
        {
            return;
        }

        // Above warp 100, fuel burns at the top rate of 444.4 per second in every mode and at
        // every telegraph step, without engine scaling. The battery only recharges. At that rate a
        // full tank lasts about 990,000 seconds.
        if (timewarp > 100.0f)
        {
            _dieselOil -= (int)(_passedTime * 444.4f);
            if (_dieselOil < 0)
            {
                _dieselOil = 0;
            }

            if (_dieselOil > 0)
            {
                if (_systems.getBatteriesStatus() == Systems.Status.OK || _systems.getBatteriesStatus() == Systems.Status.REPAIRED)
                {
                    float effectFactor = _systems.getNumberOfWorkingDieselEngines() / 4.0f;

                    if (_batteryPercent < 80.0f)
                    {
                        _batteryPercent += _passedTime * 0.0056f * effectFactor;
                    }
                    else
                    {
                        _batteryPercent += _passedTime * 0.0042f * effectFactor;
                    }
                    if (_batteryPercent > 100)
                    {
                        _batteryPercent = 100;
                    }
                }
            }

            _passedTime = 0.0f;
            return;
        }

        if (_operationMode == OperationMode.BATTERY)//im Batterieantrieb (nur 43% der Leistung, aber auch deutlich mehr Stealth)
        {
            // Battery drain in percent per second follows the telegraph magnitude; step 5 empties
            // a full battery in about 3,570 s. A damaged electric engine, or a magnitude above 5,
            // means no drain.
            int absTele = Mathf.Abs(_engineTelegraph);
            if (_systems.getElectricEngineStatus() == Systems.Status.OK || _systems.getElectricEngineStatus() == Systems.Status.REPAIRED)
            {
                switch (absTele)
                {
                    case 0: _batteryPercent -= _passedTime * 0.001f; break;
                    case 1: _batteryPercent -= _passedTime * 0.0035f; break;
                    case 2: _batteryPercent -= _passedTime * 0.007f; break;
                    case 3: _batteryPercent -= _passedTime * 0.014f; break;
                    case 4: _batteryPercent -= _passedTime * 0.021f; break;
                    case 5: _batteryPercent -= _passedTime * 0.028f; break;
                }
            }

            if (_batteryPercent < 0)
            {
                _batteryPercent = 0;
            }
        }
        else//im normalen Dieselbetrieb
        {
            // Recharge needs fuel and healthy batteries. It slows from 0.0056 to 0.0042 percent
            // per second at 80% or more, scales with working engines, and is capped at 100.
            if (_dieselOil > 0)
            {
                if (_systems.getBatteriesStatus() == Systems.Status.OK || _systems.getBatteriesStatus() == Systems.Status.REPAIRED)
                {
                    float effectFactor = _systems.getNumberOfWorkingDieselEngines() / 4.0f;

                    if (_batteryPercent < 80.0f)
                    {
                        _batteryPercent += _passedTime * 0.0056f * effectFactor;
                    }
                    else
                    {
                        _batteryPercent += _passedTime * 0.0042f * effectFactor;
                    }
                    if (_batteryPercent > 100)
                    {
                        _batteryPercent = 100;
                    }
                }
            }

            int absTele = Mathf.Abs(_engineTelegraph);
            if (absTele == 0)//Im Leerlauf, um für Lichter/Funk/Winkelmesstieren Strom zu erzeugen.
            {
                float effectFactor = _systems.getNumberOfWorkingDieselEngines() / 4.0f;
                // Idle burns at the same 22.2 per second as step 1.
                _dieselOil -= (int)(_passedTime * 22.2f * effectFactor);
            }
            else
            {
                float effectFactor = _systems.getNumberOfWorkingDieselEngines() / 4.0f;

                // The (int) casts truncate each lump. One second at step 1 with one working engine
                // burns 22.2 × 0.25 = 5.55, which is taken as 5.
                switch (absTele)
                {
                    case 1: _dieselOil -= (int)(_passedTime * 22.2f * effectFactor); break;
                    case 2: _dieselOil -= (int)(_passedTime * 66.7f * effectFactor); break;
                    case 3: _dieselOil -= (int)(_passedTime * 133.3f * effectFactor); break;
                    case 4: _dieselOil -= (int)(_passedTime * 266.7f * effectFactor); break;
                    case 5: _dieselOil -= (int)(_passedTime * 444.4f * effectFactor); break;
                }

                
            }

            if (_dieselOil < 0)
            {
                _dieselOil = 0;
            }
        }

        _passedTime = 0;
    }
}
