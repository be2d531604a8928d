/*
 * Tracks the damage state of ten submarine compartments and four single diesels. It keeps a queue
 * of damaged systems and advances the repair of the system at the head of that queue. Each one is
 * a Sys record holding a status, accumulated repair time and the time a repair needs. init must
 * run first to create the records and look up the Session and submarine scene objects; load and
 * save then copy the records to and from GameData. Per-system setters apply the damage rules, keep
 * the queue in step and post messages through the submarine, and priority setters move a system to
 * the head. update is meant to run once per frame, as it adds Time.deltaTime; it scales that by
 * the session time warp and, while bridge mode is not possible, turns to a queued system that can
 * be repaired under water.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Systems
{
    /// <summary>
    /// REPAIRED is kept apart from OK because a DAMAGED hit on a REPAIRED system turns it WRECKED
    /// in the setters below, while the same hit on an OK system only damages it. REPAIRING marks
    /// the queue head while update works on it.
    /// </summary>
    public enum Status { OK, DAMAGED, FLOODED, WRECKED, REPAIRING, REPAIRED }
    /// <summary>
    /// Each Sys is built with one of these. The group diesel record and the four single diesels all
    /// share DIESEL, so the code tells them apart by field, or in update by name, never by type.
    /// </summary>
    public enum Type { FWDTORP, AFTTORP, GUN, MIDSHIP, TOWER, ELECTRIC, DIESEL, BATT, FUEL, DIVE }

    private Sys _fwdTorpedoRoom;
    private Sys _aftTorpedoRoom;
    private Sys _deckGun;
    private Sys _midShip;
    private Sys _conningTower;
    private Sys _electricEngine;
    /// <summary>
    /// Group diesel record: this is the one that enters the repair queue and carries the diesel
    /// status messages, while the four single records below only track which engines run.
    /// </summary>
    private Sys _dieselEngines;
    /// <summary>
    /// The single diesels never join _systemsToRepair; they change only in setDieselEnginesStatus,
    /// and in update when the group repair finishes.
    /// </summary>
    private Sys _diesel1;
    private Sys _diesel2;
    private Sys _diesel3;
    private Sys _diesel4;
    private Sys _batteries;
    private Sys _fuelTank;
    private Sys _divePlanes;
    /// <summary>
    /// _session supplies the time warp factor. _submarine receives every status message and answers
    /// whether bridge mode is possible. Both are looked up in init.
    /// </summary>
    private Session _session;
    private Submarine _submarine;
    /// <summary>
    /// Queue of Sys records awaiting repair, and index 0 is the one update works on. The setters
    /// and priority methods keep each record in it at most once, by checking Contains before Add
    /// and by calling Remove before Insert.
    /// </summary>
    private ArrayList _systemsToRepair;

    public Systems()
    {
    }

    /// <summary>
    /// Must run before any other member, since all of them read the Sys fields and the two scene
    /// references set here. Each compartment needs 180 units of deltaTime times time warp to
    /// repair, which is 180 seconds at warp 1. Each also gets a flag saying whether update may work
    /// on it while bridge mode is not possible.
    /// </summary>
    public void init()
    {
        _fwdTorpedoRoom = new Sys(Type.FWDTORP, "FWD Torpedo Room");
        _fwdTorpedoRoom._repairFinishTime = 180;
        _fwdTorpedoRoom._canBeRepairedUnderWater = true;
        _aftTorpedoRoom = new Sys(Type.AFTTORP, "AFT Torpedo Room");
        _aftTorpedoRoom._repairFinishTime = 180;
        _aftTorpedoRoom._canBeRepairedUnderWater = true;
        _deckGun = new Sys(Type.GUN, "Deck Gun");
        _deckGun._repairFinishTime = 180;
        _deckGun._canBeRepairedUnderWater = false;
        _midShip = new Sys(Type.MIDSHIP, "Mid Ship");
        _midShip._repairFinishTime = 180;
        _midShip._canBeRepairedUnderWater = true;
        _conningTower = new Sys(Type.TOWER, "Conning Tower");
        _conningTower._repairFinishTime = 180;
        _conningTower._canBeRepairedUnderWater = false;
        _electricEngine = new Sys(Type.ELECTRIC, "Electric Engines");
        _electricEngine._repairFinishTime = 180;
        _electricEngine._canBeRepairedUnderWater = true;
        _dieselEngines = new Sys(Type.DIESEL, "Diesel Engines");
        _dieselEngines._repairFinishTime = 180;
        _dieselEngines._canBeRepairedUnderWater = true;
        // The single diesels get no repair settings, because they never enter the repair queue.
        _diesel1 = new Sys(Type.DIESEL, "Diesel 1");
        _diesel2 = new Sys(Type.DIESEL, "Diesel 2");
        _diesel3 = new Sys(Type.DIESEL, "Diesel 3");
        _diesel4 = new Sys(Type.DIESEL, "Diesel 4");
        _batteries = new Sys(Type.BATT, "Batteries");
        _batteries._repairFinishTime = 180;
        _batteries._canBeRepairedUnderWater = true;
        _fuelTank = new Sys(Type.FUEL, "Fuel Tanks");
        _fuelTank._repairFinishTime = 180;
        _fuelTank._canBeRepairedUnderWater = false;
        _divePlanes = new Sys(Type.DIVE, "Dive Planes");
        _divePlanes._repairFinishTime = 180;
        _divePlanes._canBeRepairedUnderWater = false;

        // GameObject.Find matches by object name, so these lines need scene objects named exactly
        // Session and us_balao to exist when init runs.
        _session = GameObject.Find("Session").GetComponent<Session>();
        _submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
        _systemsToRepair = new ArrayList();
    }

    /// <summary>
    /// Overwrites every record with values kept in GameData, including the finish times that init
    /// set, so init must have created the records first.
    /// </summary>
    public void load()
    {
        _fwdTorpedoRoom._status = GameData._instance._SystemsStatusFwdTorpedoRoom;
        _fwdTorpedoRoom._repairTime = GameData._instance._SystemsRepairTimeFwdTorpedoRoom;
        _fwdTorpedoRoom._repairFinishTime = GameData._instance._SystemsRepairFinishTimeFwdTorpedoRoom;

        _aftTorpedoRoom._status = GameData._instance._SystemsStatusAftTorpedoRoom;
        _aftTorpedoRoom._repairTime = GameData._instance._SystemsRepairTimeAftTorpedoRoom;
        _aftTorpedoRoom._repairFinishTime = GameData._instance._SystemsRepairFinishTimeAftTorpedoRoom;

        _deckGun._status = GameData._instance._SystemsStatusDeckGun;
        _deckGun._repairTime = GameData._instance._SystemsRepairTimeDeckGun;
        _deckGun._repairFinishTime = GameData._instance._SystemsRepairFinishTimeDeckGun;

        _midShip._status = GameData._instance._SystemsStatusMidShip;
        _midShip._repairTime = GameData._instance._SystemsRepairTimeMidShip;
        _midShip._repairFinishTime = GameData._instance._SystemsRepairFinishTimeMidShip;

        _conningTower._status = GameData._instance._SystemsStatusConningTower;
        _conningTower._repairTime = GameData._instance._SystemsRepairTimeConningTower;
        _conningTower._repairFinishTime = GameData._instance._SystemsRepairFinishTimeConningTower;

        _electricEngine._status = GameData._instance._SystemsStatusElectricEngine;
        _electricEngine._repairTime = GameData._instance._SystemsRepairTimeElectricEngine;
        _electricEngine._repairFinishTime = GameData._instance._SystemsRepairFinishTimeElectricEngine;

        _dieselEngines._status = GameData._instance._SystemsStatusDieselEngines;
        _dieselEngines._repairTime = GameData._instance._SystemsRepairTimeDieselEngines;
        _dieselEngines._repairFinishTime = GameData._instance._SystemsRepairFinishTimeDieselEngines;

        _diesel1._status = GameData._instance._SystemsStatusDiesel1;
        _diesel1._repairTime = GameData._instance._SystemsRepairTimeDiesel1;
        _diesel1._repairFinishTime = GameData._instance._SystemsRepairFinishTimeDiesel1;

        _diesel2._status = GameData._instance._SystemsStatusDiesel2;
        _diesel2._repairTime = GameData._instance._SystemsRepairTimeDiesel2;
        _diesel2._repairFinishTime = GameData._instance._SystemsRepairFinishTimeDiesel2;

        _diesel3._status = GameData._instance._SystemsStatusDiesel3;
        _diesel3._repairTime = GameData._instance._SystemsRepairTimeDiesel3;
        _diesel3._repairFinishTime = GameData._instance._SystemsRepairFinishTimeDiesel3;

        _diesel4._status = GameData._instance._SystemsStatusDiesel4;
        _diesel4._repairTime = GameData._instance._SystemsRepairTimeDiesel4;
        _diesel4._repairFinishTime = GameData._instance._SystemsRepairFinishTimeDiesel4;

        _batteries._status = GameData._instance._SystemsStatusBatteries;
        _batteries._repairTime = GameData._instance._SystemsRepairTimeBatteries;
        _batteries._repairFinishTime = GameData._instance._SystemsRepairFinishTimeBatteries;

        _fuelTank._status = GameData._instance._SystemsStatusFuelTank;
        _fuelTank._repairTime = GameData._instance._SystemsRepairTimeFuelTank;
        _fuelTank._repairFinishTime = GameData._instance._SystemsRepairFinishTimeFuelTank;

        _divePlanes._status = GameData._instance._SystemsStatusDivePlanes;
        _divePlanes._repairTime = GameData._instance._SystemsRepairTimeDivePlanes;
        _divePlanes._repairFinishTime = GameData._instance._SystemsRepairFinishTimeDivePlanes;

        // the systems waiting for repair follow from their statuses, the one under repair first
        foreach (Sys sys in new Sys[] { _fwdTorpedoRoom, _aftTorpedoRoom, _deckGun, _midShip, _conningTower, _electricEngine, _dieselEngines, _batteries, _fuelTank, _divePlanes })
            if (sys._status == Status.REPAIRING)
                _systemsToRepair.Insert(0, sys);
            else if (sys._status == Status.DAMAGED)
                _systemsToRepair.Add(sys);
    }

    /// <summary>
    /// Mirror of load, writing the same three values per record. The queue order is not written, so
    /// load rebuilds it in field order: dive planes queued before the deck gun come back behind it.
    /// </summary>
    public void save()
    {
        GameData._instance._SystemsStatusFwdTorpedoRoom = _fwdTorpedoRoom._status;
        GameData._instance._SystemsRepairTimeFwdTorpedoRoom = _fwdTorpedoRoom._repairTime;
        GameData._instance._SystemsRepairFinishTimeFwdTorpedoRoom = _fwdTorpedoRoom._repairFinishTime;

        GameData._instance._SystemsStatusAftTorpedoRoom = _aftTorpedoRoom._status;
        GameData._instance._SystemsRepairTimeAftTorpedoRoom = _aftTorpedoRoom._repairTime;
        GameData._instance._SystemsRepairFinishTimeAftTorpedoRoom = _aftTorpedoRoom._repairFinishTime;

        GameData._instance._SystemsStatusDeckGun = _deckGun._status;
        GameData._instance._SystemsRepairTimeDeckGun = _deckGun._repairTime;
        GameData._instance._SystemsRepairFinishTimeDeckGun = _deckGun._repairFinishTime;

        GameData._instance._SystemsStatusMidShip = _midShip._status;
        GameData._instance._SystemsRepairTimeMidShip = _midShip._repairTime;
        GameData._instance._SystemsRepairFinishTimeMidShip = _midShip._repairFinishTime;

        GameData._instance._SystemsStatusConningTower = _conningTower._status;
        GameData._instance._SystemsRepairTimeConningTower = _conningTower._repairTime;
        GameData._instance._SystemsRepairFinishTimeConningTower = _conningTower._repairFinishTime;

        GameData._instance._SystemsStatusElectricEngine = _electricEngine._status;
        GameData._instance._SystemsRepairTimeElectricEngine = _electricEngine._repairTime;
        GameData._instance._SystemsRepairFinishTimeElectricEngine = _electricEngine._repairFinishTime;

        GameData._instance._SystemsStatusDieselEngines = _dieselEngines._status;
        GameData._instance._SystemsRepairTimeDieselEngines = _dieselEngines._repairTime;
        GameData._instance._SystemsRepairFinishTimeDieselEngines = _dieselEngines._repairFinishTime;

        GameData._instance._SystemsStatusDiesel1 = _diesel1._status;
        GameData._instance._SystemsRepairTimeDiesel1 = _diesel1._repairTime;
        GameData._instance._SystemsRepairFinishTimeDiesel1 = _diesel1._repairFinishTime;

        GameData._instance._SystemsStatusDiesel2 = _diesel2._status;
        GameData._instance._SystemsRepairTimeDiesel2 = _diesel2._repairTime;
        GameData._instance._SystemsRepairFinishTimeDiesel2 = _diesel2._repairFinishTime;

        GameData._instance._SystemsStatusDiesel3 = _diesel3._status;
        GameData._instance._SystemsRepairTimeDiesel3 = _diesel3._repairTime;
        GameData._instance._SystemsRepairFinishTimeDiesel3 = _diesel3._repairFinishTime;

        GameData._instance._SystemsStatusDiesel4 = _diesel4._status;
        GameData._instance._SystemsRepairTimeDiesel4 = _diesel4._repairTime;
        GameData._instance._SystemsRepairFinishTimeDiesel4 = _diesel4._repairFinishTime;

        GameData._instance._SystemsStatusBatteries = _batteries._status;
        GameData._instance._SystemsRepairTimeBatteries = _batteries._repairTime;
        GameData._instance._SystemsRepairFinishTimeBatteries = _batteries._repairFinishTime;

        GameData._instance._SystemsStatusFuelTank = _fuelTank._status;
        GameData._instance._SystemsRepairTimeFuelTank = _fuelTank._repairTime;
        GameData._instance._SystemsRepairFinishTimeFuelTank = _fuelTank._repairFinishTime;

        GameData._instance._SystemsStatusDivePlanes = _divePlanes._status;
        GameData._instance._SystemsRepairTimeDivePlanes = _divePlanes._repairTime;
        GameData._instance._SystemsRepairFinishTimeDivePlanes = _divePlanes._repairFinishTime;
    }

    /// <summary>
    /// Clearing the queue first matters for two reasons. The OK branch of setDieselEnginesStatus
    /// never touches the queue, and a WRECKED system set to OK skips queue handling. None of the
    /// calls below posts its own message, since setStatusMessage has no case for OK.
    /// </summary>
    public void reset()
    {
        _submarine.addStatusMessage("All systems have been repaired!");
        _systemsToRepair.Clear();

        setFwdTorpedoRoomStatus(Status.OK);
        setAftTorpedoRoomStatus(Status.OK);
        setDeckGunStatus(Status.OK);
        setBatteriesStatus(Status.OK);
        setConningTowerStatus(Status.OK);
        // With OK the engine count plays no part: all four single diesels and the group go
        // straight to OK.
        setDieselEnginesStatus(Status.OK, 4);
        setDivePlanesStatus(Status.OK);
        setElectricEngineStatus(Status.OK);
        setFuelTankStatus(Status.OK);
        setMidShipStatus(Status.OK);
    }

    /// <summary>
    /// Only REPAIRED, DAMAGED, WRECKED and FLOODED produce a message; OK and REPAIRING fall through
    /// the switch silently.
    /// </summary>
    public void setStatusMessage(string prefix, Systems.Status status)
    {
        switch (status)
        {
            case Systems.Status.REPAIRED:
                _submarine.addStatusMessage(prefix + " has been repaired and is operational again!");
                break;
            case Systems.Status.DAMAGED:
                _submarine.addStatusMessage(prefix + " has been damaged and needs repair!");
                break;
            case Systems.Status.WRECKED:
                _submarine.addStatusMessage(prefix + " is wrecked and not operational anymore!");
                break;
            case Systems.Status.FLOODED:
                _submarine.addStatusMessage(prefix + " is flooded and not operational anymore!");
                break;
        }
    }

    /// <summary>
    /// Progress of the repair as a percentage: with _repairTime 90 and _repairFinishTime 180 it
    /// returns 50. update sets _repairTime back to 0 when a repair completes, so a finished system
    /// reads 0 again.
    /// </summary>
    public float getFwdTorpedoRepairPercent()
    {
        return 100 * (_fwdTorpedoRoom._repairTime) / _fwdTorpedoRoom._repairFinishTime;
    }

    public Status getFwdTorpedoRoomStatus()
    {
        return _fwdTorpedoRoom._status;
    }
    /// <summary>
    /// A WRECKED room set to OK is restored with no queue change and no message. DAMAGED on a
    /// REPAIRED room makes it WRECKED, and DAMAGED is ignored on a FLOODED or WRECKED room. Any
    /// other status is taken as given. Afterwards a DAMAGED room is queued and any other status
    /// takes it out of the queue.
    /// </summary>
    public void setFwdTorpedoRoomStatus(Status status)
    {
        if (_fwdTorpedoRoom._status == Status.WRECKED && status == Status.OK)
            _fwdTorpedoRoom._status = status;
        else
        {
            // Example: a room that was hit and repaired earlier (REPAIRED) and is hit again goes
            // to WRECKED, leaves the queue and posts the wrecked message.
            if (status == Status.DAMAGED && _fwdTorpedoRoom._status == Status.REPAIRED)
                _fwdTorpedoRoom._status = Status.WRECKED;
            else if (status != Status.DAMAGED || (_fwdTorpedoRoom._status != Status.FLOODED && _fwdTorpedoRoom._status != Status.WRECKED))
                _fwdTorpedoRoom._status = status;

            // Remove does nothing when the room is not queued, and the Contains check keeps a
            // second hit from queueing it twice. A room that is REPAIRING and gets hit again keeps
            // its place and its accumulated _repairTime.
            if (_fwdTorpedoRoom._status != Status.DAMAGED)
                _systemsToRepair.Remove(_fwdTorpedoRoom);
            else if (!_systemsToRepair.Contains(_fwdTorpedoRoom))
                _systemsToRepair.Add(_fwdTorpedoRoom);

            setStatusMessage("FWD Torpedo Room", _fwdTorpedoRoom._status);
        }
    }

    /// <summary>
    /// Acts only while the room is DAMAGED. The old head is set back to DAMAGED so it stops showing
    /// REPAIRING, but its _repairTime is left alone, so its progress resumes when it reaches the
    /// head again.
    /// </summary>
    public void setFwdTorpedoRoomRepairPriority()
    {
        if (_fwdTorpedoRoom._status == Status.DAMAGED && _systemsToRepair.Count > 0)
        {
            Sys shouldBeRepairedFirst = (Sys)_systemsToRepair[0];
            shouldBeRepairedFirst._status = Status.DAMAGED;
            _systemsToRepair.Remove(_fwdTorpedoRoom);
            // Remove before Insert keeps the room from appearing twice. The message is posted even
            // when the room was already at the head.
            _systemsToRepair.Insert(0, _fwdTorpedoRoom);
            _submarine.addStatusMessage("Repairing FWD Torpedo Room now, aye captain!");
        }
    }

    public float getAftTorpedoRepairPercent()
    {
        return 100 * (_aftTorpedoRoom._repairTime) / _aftTorpedoRoom._repairFinishTime;
    }

    public Status getAftTorpedoRoomStatus()
    {
        return _aftTorpedoRoom._status;
    }
    /// <summary>
    /// Example: a FLOODED aft room hit with DAMAGED stays FLOODED, leaves the queue if it was
    /// there, and posts the flooded message again.
    /// </summary>
    public void setAftTorpedoRoomStatus(Status status)
    {
        if (_aftTorpedoRoom._status == Status.WRECKED && status == Status.OK)
            _aftTorpedoRoom._status = status;
        else
        {
            if (status == Status.DAMAGED && _aftTorpedoRoom._status == Status.REPAIRED)
                _aftTorpedoRoom._status = Status.WRECKED;
            else if (status != Status.DAMAGED || (_aftTorpedoRoom._status != Status.FLOODED && _aftTorpedoRoom._status != Status.WRECKED))
                _aftTorpedoRoom._status = status;

            if (_aftTorpedoRoom._status != Status.DAMAGED)
                _systemsToRepair.Remove(_aftTorpedoRoom);
            else if (!_systemsToRepair.Contains(_aftTorpedoRoom))
                _systemsToRepair.Add(_aftTorpedoRoom);

            setStatusMessage("AFT Torpedo Room", _aftTorpedoRoom._status);
        }
    }

    /// <summary>
    /// Example: the queue [Batteries (REPAIRING), Deck Gun, AFT Torpedo Room] becomes [AFT Torpedo
    /// Room, Batteries, Deck Gun], with Batteries back to DAMAGED.
    /// </summary>
    public void setAftTorpedoRoomRepairPriority()
    {
        if (_aftTorpedoRoom._status == Status.DAMAGED && _systemsToRepair.Count > 0)
        {
            Sys shouldBeRepairedFirst = (Sys)_systemsToRepair[0];
            shouldBeRepairedFirst._status = Status.DAMAGED;
            _systemsToRepair.Remove(_aftTorpedoRoom);
            _systemsToRepair.Insert(0, _aftTorpedoRoom);
            _submarine.addStatusMessage("Repairing AFT Torpedo Room now, aye captain!");
        }
    }

    public float getDeckGunRepairPercent()
    {
        return 100 * (_deckGun._repairTime) / _deckGun._repairFinishTime;
    }

    public Status getDeckGunStatus()
    {
        return _deckGun._status;
    }
    /// <summary>
    /// init marks the deck gun as not repairable under water, so once it is queued, update works on
    /// it only while the submarine reports that bridge mode is possible.
    /// </summary>
    public void setDeckGunStatus(Status status)
    {
        if (_deckGun._status == Status.WRECKED && status == Status.OK)
            _deckGun._status = status;
        else
        {
            if (status == Status.DAMAGED && _deckGun._status == Status.REPAIRED)
                _deckGun._status = Status.WRECKED;
            else if (status != Status.DAMAGED || (_deckGun._status != Status.FLOODED && _deckGun._status != Status.WRECKED))
                _deckGun._status = status;

            if (_deckGun._status != Status.DAMAGED)
                _systemsToRepair.Remove(_deckGun);
            else if (!_systemsToRepair.Contains(_deckGun))
                _systemsToRepair.Add(_deckGun);

            setStatusMessage("Deck Gun", _deckGun._status);
        }
    }

    /// <summary>
    /// While bridge mode is not possible, this priority lasts only until the next update, which
    /// moves the first queued system that can be repaired under water ahead of the gun. If there is
    /// no such system, the gun stays at the head as DAMAGED and makes no progress.
    /// </summary>
    public void setDeckGunRepairPriority()
    {
        if (_deckGun._status == Status.DAMAGED && _systemsToRepair.Count > 0)
        {
            Sys shouldBeRepairedFirst = (Sys)_systemsToRepair[0];
            shouldBeRepairedFirst._status = Status.DAMAGED;
            _systemsToRepair.Remove(_deckGun);
            _systemsToRepair.Insert(0, _deckGun);
            _submarine.addStatusMessage("Repairing Deck Gun now, aye captain!");
        }
    }

    public float getMidShipRepairPercent()
    {
        return 100 * (_midShip._repairTime) / _midShip._repairFinishTime;
    }

    public Status getMidShipStatus()
    {
        return _midShip._status;
    }
    /// <summary>
    /// A REPAIRING mid ship set to FLOODED or WRECKED leaves the queue at once, so update moves on
    /// to the next entry. Its _repairTime is not reset.
    /// </summary>
    public void setMidShipStatus(Status status)
    {
        if (_midShip._status == Status.WRECKED && status == Status.OK)
            _midShip._status = status;
        else
        {
            if (status == Status.DAMAGED && _midShip._status == Status.REPAIRED)
                _midShip._status = Status.WRECKED;
            else if (status != Status.DAMAGED || (_midShip._status != Status.FLOODED && _midShip._status != Status.WRECKED))
                _midShip._status = status;

            if (_midShip._status != Status.DAMAGED)
                _systemsToRepair.Remove(_midShip);
            else if (!_systemsToRepair.Contains(_midShip))
                _systemsToRepair.Add(_midShip);

            setStatusMessage("Mid Ship", _midShip._status);
        }
    }

    /// <summary>
    /// The mid ship can be repaired under water, so at the head it keeps its place in update
    /// whatever the diving state, until it completes or another priority call or setter moves it.
    /// </summary>
    public void setMidShipRepairPriority()
    {
        if (_midShip._status == Status.DAMAGED && _systemsToRepair.Count > 0)
        {
            Sys shouldBeRepairedFirst = (Sys)_systemsToRepair[0];
            shouldBeRepairedFirst._status = Status.DAMAGED;
            _systemsToRepair.Remove(_midShip);
            _systemsToRepair.Insert(0, _midShip);
            _submarine.addStatusMessage("Repairing Mid Ship now, aye captain!");
        }
    }

    public float getConningTowerRepairPercent()
    {
        return 100 * (_conningTower._repairTime) / _conningTower._repairFinishTime;
    }

    public Status getConningTowerStatus()
    {
        return _conningTower._status;
    }
    /// <summary>
    /// Setting REPAIRED directly also takes the tower out of the queue and posts the repaired
    /// message, without touching _repairTime.
    /// </summary>
    public void setConningTowerStatus(Status status)
    {
        if (_conningTower._status == Status.WRECKED && status == Status.OK)
            _conningTower._status = status;
        else
        {
            if (status == Status.DAMAGED && _conningTower._status == Status.REPAIRED)
                _conningTower._status = Status.WRECKED;
            else if (status != Status.DAMAGED || (_conningTower._status != Status.FLOODED && _conningTower._status != Status.WRECKED))
                _conningTower._status = status;

            if (_conningTower._status != Status.DAMAGED)
                _systemsToRepair.Remove(_conningTower);
            else if (!_systemsToRepair.Contains(_conningTower))
                _systemsToRepair.Add(_conningTower);

            setStatusMessage("Conning Tower", _conningTower._status);
        }
    }

    /// <summary>
    /// Like the deck gun, the tower cannot be repaired under water, so it holds the head only while
    /// bridge mode is possible or no other queued system qualifies.
    /// </summary>
    public void setConningTowerRepairPriority()
    {
        if (_conningTower._status == Status.DAMAGED && _systemsToRepair.Count > 0)
        {
            Sys shouldBeRepairedFirst = (Sys)_systemsToRepair[0];
            shouldBeRepairedFirst._status = Status.DAMAGED;
            _systemsToRepair.Remove(_conningTower);
            _systemsToRepair.Insert(0, _conningTower);
            _submarine.addStatusMessage("Repairing Conning Tower now, aye captain!");
        }
    }

    public float getElectricEngineRepairPercent()
    {
        return 100 * (_electricEngine._repairTime) / _electricEngine._repairFinishTime;
    }

    public Status getElectricEngineStatus()
    {
        return _electricEngine._status;
    }
    /// <summary>
    /// Example: OK on a DAMAGED engine removes it from the queue and posts nothing, because
    /// setStatusMessage ignores OK.
    /// </summary>
    public void setElectricEngineStatus(Status status)
    {
        if (_electricEngine._status == Status.WRECKED && status == Status.OK)
            _electricEngine._status = status;
        else
        {
            if (status == Status.DAMAGED && _electricEngine._status == Status.REPAIRED)
                _electricEngine._status = Status.WRECKED;
            else if (status != Status.DAMAGED || (_electricEngine._status != Status.FLOODED && _electricEngine._status != Status.WRECKED))
                _electricEngine._status = status;

            if (_electricEngine._status != Status.DAMAGED)
                _systemsToRepair.Remove(_electricEngine);
            else if (!_systemsToRepair.Contains(_electricEngine))
                _systemsToRepair.Add(_electricEngine);

            setStatusMessage("Electric Engines", _electricEngine._status);
        }
    }

    public void setElectricEngineRepairPriority()
    {
        if (_electricEngine._status == Status.DAMAGED && _systemsToRepair.Count > 0)
        {
            Sys shouldBeRepairedFirst = (Sys)_systemsToRepair[0];
            shouldBeRepairedFirst._status = Status.DAMAGED;
            _systemsToRepair.Remove(_electricEngine);
            _systemsToRepair.Insert(0, _electricEngine);
            _submarine.addStatusMessage("Repairing Electric Engines now, aye captain!");
        }
    }

    public float getDieselEnginesRepairPercent()
    {
        return 100 * (_dieselEngines._repairTime) / _dieselEngines._repairFinishTime;
    }

    public Status getDieselEnginesStatus()
    {
        return _dieselEngines._status;
    }

    /// <summary>
    /// Counts the running single diesels. OK and REPAIRED count and any other status does not, so
    /// the result is between 0 and 4.
    /// </summary>
    public int getNumberOfWorkingDieselEngines()
    {
        int num = 0;
        if (_diesel1._status == Systems.Status.OK || _diesel1._status == Systems.Status.REPAIRED)
            num++;
        if (_diesel2._status == Systems.Status.OK || _diesel2._status == Systems.Status.REPAIRED)
            num++;
        if (_diesel3._status == Systems.Status.OK || _diesel3._status == Systems.Status.REPAIRED)
            num++;
        if (_diesel4._status == Systems.Status.OK || _diesel4._status == Systems.Status.REPAIRED)
            num++;
        
        return num;
    }

    public Status getDiesel1Status()
    {
        return _diesel1._status;
    }
    public Status getDiesel2Status()
    {
        return _diesel2._status;
    }
    public Status getDiesel3Status()
    {
        return _diesel3._status;
    }
    public Status getDiesel4Status()
    {
        return _diesel4._status;
    }

    /// <summary>
    /// Hits a random set of single diesels and derives the group status from them. Only the group
    /// record enters the queue and carries the message.
    /// </summary>
    public void setDieselEnginesStatus(Status status, int numberOfAffectedEngines)
    {
        // numberOfAffectedEngines can be 1,2,3, or 4

        if (status == Systems.Status.OK)
        {
            _diesel1._status = Systems.Status.OK;
            _diesel2._status = Systems.Status.OK;
            _diesel3._status = Systems.Status.OK;
            _diesel4._status = Systems.Status.OK;
            _dieselEngines._status = Systems.Status.OK;
        }
        else
        {
            if (_dieselEngines._status == Systems.Status.WRECKED && status == Status.OK)
                _dieselEngines._status = status;
            else
            {
                if (status == Systems.Status.DAMAGED)
                {
                    // The four flags stop an engine from being hit twice in one call. A draw that
                    // lands on an engine already hit is simply drawn again, so the loop ends once
                    // the requested number of distinct engines has been hit.
                    bool isRandomHit1Set = false;
                    bool isRandomHit2Set = false;
                    bool isRandomHit3Set = false;
                    bool isRandomHit4Set = false;

                    int numAffEngines = numberOfAffectedEngines;

                    while(numAffEngines > 0)
                    {
                        // The int overload of Random.Range excludes its upper bound, so this draws
                        // 1, 2, 3 or 4.
                        int randomHit = UnityEngine.Random.Range(1, 5);
                        if (randomHit == 1 && !isRandomHit1Set)
                        {
                            isRandomHit1Set = true;

                            // Same per-engine rule as the compartment setters: a REPAIRED engine
                            // is wrecked, a FLOODED or WRECKED one is left alone, and any other
                            // becomes DAMAGED.
                            if (status == Systems.Status.DAMAGED && _diesel1._status == Systems.Status.REPAIRED)
                                _diesel1._status = Systems.Status.WRECKED;
                            else if (_diesel1._status != Systems.Status.FLOODED && _diesel1._status != Systems.Status.WRECKED)
                                _diesel1._status = status;

                            numAffEngines--;
                        }
                        else if (randomHit == 2 && !isRandomHit2Set)
                        {
                            isRandomHit2Set = true;

                            if (status == Systems.Status.DAMAGED && _diesel2._status == Systems.Status.REPAIRED)
                                _diesel2._status = Systems.Status.WRECKED;
                            else if (_diesel2._status != Systems.Status.FLOODED && _diesel2._status != Systems.Status.WRECKED)
                                _diesel2._status = status;

                            numAffEngines--;
                        }
                        else if (randomHit == 3 && !isRandomHit3Set)
                        {
                            isRandomHit3Set = true;

                            if (status == Systems.Status.DAMAGED && _diesel3._status == Systems.Status.REPAIRED)
                                _diesel3._status = Systems.Status.WRECKED;
                            else if (_diesel3._status != Systems.Status.FLOODED && _diesel3._status != Systems.Status.WRECKED)
                                _diesel3._status = status;

                            numAffEngines--;
                        }
                        else if (randomHit == 4 && !isRandomHit4Set)
                        {
                            isRandomHit4Set = true;

                            if (status == Systems.Status.DAMAGED && _diesel4._status == Systems.Status.REPAIRED)
                                _diesel4._status = Systems.Status.WRECKED;
                            else if (_diesel4._status != Systems.Status.FLOODED && _diesel4._status != Systems.Status.WRECKED)
                                _diesel4._status = status;

                            numAffEngines--;
                        }
                    }
                }


                if (status == Systems.Status.DAMAGED)
                {
                    // The group becomes WRECKED only when every engine is REPAIRED or WRECKED
                    // after the hit. Example: engines 1 and 2 WRECKED, 3 and 4 REPAIRED, and a
                    // one-engine hit lands on 4. Engine 4 is wrecked, all four now qualify and the
                    // group goes WRECKED, while getNumberOfWorkingDieselEngines still reports 1.
                    if ((_diesel1._status == Systems.Status.REPAIRED || _diesel1._status == Systems.Status.WRECKED) &&
                        (_diesel2._status == Systems.Status.REPAIRED || _diesel2._status == Systems.Status.WRECKED) &&
                        (_diesel3._status == Systems.Status.REPAIRED || _diesel3._status == Systems.Status.WRECKED) &&
                        (_diesel4._status == Systems.Status.REPAIRED || _diesel4._status == Systems.Status.WRECKED))
                    {
                        _dieselEngines._status = Systems.Status.WRECKED;
                    }
                    else if (_dieselEngines._status != Systems.Status.FLOODED)
                    {
                        // Reached only when the group is not FLOODED; a FLOODED group keeps its
                        // status under a new hit.
                        _dieselEngines._status = status;
                    }
                }
                else
                {
                    // Any other non-OK status, such as FLOODED, WRECKED or REPAIRED, is applied to
                    // the group without touching the single engines. The one exception is FLOODED,
                    // which is copied to all four just below.
                    _dieselEngines._status = status;
                }

                // Runs on every non-OK call, so a group that is already FLOODED floods all four
                // engines again even when the status passed was DAMAGED.
                if (_dieselEngines._status == Systems.Status.FLOODED)
                {
                    _diesel1._status = Systems.Status.FLOODED;
                    _diesel2._status = Systems.Status.FLOODED;
                    _diesel3._status = Systems.Status.FLOODED;
                    _diesel4._status = Systems.Status.FLOODED;
                }

                // Queue handling matches the compartment setters but uses the group record only.
                if (_dieselEngines._status != Systems.Status.DAMAGED)
                    _systemsToRepair.Remove(_dieselEngines);
                else if (!_systemsToRepair.Contains(_dieselEngines))
                    _systemsToRepair.Add(_dieselEngines);

                setStatusMessage("Diesel Engines", _dieselEngines._status);
            }
        }
    }

    /// <summary>
    /// Moving the group to the head also covers the single engines: when its repair finishes,
    /// update turns every DAMAGED single diesel into REPAIRED.
    /// </summary>
    public void setDieselEnginesRepairPriority()
    {
        if (_dieselEngines._status == Systems.Status.DAMAGED && _systemsToRepair.Count > 0)
        {
            Sys shouldBeRepairedFirst = (Sys)_systemsToRepair[0];
            shouldBeRepairedFirst._status = Status.DAMAGED;
            _systemsToRepair.Remove(_dieselEngines);
            _systemsToRepair.Insert(0, _dieselEngines);
            _submarine.addStatusMessage("Repairing Diesel Engines now, aye captain!");
        }
    }

    public float getBatteriesRepairPercent()
    {
        return 100 * (_batteries._repairTime) / _batteries._repairFinishTime;
    }

    public Status getBatteriesStatus()
    {
        return _batteries._status;
    }
    /// <summary>
    /// Example: OK batteries hit with DAMAGED go to DAMAGED, are appended behind anything already
    /// queued, and post the needs-repair message.
    /// </summary>
    public void setBatteriesStatus(Status status)
    {
        if (_batteries._status == Status.WRECKED && status == Status.OK)
            _batteries._status = status;
        else
        {
            if (status == Systems.Status.DAMAGED && _batteries._status == Systems.Status.REPAIRED)
                _batteries._status = Systems.Status.WRECKED;
            else if (status != Systems.Status.DAMAGED || (_batteries._status != Systems.Status.FLOODED && _batteries._status != Systems.Status.WRECKED))
                _batteries._status = status;

            if (_batteries._status != Systems.Status.DAMAGED)
                _systemsToRepair.Remove(_batteries);
            else if (!_systemsToRepair.Contains(_batteries))
                _systemsToRepair.Add(_batteries);
            
            setStatusMessage("Batteries", _batteries._status);
        }
    }

    public void setBatteriesRepairPriority()
    {
        if (_batteries._status == Status.DAMAGED && _systemsToRepair.Count > 0)
        {
            Sys shouldBeRepairedFirst = (Sys)_systemsToRepair[0];
            shouldBeRepairedFirst._status = Status.DAMAGED;
            _systemsToRepair.Remove(_batteries);
            _systemsToRepair.Insert(0, _batteries);
            _submarine.addStatusMessage("Repairing Batteries now, aye captain!");
        }
    }

    public float getFuelTankRepairPercent()
    {
        return 100 * (_fuelTank._repairTime) / _fuelTank._repairFinishTime;
    }

    public Status getFuelTankStatus()
    {
        return _fuelTank._status;
    }
    /// <summary>
    /// init marks the fuel tanks as not repairable under water. While bridge mode is not possible,
    /// update passes over a queued tank in favour of any system that can be repaired under water,
    /// and otherwise leaves it DAMAGED.
    /// </summary>
    public void setFuelTankStatus(Status status)
    {
        if (_fuelTank._status == Status.WRECKED && status == Status.OK)
            _fuelTank._status = status;
        else
        {
            if (status == Status.DAMAGED && _fuelTank._status == Status.REPAIRED)
                _fuelTank._status = Status.WRECKED;
            else if (status != Status.DAMAGED || (_fuelTank._status != Status.FLOODED && _fuelTank._status != Status.WRECKED))
                _fuelTank._status = status;

            if (_fuelTank._status != Status.DAMAGED)
                _systemsToRepair.Remove(_fuelTank);
            else if (!_systemsToRepair.Contains(_fuelTank))
                _systemsToRepair.Add(_fuelTank);
            
            setStatusMessage("Fuel Tanks", _fuelTank._status);
        }
    }

    /// <summary>
    /// Subject to the same diving limit as the deck gun, so while submerged this priority holds
    /// only if no queued system can be repaired under water.
    /// </summary>
    public void setFuelTankRepairPriority()
    {
        if (_fuelTank._status == Status.DAMAGED && _systemsToRepair.Count > 0)
        {
            Sys shouldBeRepairedFirst = (Sys)_systemsToRepair[0];
            shouldBeRepairedFirst._status = Status.DAMAGED;
            _systemsToRepair.Remove(_fuelTank);
            _systemsToRepair.Insert(0, _fuelTank);
            _submarine.addStatusMessage("Repairing Fuel Tanks now, aye captain!");
        }
    }

    public float getDivePlanesRepairPercent()
    {
        return 100 * (_divePlanes._repairTime) / _divePlanes._repairFinishTime;
    }

    public Status getDivePlanesStatus()
    {
        return _divePlanes._status;
    }
    /// <summary>
    /// Like the fuel tanks, the dive planes are not repairable under water, so a hit taken while
    /// submerged waits in the queue until bridge mode is possible or its turn comes with nothing
    /// better queued.
    /// </summary>
    public void setDivePlanesStatus(Status status)
    {
        if (_divePlanes._status == Status.WRECKED && status == Status.OK)
            _divePlanes._status = status;
        else
        {
            if (status == Status.DAMAGED && _divePlanes._status == Status.REPAIRED)
                _divePlanes._status = Status.WRECKED;
            else if (status != Status.DAMAGED || (_divePlanes._status != Status.FLOODED && _divePlanes._status != Status.WRECKED))
                _divePlanes._status = status;

            if (_divePlanes._status != Status.DAMAGED)
                _systemsToRepair.Remove(_divePlanes);
            else if (!_systemsToRepair.Contains(_divePlanes))
                _systemsToRepair.Add(_divePlanes);
            setStatusMessage("Dive Planes", _divePlanes._status);
        }
    }

    public void setDivePlanesRepairPriority()
    {
        if (_divePlanes._status == Status.DAMAGED && _systemsToRepair.Count > 0)
        {
            Sys shouldBeRepairedFirst = (Sys)_systemsToRepair[0];
            shouldBeRepairedFirst._status = Status.DAMAGED;
            _systemsToRepair.Remove(_divePlanes);
            _systemsToRepair.Insert(0, _divePlanes);
            _submarine.addStatusMessage("Repairing Dive Planes now, aye captain!");
        }
    }

    /// <summary>
    /// Advances only the queue head on each call, so repairs run one at a time in queue order.
    /// Example: _repairFinishTime 180 at time warp 4 adds four times Time.deltaTime per frame, so
    /// the repair finishes after about 45 seconds of real time.
    /// </summary>
    public void update()
    {
        if (_systemsToRepair.Count > 0)
        {
            float timeMultiplicator = _session.getTimeWarp();
            Sys curSys = (Sys)_systemsToRepair[0];
            if (!_submarine.isBridgeModePossible() && !curSys._canBeRepairedUnderWater)
            {
                // if the sub is under water, and first system that needs to be repaired can not be repaired under water
                // we look for the next possible system that can be repaired, and jump it first
                curSys = setNextPossibleModuleToRepairWhenDiving();
                // By this point the helper has already set the blocked head back to DAMAGED, so it
                // does not show REPAIRING while it waits.
                if (curSys == null)
                {
                    // there is no repairable system
                    return;
                }
            }

            curSys._repairTime += Time.deltaTime * timeMultiplicator;
            // Setting REPAIRING on each call restores the status after a priority call or the
            // helper has set it back to DAMAGED.
            curSys._status = Status.REPAIRING;
            // The test is strictly greater, so a repair completes on the first call that passes
            // the finish time; any overshoot is dropped when _repairTime returns to 0.
            if (curSys._repairTime > curSys._repairFinishTime)
            {
                curSys._repairTime = 0;
                curSys._status = Status.REPAIRED;

                
                // The name match picks out the group diesel record, the only diesel record that
                // ever reaches the queue. Single engines that are WRECKED or FLOODED stay as they
                // are.
                if (curSys._name == "Diesel Engines")
                {
                    if (_diesel1._status == Systems.Status.DAMAGED)
                        _diesel1._status = Systems.Status.REPAIRED;
                    if (_diesel2._status == Systems.Status.DAMAGED)
                        _diesel2._status = Systems.Status.REPAIRED;
                    if (_diesel3._status == Systems.Status.DAMAGED)
                        _diesel3._status = Systems.Status.REPAIRED;
                    if (_diesel4._status == Systems.Status.DAMAGED)
                        _diesel4._status = Systems.Status.REPAIRED;
                }

                setStatusMessage(curSys._name, curSys._status);
                // Removing the finished head lets the next queued system start on the following
                // call.
                _systemsToRepair.Remove(curSys);
            }
        }
    }

    /// <summary>
    /// update calls this when the head cannot be repaired under water and bridge mode is not
    /// possible. It reorders the queue as a side effect and returns the new head, or null when
    /// nothing can be worked on.
    /// </summary>
    protected Sys setNextPossibleModuleToRepairWhenDiving()
    {
        if (_systemsToRepair.Count == 0)
            return null;

        Sys firstSysToRepair = (Sys)_systemsToRepair[0];
        // A head that can be repaired under water needs no switch. update only calls this for a
        // head that does not qualify, so from there this check does not fire.
        if (firstSysToRepair._canBeRepairedUnderWater)
            return null;

        // the current first module in systemsToRepair can not be repaired under water
        // now we look for another module in the systemsToRepair list that can be repaired under water
        bool otherSystemFound = false;
        // The scan starts at index 0, so the head itself is checked first and fails, and the first
        // qualifying system in queue order wins.
        foreach (Sys sys in _systemsToRepair)
        {
            if (sys._canBeRepairedUnderWater)
            {
                // switch priority
                firstSysToRepair._status = Status.DAMAGED;
                // The break right after changing the list is needed, because continuing a foreach
                // over an ArrayList after Remove or Insert throws InvalidOperationException.
                _systemsToRepair.Remove(sys);
                // Example: [Deck Gun, Fuel Tanks, Batteries] becomes [Batteries, Deck Gun, Fuel
                // Tanks], and Batteries stay first after surfacing until they are done.
                _systemsToRepair.Insert(0, sys);
                otherSystemFound = true;
                break;
            }
        }

        // if no system that could be repaired under water was found we are done
        if (!otherSystemFound)
        {
            // The head keeps its place but shows DAMAGED, and its _repairTime is kept, so work
            // resumes from there once bridge mode is possible.
            firstSysToRepair._status = Status.DAMAGED;
            return null;
        }

        // This is the system just moved to index 0.
        return (Sys)_systemsToRepair[0];
    }
}
