/*
 * Creates, updates, saves and removes the ships that appear around the submarine. Each ship's root
 * GameObject goes into _ships, and a record of its id, class name and status goes into _shipsData.
 * createContact rolls a random sighting and stores the bearing, distance and contact size. It then
 * hands off to a createFleet or createSingleTarget helper, which places ships on the map relative
 * to the submarine and gives each the next id from _currentShipId. Each frame Update runs a shared
 * zig-zag timer for non-warships, flags the submarine as under attack while a warship hunts it,
 * marks sinking ships SUNK and drops sunk ones, and ends the attack mission when no ship is left
 * or the nearest is beyond 60000 yards. save and load move the list through GameData, and load
 * rebuilds ships from prefabs chosen by class name.
 */
using UnityEngine;
using System.Collections;

public class ShipsManager : MonoBehaviour
{
    /// <summary>
    /// Rough size of the most recent contact, set by createContact next to each spawn choice and
    /// turned into text by getContactTypeString.
    /// </summary>
    public enum ContactType
    {
        SMALL,
        MEDIUM,
        LARGE
    }
    /// <summary>
    /// Prefabs assigned in the Inspector; load picks one by saved class string, and the contact and
    /// training helpers instantiate them directly. Each prefab must carry a Ship component on
    /// itself or a child, because every spawn path calls GetComponentInChildren&lt;Ship&gt;() on
    /// the new instance and uses the result at once.
    /// </summary>
    public GameObject _ijnBattleship;
    public GameObject _ijnCarrier;
    public GameObject _ijnDestroyer;
    public GameObject _ijnFishingBoatA;
    public GameObject _ijnGunboat;
    public GameObject _ijnKaidaiSubmarine;
    public GameObject _ijnLightCruiser;
    public GameObject _ijnHeavyCruiser;
    public GameObject _ijnMediumFreighterA;
    public GameObject _ijnSmallFreighterB;
    public GameObject _ijnTankerA;
    public GameObject _ijnTroopTransporter;

    /// <summary>
    /// Root GameObjects of the live ships, in spawn order; positions of later entries shift down
    /// whenever removeShip or removeAllShips takes an entry out.
    /// </summary>
    private ArrayList _ships;
    /// <summary>
    /// One record per spawned ship, looked up by id. Removing a ship from _ships leaves its record
    /// here, so sunk or escaped ships stay listed until createContact, clearShipsData or load
    /// empties it.
    /// </summary>
    private ArrayList _shipsData;
    private Submarine _submarine;
    private Weather _weather;
    private Session _session;
    /// <summary>
    /// Next id to hand out; each spawn takes the current value and post-increments it, so ids after
    /// init or load run 1, 2, 3 and so on without reuse until the next reset.
    /// </summary>
    private int _currentShipId;
    /// <summary>
    /// Real-time start of the running left or right zig-zag leg; -1 marks that side as idle, and
    /// Update treats only values above zero as running.
    /// </summary>
    private float _startTimeZigZagLeft;
    private float _startTimeZigZagRight;
    /// <summary>
    /// Set by startZigZag and cleared only by init and load, so once started the left and right
    /// legs keep alternating.
    /// </summary>
    private bool _isZigZagActive;
    private ContactType _contactType;
    /// <summary>
    /// Written by createContact and read by every spawn helper to aim the contact centre, so
    /// createContact must set it before calling them.
    /// </summary>
    private float _bearingLastContact;
    /// <summary>
    /// Distance from the submarine to the contact centre in map units, taken from the visibility
    /// table and divided by MAP_YARD_PER_PIXEL.
    /// </summary>
    private float _distanceToSub;

    /// <summary>
    /// Calls sinkShip on every ship but leaves the list unchanged; removal is left to Update, which
    /// drops a ship once its hasSunk reports true.
    /// </summary>
    public void sinkShips()
    {
        for (int i = 0; i < _ships.Count; i++)
        {
            GameObject go = (GameObject)_ships[i];
            Ship ship = go.GetComponentInChildren<Ship>();
            ship.sinkShip();
        }
    }

    /// <summary>
    /// Puts a bullet hit point 3 units ahead of each ship along its Ship transform's forward axis;
    /// a ship at (10,0,0) facing +z gets the point (10,0,3).
    /// </summary>
    public void hitShips()
    {
        for (int i = 0; i < _ships.Count; i++)
        {
            GameObject go = (GameObject)_ships[i];
            Ship ship = go.GetComponentInChildren<Ship>();
            ship.setBulletHitPosition(ship.transform.position + 3.0f * ship.transform.forward);
        }
    }

    /// <summary>
    /// Rebuilds the ship list from GameData. init runs first to recreate the lists and scene
    /// lookups. In a training battle init also spawns the training targets, and removeAllShips just
    /// below removes them again, so only the saved ships remain.
    /// </summary>
    public void load()
    {
        init();

        // The saved leg timers are restored, but the active flag is reset. Update does not steer
        // by them until startZigZag runs, and startZigZag then overwrites one of them.
        _startTimeZigZagLeft = GameData._instance._ShipsManagerStartTimeZigZagLeft;
        _startTimeZigZagRight = GameData._instance._ShipsManagerStartTimeZigZagRight;
        _isZigZagActive = false;
        // Ids restart at 1 and are handed out in saved-list order before ship.load receives the
        // saved record.
        _currentShipId = 1;

        removeAllShips();
        _shipsData.Clear();

        // Each saved record yields one instance in _ships and one ShipData in _shipsData, in the
        // same order.
        ArrayList shipList = GameData._instance.getShipList();
        for (int i = 0; i < shipList.Count; i++)
        {
            GameDataShip gdship = (GameDataShip)shipList[i];
            GameObject ijnShip = null;
            // Maps the saved class string to a prefab. A string matching none of these labels
            // leaves ijnShip null, so every saved class must be spelled exactly as one of these
            // cases.
            switch (gdship._ShipsManagerShipClass)
            {
                case "Battleship":
                    ijnShip = _ijnBattleship;
                    break;
                case "Carrier":
                    ijnShip = _ijnCarrier;
                    break;
                case "Destroyer":
                    ijnShip = _ijnDestroyer;
                    break;
                case "Fishing Boat":
                    ijnShip = _ijnFishingBoatA;
                    break;
                case "Gunboat":
                    ijnShip = _ijnGunboat;
                    break;
                case "Heavy Cruiser":
                    ijnShip = _ijnHeavyCruiser;
                    break;
                case "Submarine":
                    ijnShip = _ijnKaidaiSubmarine;
                    break;
                case "Light Cruiser":
                    ijnShip = _ijnLightCruiser;
                    break;
                case "Medium Freighter":
                    ijnShip = _ijnMediumFreighterA;
                    break;
                case "Small Freighter":
                    ijnShip = _ijnSmallFreighterB;
                    break;
                case "Oil Tanker":
                    ijnShip = _ijnTankerA;
                    break;
                case "Troop Transporter":
                    ijnShip = _ijnTroopTransporter;
                    break;
            }

            // The saved Euler rotation, map icon position and world position are read separately;
            // setMapPosition gets the icon position, while the world pose goes to the transforms
            // below.
            Quaternion q = Quaternion.Euler(gdship._ShipsManagerShipRotation);
            Vector2 iconPos = gdship._ShipsManagerShipMapPos;
            Vector3 worldPos = gdship._ShipsManagerShipPosition;
            // The instance is created at the saved pose. Then the root is moved back to the origin
            // with no rotation and the pose is put on the Ship component's transform instead, so
            // position and heading live on that transform while the root sits at zero. The spawn
            // helpers repeat this hand-off.
            GameObject tmpShip = Instantiate(ijnShip, worldPos, q);
            Ship ship = tmpShip.GetComponentInChildren<Ship>();
            ship.setMapPosition(iconPos);
            tmpShip.transform.position = Vector3.zero;
            tmpShip.transform.rotation = Quaternion.Euler(Vector3.zero);
            ship.transform.position = worldPos;
            ship.transform.rotation = q;
            // Velocity and id are set on the Ship before ship.load is handed the full saved
            // record.
            ship.setVelocity(gdship._ShipsManagerShipCurrentVelocity);
            ship.setId(_currentShipId++);
            ship.load(gdship);
            // The root GameObject, not the Ship component, is stored, matching how every other
            // method casts entries back to GameObject.
            _ships.Add(tmpShip);

            // The record's id, name and status come from the saved fields, not from the id just
            // given to the ship.
            ShipData data = new ShipData();
            data._id = gdship._ShipsManagerShipDataId;
            data._name = gdship._ShipsManagerShipDataName;
            data._status = gdship._ShipsManagerShipDataStatus;
            _shipsData.Add(data);
        }
    }

    /// <summary>
    /// Writes the ship list into GameData. The zig-zag timers and ship count go into scalar fields,
    /// the old saved list is cleared, and one record is added per live ship. Ships already removed
    /// from _ships are not written, even though their ShipData records remain in _shipsData.
    /// </summary>
    public void save()
    {
        GameData._instance._ShipsManagerStartTimeZigZagLeft = _startTimeZigZagLeft;
        GameData._instance._ShipsManagerStartTimeZigZagRight = _startTimeZigZagRight;
        // The count is taken from _ships before the loop, so it equals the number of records added
        // below.
        GameData._instance._ShipsManagerNumberOfShips = _ships.Count;
        GameData._instance.clearShips();
        for (int i = 0; i < _ships.Count; i++)
        {
            GameObject go = (GameObject)_ships[i];
            Ship ship = go.GetComponentInChildren<Ship>();
            // Ship.save builds the per-ship record, and the ShipData fields are then overlaid by
            // id lookup. If no record matches, getShipDataAtId returns a fresh ShipData, and its
            // default fields are what gets written.
            GameDataShip gdship = ship.save();
            ShipData data = getShipDataAtId(ship.getId());
            gdship._ShipsManagerShipDataId = data._id;
            gdship._ShipsManagerShipDataName = data._name;
            gdship._ShipsManagerShipDataStatus = data._status;
            GameData._instance.addShip(gdship);
        }
    }

    /// <summary>
    /// Returns small, medium or large for the last contact. The empty start value is returned only
    /// if _contactType holds a value outside the three enum members.
    /// </summary>
    public string getContactTypeString()
    {
        string contactType = string.Empty;
        switch (_contactType)
        {
            case ContactType.SMALL:
                contactType = "small";
                break;
            case ContactType.MEDIUM:
                contactType = "medium";
                break;
            case ContactType.LARGE:
                contactType = "large";
                break;
        }
        return contactType;
    }

    /// <summary>
    /// The cast truncates toward zero, so 123.9 gives 123 and -45.7 gives -45. The bearing can be
    /// negative because createContact's modulo keeps the dividend's sign.
    /// </summary>
    public int getBearingLastContact()
    {
        return (int)_bearingLastContact;
    }

    /// <summary>
    /// Picks and spawns a new contact near the submarine. Order matters: the bearing and spawn
    /// distance go into fields first because every createFleet and createSingleTarget helper reads
    /// them. Old ShipData records are cleared, but ships already in _ships are not removed here, so
    /// new ships join any that remain.
    /// </summary>
    public void createContact()
    {
        // Reseeds the global UnityEngine.Random generator from real time in thousandths of a
        // second, so each contact draws a different sequence. The reseed also affects every other
        // user of UnityEngine.Random.
        Random.InitState((int)(1000.0f * Time.realtimeSinceStartup));

        // Draws one value and discards it, which moves the freshly seeded generator one step on
        // before the draws that matter.
        Random.Range(0.0f, 0.0f);

        clearShipsData();

        // The submarine's angle is read once for the bearing; each spawn helper reads it again for
        // the heading.
        float subAngle = _submarine.getAngle();
        // The bearing lies within 80 degrees either side of the submarine's angle. C# % keeps the
        // dividend's sign, so the result is in (-360, 360). Angle 20 with offset -70 gives -50,
        // and angle 350 with offset 50 gives 400 % 360 = 40. The sin and cos used later treat -50
        // and 310 alike.
        _bearingLastContact = subAngle + Random.Range(-80.0f, 80.0f);
        _bearingLastContact = _bearingLastContact % 360.0f;

        Weather.Visibility vis = _weather.getVisibility();
        _distanceToSub = 0.0f;
        // Spawn distance in yards per visibility grade. A Visibility value not listed leaves 0,
        // which places the contact at the submarine's own map position.
        switch (vis)
        {
            case Weather.Visibility.poor:
                _distanceToSub = 6120.0f;
                break;
            case Weather.Visibility.fair:
                _distanceToSub = 9072.0f;
                break;
            case Weather.Visibility.good:
                _distanceToSub = 13752.001f;
                break;
            case Weather.Visibility.superb:
                _distanceToSub = 18432.0f;
                break;
        }
        _distanceToSub = _distanceToSub / Constants.MAP_YARD_PER_PIXEL; //  convert to zoom level distance units

        // decide number of ships/warships, type of sighting from its size
        var isSighting = Random.Range(0, 101);
        var whatSight = Random.Range(0, 101);
        Vector2 subMapPos = _submarine.getMapPosition();
        // Random.Range with int arguments excludes the upper bound, so both rolls run 0 to 100
        // inclusive, 101 values. isSighting of 0 to 60, 61 of the 101 values, gives a single ship;
        // any higher value gives a group. In the single branch the whatSight buckets are 0-20,
        // 21-45, 46-65, 66-95 and 96-100. For example, whatSight 50 with the submarine at map x
        // -100 spawns one gunboat labelled SMALL.
        if (isSighting <= 60)
        {
            if (whatSight <= 20)
            {
                _contactType = ContactType.MEDIUM;
                createSingleTarget(_ijnMediumFreighterA);
            }
            else if (whatSight <= 45)
            {
                _contactType = ContactType.SMALL;
                createSingleTarget(_ijnSmallFreighterB);
            }
            else if (whatSight <= 65)
            {
                _contactType = ContactType.SMALL;
                // When the submarine's map x is below -80 this bucket yields a gunboat, otherwise
                // a small freighter, both labelled SMALL.
                if (subMapPos.x < -80.0f)
                {
                    createSingleTarget(_ijnGunboat);
                }
                else
                {
                    createSingleTarget(_ijnSmallFreighterB);
                }
            }
            else if (whatSight <= 95)
            {
                _contactType = ContactType.SMALL;
                // Same map x test: below -80 gives a fishing boat, otherwise a medium freighter.
                // Both get the SMALL label set just above.
                if (subMapPos.x < -80.0f)
                {
                    createSingleTarget(_ijnFishingBoatA);
                }
                else
                {
                    createSingleTarget(_ijnMediumFreighterA);
                }
            }
            else
            {
                _contactType = ContactType.SMALL;
                createSingleTarget(_ijnKaidaiSubmarine);
            }
        }
        else
        {
            // Group buckets: 0-5 is fleet 1 (6 values), 6-15 is fleet 2 (10), 16-30 is fleet 3
            // (15), 31-35 is fleet 4 (5), 36-60 is fleet 5 (25), 61-85 is fleet 6 (25) and 86-100
            // is fleet 7 (15). whatSight 40 therefore spawns fleet 5 labelled SMALL.
            if (whatSight <= 5)
            {
                _contactType = ContactType.LARGE;
                createFleet1();
            }
            else if (whatSight <= 15)
            {
                _contactType = ContactType.LARGE;
                createFleet2();
            }
            else if (whatSight <= 30)
            {
                _contactType = ContactType.MEDIUM;
                createFleet3();
            }
            else if (whatSight <= 35)
            {
                _contactType = ContactType.SMALL;
                createFleet4();
            }
            else if (whatSight <= 60)
            {
                _contactType = ContactType.SMALL;
                createFleet5();
            }
            else if (whatSight <= 85)
            {
                _contactType = ContactType.MEDIUM;
                createFleet6();
            }
            else
            {
                _contactType = ContactType.MEDIUM;
                createFleet7();
            }
        }
    }

    /// <summary>
    /// Spawns an eight-ship group around a centre on the last-contact bearing. A carrier sits at
    /// the centre, a battleship 0.2 map units astern and a destroyer 0.4 astern. Two destroyers sit
    /// 0.2 astern and 0.2 to either side, two light cruisers sit 0.2 to either side of the centre,
    /// and one destroyer sits 0.2 ahead. All ships share one heading and one speed.
    /// </summary>
    private void createFleet1()
    {
        Vector2 mapPos = new Vector2();
        Vector2 localToMap = new Vector2();
        Quaternion angle;

        // radial vector of last contact
        Vector2 uDirFleet = new Vector2(Mathf.Sin(_bearingLastContact * Mathf.Deg2Rad), Mathf.Cos(_bearingLastContact * Mathf.Deg2Rad));

        // The heading is drawn from the submarine's angle plus 90 to plus 270 degrees, so it is
        // always at least 90 degrees away from the submarine's own heading. Adding 360 first lifts
        // the range above zero before the modulo: angle 30 becomes 390, the draw falls between 480
        // and 660, and after % 360 the heading lies between 120 and 300.
        float subAngle = _submarine.getAngle();
        subAngle += 360.0f;
        float directionFleet = Random.Range(subAngle + 90.0f, subAngle + 90.0f + 180.0f);
        directionFleet = directionFleet % 360.0f;
        // Unit vector along the group's heading, built like uDirFleet with x from sin and y from
        // cos. Offsets of orthDirFleet / 5 move a ship 0.2 map units ahead of or astern of the
        // centre.
        Vector2 orthDirFleet = new Vector2(Mathf.Sin(directionFleet * Mathf.Deg2Rad), Mathf.Cos(directionFleet * Mathf.Deg2Rad));

        // The centre lies _distanceToSub map units from the submarine along the last-contact
        // bearing. With the submarine at map (0,0), bearing 90 and distance 10, the centre is
        // (10,0), since sin 90 = 1 and cos 90 = 0.
        Vector2 cFleetMap = _submarine.getMapPosition() + _distanceToSub * uDirFleet;
        mapPos = cFleetMap;
        // The map point is converted to coordinates relative to the submarine and offset by the
        // submarine's local x/y. That result's y becomes world z below, at height 0.
        localToMap = Utils.mapToLocalCoordinates(mapPos, _submarine.getMapPosition()) + _submarine.getLocalPositionXY();

        // One speed in [8, 12) is shared by every ship of the group.
        float vel = Random.Range(8.0f, 12.0f);

        var cPos = new Vector3(localToMap.x, 0.0f, localToMap.y);
        angle = Quaternion.Euler(new Vector3(0.0f, directionFleet, 0.0f));
        GameObject tmpShip1 = Instantiate(_ijnCarrier, cPos, angle);
        Ship ship1 = tmpShip1.GetComponentInChildren<Ship>();
        ship1.setMapPosition(mapPos);
        // Same pose hand-off as in load: the root goes back to the origin, and the Ship transform
        // carries the spawn position and heading.
        tmpShip1.transform.position = Vector3.zero;
        tmpShip1.transform.rotation = Quaternion.Euler(Vector3.zero);
        ship1.transform.position = cPos;
        ship1.transform.rotation = angle;
        ship1.setVelocity(vel);
        ship1.setId(_currentShipId++);
        _ships.Add(tmpShip1);
        ShipData data1 = new ShipData();
        data1._id = ship1.getId();
        data1._name = ship1.getClass();
        // Every spawned ship starts with status ESCAPED and its name from getClass; Update
        // overwrites the status with SUNK once the ship reports it is sinking.
        data1._status = "ESCAPED";
        _shipsData.Add(data1);

        // The battleship sits one fifth of the unit heading vector, 0.2 map units, astern of the
        // carrier.
        mapPos = cFleetMap - orthDirFleet / 5.0f;
        localToMap = Utils.mapToLocalCoordinates(mapPos, _submarine.getMapPosition()) + _submarine.getLocalPositionXY();
        var pPos = new Vector3(localToMap.x, 0.0f, localToMap.y);
        GameObject tmpShip2 = Instantiate(_ijnBattleship, pPos, angle);
        Ship ship2 = tmpShip2.GetComponentInChildren<Ship>();
        ship2.setMapPosition(mapPos);
        tmpShip2.transform.position = Vector3.zero;
        tmpShip2.transform.rotation = Quaternion.Euler(Vector3.zero);
        ship2.transform.position = pPos;
        ship2.transform.rotation = angle;
        ship2.setVelocity(vel);
        ship2.setId(_currentShipId++);
        _ships.Add(tmpShip2);
        ShipData data2 = new ShipData();
        data2._id = ship2.getId();
        data2._name = ship2.getClass();
        data2._status = "ESCAPED";
        _shipsData.Add(data2);

        // Twice the astern offset puts this destroyer 0.4 map units behind the carrier.
        mapPos = cFleetMap - 2.0f * orthDirFleet / 5.0f;
        localToMap = Utils.mapToLocalCoordinates(mapPos, _submarine.getMapPosition()) + _submarine.getLocalPositionXY();
        var cPos1 = new Vector3(localToMap.x, 0.0f, localToMap.y);
        GameObject tmpShip3 = Instantiate(_ijnDestroyer, cPos1, angle);
        Ship ship3 = tmpShip3.GetComponentInChildren<Ship>();
        ship3.setMapPosition(mapPos);
        tmpShip3.transform.position = Vector3.zero;
        tmpShip3.transform.rotation = Quaternion.Euler(Vector3.zero);
        ship3.transform.position = cPos1;
        ship3.transform.rotation = angle;
        ship3.setVelocity(vel);
        ship3.setId(_currentShipId++);
        _ships.Add(tmpShip3);
        ShipData data3 = new ShipData();
        data3._id = ship3.getId();
        data3._name = ship3.getClass();
        data3._status = "ESCAPED";
        _shipsData.Add(data3);

        // Side offset: (-y, x) is the heading vector turned 90 degrees counter-clockwise in map
        // x/y, scaled to length 0.2. The square root is the heading vector's length, which is 1
        // because it comes from sin and cos. For heading 0 the heading vector is (0,1) and this
        // offset is (-0.2, 0).
        Vector2 cOrthDirFleet = new Vector2(-orthDirFleet.y, orthDirFleet.x) / Mathf.Sqrt(orthDirFleet.x * orthDirFleet.x + orthDirFleet.y * orthDirFleet.y) * 0.2f;
        mapPos = cFleetMap - orthDirFleet / 5.0f + cOrthDirFleet;
        localToMap = Utils.mapToLocalCoordinates(mapPos, _submarine.getMapPosition()) + _submarine.getLocalPositionXY();
        var cPos2 = new Vector3(localToMap.x, 0.0f, localToMap.y);
        GameObject tmpShip4 = Instantiate(_ijnDestroyer, cPos2, angle);
        Ship ship4 = tmpShip4.GetComponentInChildren<Ship>();
        ship4.setMapPosition(mapPos);
        tmpShip4.transform.position = Vector3.zero;
        tmpShip4.transform.rotation = Quaternion.Euler(Vector3.zero);
        ship4.transform.position = cPos2;
        ship4.transform.rotation = angle;
        ship4.setVelocity(vel);
        ship4.setId(_currentShipId++);
        _ships.Add(tmpShip4);
        ShipData data4 = new ShipData();
        data4._id = ship4.getId();
        data4._name = ship4.getClass();
        data4._status = "ESCAPED";
        _shipsData.Add(data4);

        // (y, -x) points to the opposite side, giving (0.2, 0) for heading 0, so the two
        // destroyers flank the battleship's point symmetrically.
        cOrthDirFleet = new Vector2(orthDirFleet.y, -orthDirFleet.x) / Mathf.Sqrt(orthDirFleet.x * orthDirFleet.x + orthDirFleet.y * orthDirFleet.y) * 0.2f;
        mapPos = cFleetMap - orthDirFleet / 5.0f + cOrthDirFleet;
        localToMap = Utils.mapToLocalCoordinates(mapPos, _submarine.getMapPosition()) + _submarine.getLocalPositionXY();
        var cPos3 = new Vector3(localToMap.x, 0.0f, localToMap.y);
        GameObject tmpShip5 = Instantiate(_ijnDestroyer, cPos3, angle);
        Ship ship5 = tmpShip5.GetComponentInChildren<Ship>();
        ship5.setMapPosition(mapPos);
        tmpShip5.transform.position = Vector3.zero;
        tmpShip5.transform.rotation = Quaternion.Euler(Vector3.zero);
        ship5.transform.position = cPos3;
        ship5.transform.rotation = angle;
        ship5.setVelocity(vel);
        ship5.setId(_currentShipId++);
        _ships.Add(tmpShip5);
        ShipData data5 = new ShipData();
        data5._id = ship5.getId();
        data5._name = ship5.getClass();
        data5._status = "ESCAPED";
        _shipsData.Add(data5);

        // Built like the first side offset but added to the centre rather than to the astern
        // point, which places the two light cruisers abeam of the carrier.
        cOrthDirFleet = new Vector2(-orthDirFleet.y, orthDirFleet.x) / Mathf.Sqrt(orthDirFleet.x * orthDirFleet.x + orthDirFleet.y * orthDirFleet.y) * 0.2f;
        mapPos = cFleetMap + cOrthDirFleet;
        localToMap = Utils.mapToLocalCoordinates(mapPos, _submarine.getMapPosition()) + _submarine.getLocalPositionXY();
        var cPos4 = new Vector3(localToMap.x, 0.0f, localToMap.y);
        GameObject tmpShip6 = Instantiate(_ijnLightCruiser, cPos4, angle);
        Ship ship6 = tmpShip6.GetComponentInChildren<Ship>();
        ship6.setMapPosition(mapPos);
        tmpShip6.transform.position = Vector3.zero;
        tmpShip6.transform.rotation = Quaternion.Euler(Vector3.zero);
        ship6.transform.position = cPos4;
        ship6.transform.rotation = angle;
        ship6.setVelocity(vel);
        ship6.setId(_currentShipId++);
        _ships.Add(tmpShip6);
        ShipData data6 = new ShipData();
        data6._id = ship6.getId();
        data6._name = ship6.getClass();
        data6._status = "ESCAPED";
        _shipsData.Add(data6);

        cOrthDirFleet = new Vector2(orthDirFleet.y, -orthDirFleet.x) / Mathf.Sqrt(orthDirFleet.x * orthDirFleet.x + orthDirFleet.y * orthDirFleet.y) * 0.2f;
        mapPos = cFleetMap + cOrthDirFleet;
        localToMap = Utils.mapToLocalCoordinates(mapPos, _submarine.getMapPosition()) + _submarine.getLocalPositionXY();
        var cPos5 = new Vector3(localToMap.x, 0.0f, localToMap.y);
        GameObject tmpShip7 = Instantiate(_ijnLightCruiser, cPos5, angle);
        Ship ship7 = tmpShip7.GetComponentInChildren<Ship>();
        ship7.setMapPosition(mapPos);
        tmpShip7.transform.position = Vector3.zero;
        tmpShip7.transform.rotation = Quaternion.Euler(Vector3.zero);
        ship7.transform.position = cPos5;
        ship7.transform.rotation = angle;
        ship7.setVelocity(vel);
        ship7.setId(_currentShipId++);
        _ships.Add(tmpShip7);
        ShipData data7 = new ShipData();
        data7._id = ship7.getId();
        data7._name = ship7.getClass();
        data7._status = "ESCAPED";
        _shipsData.Add(data7);

        // The last destroyer sits 0.2 map units ahead of the carrier along the heading.
        mapPos = cFleetMap + orthDirFleet / 5.0f;
        localToMap = Utils.mapToLocalCoordinates(mapPos, _submarine.getMapPosition()) + _submarine.getLocalPositionXY();
        var cPos6 = new Vector3(localToMap.x, 0.0f, localToMap.y);
        GameObject tmpShip8 = Instantiate(_ijnDestroyer, cPos6, angle);
        Ship ship8 = tmpShip8.GetComponentInChildren<Ship>();
        ship8.setMapPosition(mapPos);
        tmpShip8.transform.position = Vector3.zero;
        tmpShip8.transform.rotation = Quaternion.Euler(Vector3.zero);
        ship8.transform.position = cPos6;
        ship8.transform.rotation = angle;
        ship8.setVelocity(vel);
        ship8.setId(_currentShipId++);
        _ships.Add(tmpShip8);
        ShipData data8 = new ShipData();
        data8._id = ship8.getId();
        data8._name = ship8.getClass();
        data8._status = "ESCAPED";
        _shipsData.Add(data8);
    }

    /// <summary>
    /// Four-ship group with the same bearing, heading and speed rules as createFleet1: a battleship
    /// at the centre, destroyers 0.2 map units to either side of it, and a light cruiser 0.2
    /// astern.
    /// </summary>
    private void createFleet2()
    {
        Vector2 mapPos = new Vector2();
        Vector2 localToMap = new Vector2();
        Quaternion angle;

        // radial vector of last contact
        Vector2 uDirFleet = new Vector2(Mathf.Sin(_bearingLastContact * Mathf.Deg2Rad), Mathf.Cos(_bearingLastContact * Mathf.Deg2Rad));

        float subAngle = _submarine.getAngle();
        subAngle += 360.0f;
        float directionFleet = Random.Range(subAngle + 90.0f, subAngle + 90.0f + 180.0f);
        directionFleet = directionFleet % 360.0f;
        Vector2 orthDirFleet = new Vector2(Mathf.Sin(directionFleet * Mathf.Deg2Rad), Mathf.Cos(directionFleet * Mathf.Deg2Rad));

        Vector2 cFleetMap = _submarine.getMapPosition() + _distanceToSub * uDirFleet;

        float vel = Random.Range(8.0f, 12.0f);

        angle = Quaternion.Euler(new Vector3(0.0f, directionFleet, 0.0f));

        mapPos = cFleetMap;
        localToMap = Utils.mapToLocalCoordinates(mapPos, _submarine.getMapPosition()) + _submarine.getLocalPositionXY();
        var aPos = new Vector3(localToMap.x, 0.0f, localToMap.y);
        GameObject tmpShip1 = Instantiate(_ijnBattleship, aPos, angle);
        Ship ship1 = tmpShip1.GetComponentInChildren<Ship>();
        ship1.setMapPosition(mapPos);
        tmpShip1.transform.position = Vector3.zero;
        tmpShip1.transform.rotation = Quaternion.Euler(Vector3.zero);
        ship1.transform.position = aPos;
        ship1.transform.rotation = angle;
        ship1.setVelocity(vel);
        ship1.setId(_currentShipId++);
        _ships.Add(tmpShip1);
        ShipData data1 = new ShipData();
        data1._id = ship1.getId();
        data1._name = ship1.getClass();
        data1._status = "ESCAPED";
        _shipsData.Add(data1);

        // Perpendicular offsets of length 0.2, one per side, built as in createFleet1.
        Vector2 cOrthDirFleet = new Vector2(-orthDirFleet.y, orthDirFleet.x) / Mathf.Sqrt(orthDirFleet.x * orthDirFleet.x + orthDirFleet.y * orthDirFleet.y) * 0.2f;
        mapPos = cFleetMap + cOrthDirFleet;
        localToMap = Utils.mapToLocalCoordinates(mapPos, _submarine.getMapPosition()) + _submarine.getLocalPositionXY();
        var bPos = new Vector3(localToMap.x, 0.0f, localToMap.y);
        GameObject tmpShip2 = Instantiate(_ijnDestroyer, bPos, angle);
        Ship ship2 = tmpShip2.GetComponentInChildren<Ship>();
        ship2.setMapPosition(mapPos);
        tmpShip2.transform.position = Vector3.zero;
        tmpShip2.transform.rotation = Quaternion.Euler(Vector3.zero);
        ship2.transform.position = bPos;
        ship2.transform.rotation = angle;
        ship2.setVelocity(vel);
        ship2.setId(_currentShipId++);
        _ships.Add(tmpShip2);
        ShipData data2 = new ShipData();
        data2._id = ship2.getId();
        data2._name = ship2.getClass();
        data2._status = "ESCAPED";
        _shipsData.Add(data2);

        cOrthDirFleet = new Vector2(orthDirFleet.y, -orthDirFleet.x) / Mathf.Sqrt(orthDirFleet.x * orthDirFleet.x + orthDirFleet.y * orthDirFleet.y) * 0.2f;
        mapPos = cFleetMap + cOrthDirFleet;
        localToMap = Utils.mapToLocalCoordinates(mapPos, _submarine.getMapPosition()) + _submarine.getLocalPositionXY();
        var cPos = new Vector3(localToMap.x, 0.0f, localToMap.y);
        GameObject tmpShip3 = Instantiate(_ijnDestroyer, cPos, angle);
        Ship ship3 = tmpShip3.GetComponentInChildren<Ship>();
        ship3.setMapPosition(mapPos);
        tmpShip3.transform.position = Vector3.zero;
        tmpShip3.transform.rotation = Quaternion.Euler(Vector3.zero);
        ship3.transform.position = cPos;
        ship3.transform.rotation = angle;
        ship3.setVelocity(vel);
        ship3.setId(_currentShipId++);
        _ships.Add(tmpShip3);
        ShipData data3 = new ShipData();
        data3._id = ship3.getId();
        data3._name = ship3.getClass();
        data3._status = "ESCAPED";
        _shipsData.Add(data3);

        mapPos = cFleetMap - orthDirFleet / 5.0f;
        localToMap = Utils.mapToLocalCoordinates(mapPos, _submarine.getMapPosition()) + _submarine.getLocalPositionXY();
        var newCPos = new Vector3(localToMap.x, 0.0f, localToMap.y);
        GameObject newTmpShip = Instantiate(_ijnLightCruiser, newCPos, angle);
        Ship newShip = newTmpShip.GetComponentInChildren<Ship>();
        newShip.setMapPosition(mapPos);
        newTmpShip.transform.position = Vector3.zero;
        newTmpShip.transform.rotation = Quaternion.Euler(Vector3.zero);
        newShip.transform.position = newCPos;
        newShip.transform.rotation = angle;
        newShip.setVelocity(vel);
        newShip.setId(_currentShipId++);
        _ships.Add(newTmpShip);
        ShipData newData = new ShipData();
        newData._id = newShip.getId();
        newData._name = newShip.getClass();
        newData._status = "ESCAPED";
        _shipsData.Add(newData);
    }

    /// <summary>
    /// Two-ship group: a destroyer 0.2 map units astern of the centre and a light cruiser at the
    /// centre, on a shared random heading and speed.
    /// </summary>
    private void createFleet3()
    {
        Vector2 mapPos = new Vector2();
        Vector2 localToMap = new Vector2();
        Quaternion angle;

        // radial vector of last contact
        Vector2 uDirFleet = new Vector2(Mathf.Sin(_bearingLastContact * Mathf.Deg2Rad), Mathf.Cos(_bearingLastContact * Mathf.Deg2Rad));

        float subAngle = _submarine.getAngle();
        subAngle += 360.0f;
        float directionFleet = Random.Range(subAngle + 90.0f, subAngle + 90.0f + 180.0f);
        directionFleet = directionFleet % 360.0f;
        Vector2 orthDirFleet = new Vector2(Mathf.Sin(directionFleet * Mathf.Deg2Rad), Mathf.Cos(directionFleet * Mathf.Deg2Rad));

        Vector2 cFleetMap = _submarine.getMapPosition() + _distanceToSub * uDirFleet;

        float vel = Random.Range(8.0f, 12.0f);

        angle = Quaternion.Euler(new Vector3(0.0f, directionFleet, 0.0f));

        mapPos = cFleetMap - orthDirFleet / 5.0f;
        localToMap = Utils.mapToLocalCoordinates(mapPos, _submarine.getMapPosition()) + _submarine.getLocalPositionXY();
        var bPos = new Vector3(localToMap.x, 0.0f, localToMap.y);
        GameObject tmpShip1 = Instantiate(_ijnDestroyer, bPos, angle);
        Ship ship1 = tmpShip1.GetComponentInChildren<Ship>();
        ship1.setMapPosition(mapPos);
        tmpShip1.transform.position = Vector3.zero;
        tmpShip1.transform.rotation = Quaternion.Euler(Vector3.zero);
        ship1.transform.position = bPos;
        ship1.transform.rotation = angle;
        ship1.setVelocity(vel);
        ship1.setId(_currentShipId++);
        _ships.Add(tmpShip1);
        ShipData data1 = new ShipData();
        data1._id = ship1.getId();
        data1._name = ship1.getClass();
        data1._status = "ESCAPED";
        _shipsData.Add(data1);

        mapPos = cFleetMap;
        localToMap = Utils.mapToLocalCoordinates(mapPos, _submarine.getMapPosition()) + _submarine.getLocalPositionXY();
        var cPos = new Vector3(localToMap.x, 0.0f, localToMap.y);
        GameObject tmpShip2 = Instantiate(_ijnLightCruiser, cPos, angle);
        Ship ship2 = tmpShip2.GetComponentInChildren<Ship>();
        ship2.setMapPosition(mapPos);
        tmpShip2.transform.position = Vector3.zero;
        tmpShip2.transform.rotation = Quaternion.Euler(Vector3.zero);
        ship2.transform.position = cPos;
        ship2.transform.rotation = angle;
        ship2.setVelocity(vel);
        ship2.setId(_currentShipId++);
        _ships.Add(tmpShip2);
        ShipData data2 = new ShipData();
        data2._id = ship2.getId();
        data2._name = ship2.getClass();
        data2._status = "ESCAPED";
        _shipsData.Add(data2);
    }

    /// <summary>
    /// Two-ship group: a destroyer 0.2 map units astern and a troop transporter at the centre, on a
    /// shared heading and speed.
    /// </summary>
    private void createFleet4()
    {
        Vector2 mapPos = new Vector2();
        Vector2 localToMap = new Vector2();
        Quaternion angle;

        // radial vector of last contact
        Vector2 uDirFleet = new Vector2(Mathf.Sin(_bearingLastContact * Mathf.Deg2Rad), Mathf.Cos(_bearingLastContact * Mathf.Deg2Rad));

        float subAngle = _submarine.getAngle();
        subAngle += 360.0f;
        float directionFleet = Random.Range(subAngle + 90.0f, subAngle + 90.0f + 180.0f);
        directionFleet = directionFleet % 360.0f;
        Vector2 orthDirFleet = new Vector2(Mathf.Sin(directionFleet * Mathf.Deg2Rad), Mathf.Cos(directionFleet * Mathf.Deg2Rad));

        Vector2 cFleetMap = _submarine.getMapPosition() + _distanceToSub * uDirFleet;

        float vel = Random.Range(8.0f, 12.0f);

        angle = Quaternion.Euler(new Vector3(0.0f, directionFleet, 0.0f));

        mapPos = cFleetMap - orthDirFleet / 5.0f;
        localToMap = Utils.mapToLocalCoordinates(mapPos, _submarine.getMapPosition()) + _submarine.getLocalPositionXY();
        var aPos = new Vector3(localToMap.x, 0.0f, localToMap.y);
        GameObject tmpShip1 = Instantiate(_ijnDestroyer, aPos, angle);
        Ship ship1 = tmpShip1.GetComponentInChildren<Ship>();
        ship1.setMapPosition(mapPos);
        tmpShip1.transform.position = Vector3.zero;
        tmpShip1.transform.rotation = Quaternion.Euler(Vector3.zero);
        ship1.transform.position = aPos;
        ship1.transform.rotation = angle;
        ship1.setVelocity(vel);
        ship1.setId(_currentShipId++);
        _ships.Add(tmpShip1);
        ShipData data1 = new ShipData();
        data1._id = ship1.getId();
        data1._name = ship1.getClass();
        data1._status = "ESCAPED";
        _shipsData.Add(data1);

        mapPos = cFleetMap;
        localToMap = Utils.mapToLocalCoordinates(mapPos, _submarine.getMapPosition()) + _submarine.getLocalPositionXY();
        var cPos = new Vector3(localToMap.x, 0.0f, localToMap.y);
        GameObject tmpShip2 = Instantiate(_ijnTroopTransporter, cPos, angle);
        Ship ship2 = tmpShip2.GetComponentInChildren<Ship>();
        ship2.setMapPosition(mapPos);
        tmpShip2.transform.position = Vector3.zero;
        tmpShip2.transform.rotation = Quaternion.Euler(Vector3.zero);
        ship2.transform.position = cPos;
        ship2.transform.rotation = angle;
        ship2.setVelocity(vel);
        ship2.setId(_currentShipId++);
        _ships.Add(tmpShip2);
        ShipData data2 = new ShipData();
        data2._id = ship2.getId();
        data2._name = ship2.getClass();
        data2._status = "ESCAPED";
        _shipsData.Add(data2);
    }

    /// <summary>
    /// Three-ship group: a destroyer at the centre, plus a medium freighter and a small freighter
    /// each 0.2 map units astern and 0.2 out to opposite sides.
    /// </summary>
    private void createFleet5()
    {
        Vector2 mapPos = new Vector2();
        Vector2 localToMap = new Vector2();
        Quaternion angle;

        // radial vector of last contact
        Vector2 uDirFleet = new Vector2(Mathf.Sin(_bearingLastContact * Mathf.Deg2Rad), Mathf.Cos(_bearingLastContact * Mathf.Deg2Rad));

        float subAngle = _submarine.getAngle();
        subAngle += 360.0f;
        float directionFleet = Random.Range(subAngle + 90.0f, subAngle + 90.0f + 180.0f);
        directionFleet = directionFleet % 360.0f;
        Vector2 orthDirFleet = new Vector2(Mathf.Sin(directionFleet * Mathf.Deg2Rad), Mathf.Cos(directionFleet * Mathf.Deg2Rad));

        Vector2 cFleetMap = _submarine.getMapPosition() + _distanceToSub * uDirFleet;

        float vel = Random.Range(8.0f, 12.0f);

        angle = Quaternion.Euler(new Vector3(0.0f, directionFleet, 0.0f));

        mapPos = cFleetMap;
        localToMap = Utils.mapToLocalCoordinates(mapPos, _submarine.getMapPosition()) + _submarine.getLocalPositionXY();
        var aPos = new Vector3(localToMap.x, 0.0f, localToMap.y);
        GameObject tmpShip1 = Instantiate(_ijnDestroyer, aPos, angle);
        Ship ship1 = tmpShip1.GetComponentInChildren<Ship>();
        ship1.setMapPosition(mapPos);
        tmpShip1.transform.position = Vector3.zero;
        tmpShip1.transform.rotation = Quaternion.Euler(Vector3.zero);
        ship1.transform.position = aPos;
        ship1.transform.rotation = angle;
        ship1.setVelocity(vel);
        ship1.setId(_currentShipId++);
        _ships.Add(tmpShip1);
        ShipData data1 = new ShipData();
        data1._id = ship1.getId();
        data1._name = ship1.getClass();
        data1._status = "ESCAPED";
        _shipsData.Add(data1);

        // Same perpendicular construction as in createFleet1; this side gets the medium freighter
        // and the opposite side below gets the small freighter.
        Vector2 cOrthDirFleet = new Vector2(-orthDirFleet.y, orthDirFleet.x) / Mathf.Sqrt(orthDirFleet.x * orthDirFleet.x + orthDirFleet.y * orthDirFleet.y) * 0.2f;
        mapPos = cFleetMap - orthDirFleet / 5.0f + cOrthDirFleet;
        localToMap = Utils.mapToLocalCoordinates(mapPos, _submarine.getMapPosition()) + _submarine.getLocalPositionXY();
        var bPos = new Vector3(localToMap.x, 0.0f, localToMap.y);
        GameObject tmpShip2 = Instantiate(_ijnMediumFreighterA, bPos, angle);
        Ship ship2 = tmpShip2.GetComponentInChildren<Ship>();
        ship2.setMapPosition(mapPos);
        tmpShip2.transform.position = Vector3.zero;
        tmpShip2.transform.rotation = Quaternion.Euler(Vector3.zero);
        ship2.transform.position = bPos;
        ship2.transform.rotation = angle;
        ship2.setVelocity(vel);
        ship2.setId(_currentShipId++);
        _ships.Add(tmpShip2);
        ShipData data2 = new ShipData();
        data2._id = ship2.getId();
        data2._name = ship2.getClass();
        data2._status = "ESCAPED";
        _shipsData.Add(data2);

        cOrthDirFleet = new Vector2(orthDirFleet.y, -orthDirFleet.x) / Mathf.Sqrt(orthDirFleet.x * orthDirFleet.x + orthDirFleet.y * orthDirFleet.y) * 0.2f;
        mapPos = cFleetMap - orthDirFleet / 5.0f + cOrthDirFleet;
        localToMap = Utils.mapToLocalCoordinates(mapPos, _submarine.getMapPosition()) + _submarine.getLocalPositionXY();
        var cPos = new Vector3(localToMap.x, 0.0f, localToMap.y);
        GameObject tmpShip3 = Instantiate(_ijnSmallFreighterB, cPos, angle);
        Ship ship3 = tmpShip3.GetComponentInChildren<Ship>();
        ship3.setMapPosition(mapPos);
        tmpShip3.transform.position = Vector3.zero;
        tmpShip3.transform.rotation = Quaternion.Euler(Vector3.zero);
        ship3.transform.position = cPos;
        ship3.transform.rotation = angle;
        ship3.setVelocity(vel);
        ship3.setId(_currentShipId++);
        _ships.Add(tmpShip3);
        ShipData data3 = new ShipData();
        data3._id = ship3.getId();
        data3._name = ship3.getClass();
        data3._status = "ESCAPED";
        _shipsData.Add(data3);
    }

    /// <summary>
    /// Three-ship group: a tanker at the centre, with a medium freighter and a small freighter
    /// astern on either side, placed as in createFleet5.
    /// </summary>
    private void createFleet6()
    {
        Vector2 mapPos = new Vector2();
        Vector2 localToMap = new Vector2();
        Quaternion angle;

        // radial vector of last contact
        Vector2 uDirFleet = new Vector2(Mathf.Sin(_bearingLastContact * Mathf.Deg2Rad), Mathf.Cos(_bearingLastContact * Mathf.Deg2Rad));

        float subAngle = _submarine.getAngle();
        subAngle += 360.0f;
        float directionFleet = Random.Range(subAngle + 90.0f, subAngle + 90.0f + 180.0f);
        directionFleet = directionFleet % 360.0f;
        Vector2 orthDirFleet = new Vector2(Mathf.Sin(directionFleet * Mathf.Deg2Rad), Mathf.Cos(directionFleet * Mathf.Deg2Rad));

        Vector2 cFleetMap = _submarine.getMapPosition() + _distanceToSub * uDirFleet;

        float vel = Random.Range(8.0f, 12.0f);

        angle = Quaternion.Euler(new Vector3(0.0f, directionFleet, 0.0f));

        mapPos = cFleetMap;
        localToMap = Utils.mapToLocalCoordinates(mapPos, _submarine.getMapPosition()) + _submarine.getLocalPositionXY();
        var aPos = new Vector3(localToMap.x, 0.0f, localToMap.y);
        GameObject tmpShip1 = Instantiate(_ijnTankerA, aPos, angle);
        Ship ship1 = tmpShip1.GetComponentInChildren<Ship>();
        ship1.setMapPosition(mapPos);
        tmpShip1.transform.position = Vector3.zero;
        tmpShip1.transform.rotation = Quaternion.Euler(Vector3.zero);
        ship1.transform.position = aPos;
        ship1.transform.rotation = angle;
        ship1.setVelocity(vel);
        ship1.setId(_currentShipId++);
        _ships.Add(tmpShip1);
        ShipData data1 = new ShipData();
        data1._id = ship1.getId();
        data1._name = ship1.getClass();
        data1._status = "ESCAPED";
        _shipsData.Add(data1);

        Vector2 cOrthDirFleet = new Vector2(-orthDirFleet.y, orthDirFleet.x) / Mathf.Sqrt(orthDirFleet.x * orthDirFleet.x + orthDirFleet.y * orthDirFleet.y) * 0.2f;
        mapPos = cFleetMap - orthDirFleet / 5.0f + cOrthDirFleet;
        localToMap = Utils.mapToLocalCoordinates(mapPos, _submarine.getMapPosition()) + _submarine.getLocalPositionXY();
        var bPos = new Vector3(localToMap.x, 0.0f, localToMap.y);
        GameObject tmpShip2 = Instantiate(_ijnMediumFreighterA, bPos, angle);
        Ship ship2 = tmpShip2.GetComponentInChildren<Ship>();
        ship2.setMapPosition(mapPos);
        tmpShip2.transform.position = Vector3.zero;
        tmpShip2.transform.rotation = Quaternion.Euler(Vector3.zero);
        ship2.transform.position = bPos;
        ship2.transform.rotation = angle;
        ship2.setVelocity(vel);
        ship2.setId(_currentShipId++);
        _ships.Add(tmpShip2);
        ShipData data2 = new ShipData();
        data2._id = ship2.getId();
        data2._name = ship2.getClass();
        data2._status = "ESCAPED";
        _shipsData.Add(data2);

        cOrthDirFleet = new Vector2(orthDirFleet.y, -orthDirFleet.x) / Mathf.Sqrt(orthDirFleet.x * orthDirFleet.x + orthDirFleet.y * orthDirFleet.y) * 0.2f;
        mapPos = cFleetMap - orthDirFleet / 5.0f + cOrthDirFleet;
        localToMap = Utils.mapToLocalCoordinates(mapPos, _submarine.getMapPosition()) + _submarine.getLocalPositionXY();
        var cPos = new Vector3(localToMap.x, 0.0f, localToMap.y);
        GameObject tmpShip3 = Instantiate(_ijnSmallFreighterB, cPos, angle);
        Ship ship3 = tmpShip3.GetComponentInChildren<Ship>();
        ship3.setMapPosition(mapPos);
        tmpShip3.transform.position = Vector3.zero;
        tmpShip3.transform.rotation = Quaternion.Euler(Vector3.zero);
        ship3.transform.position = cPos;
        ship3.transform.rotation = angle;
        ship3.setVelocity(vel);
        ship3.setId(_currentShipId++);
        _ships.Add(tmpShip3);
        ShipData data3 = new ShipData();
        data3._id = ship3.getId();
        data3._name = ship3.getClass();
        data3._status = "ESCAPED";
        _shipsData.Add(data3);
    }

    /// <summary>
    /// Three ships in a column along the heading, spaced 0.2 map units apart: a destroyer ahead, a
    /// tanker at the centre and a second tanker astern.
    /// </summary>
    private void createFleet7()
    {
        Vector2 mapPos = new Vector2();
        Vector2 localToMap = new Vector2();
        Quaternion angle;

        // radial vector of last contact
        Vector2 uDirFleet = new Vector2(Mathf.Sin(_bearingLastContact * Mathf.Deg2Rad), Mathf.Cos(_bearingLastContact * Mathf.Deg2Rad));

        float subAngle = _submarine.getAngle();
        subAngle += 360.0f;
        float directionFleet = Random.Range(subAngle + 90.0f, subAngle + 90.0f + 180.0f);
        directionFleet = directionFleet % 360.0f;
        Vector2 orthDirFleet = new Vector2(Mathf.Sin(directionFleet * Mathf.Deg2Rad), Mathf.Cos(directionFleet * Mathf.Deg2Rad));

        Vector2 cFleetMap = _submarine.getMapPosition() + _distanceToSub * uDirFleet;

        float vel = Random.Range(8.0f, 12.0f);

        angle = Quaternion.Euler(new Vector3(0.0f, directionFleet, 0.0f));

        mapPos = cFleetMap + orthDirFleet / 5.0f;
        localToMap = Utils.mapToLocalCoordinates(mapPos, _submarine.getMapPosition()) + _submarine.getLocalPositionXY();
        var aPos = new Vector3(localToMap.x, 0.0f, localToMap.y);
        GameObject tmpShip1 = Instantiate(_ijnDestroyer, aPos, angle);
        Ship ship1 = tmpShip1.GetComponentInChildren<Ship>();
        ship1.setMapPosition(mapPos);
        tmpShip1.transform.position = Vector3.zero;
        tmpShip1.transform.rotation = Quaternion.Euler(Vector3.zero);
        ship1.transform.position = aPos;
        ship1.transform.rotation = angle;
        ship1.setVelocity(vel);
        ship1.setId(_currentShipId++);
        _ships.Add(tmpShip1);
        ShipData data1 = new ShipData();
        data1._id = ship1.getId();
        data1._name = ship1.getClass();
        data1._status = "ESCAPED";
        _shipsData.Add(data1);

        mapPos = cFleetMap;
        localToMap = Utils.mapToLocalCoordinates(mapPos, _submarine.getMapPosition()) + _submarine.getLocalPositionXY();
        var bPos = new Vector3(localToMap.x, 0.0f, localToMap.y);
        GameObject tmpShip2 = Instantiate(_ijnTankerA, bPos, angle);
        Ship ship2 = tmpShip2.GetComponentInChildren<Ship>();
        ship2.setMapPosition(mapPos);
        tmpShip2.transform.position = Vector3.zero;
        tmpShip2.transform.rotation = Quaternion.Euler(Vector3.zero);
        ship2.transform.position = bPos;
        ship2.transform.rotation = angle;
        ship2.setVelocity(vel);
        ship2.setId(_currentShipId++);
        _ships.Add(tmpShip2);
        ShipData data2 = new ShipData();
        data2._id = ship2.getId();
        data2._name = ship2.getClass();
        data2._status = "ESCAPED";
        _shipsData.Add(data2);

        mapPos = cFleetMap - orthDirFleet / 5.0f;
        localToMap = Utils.mapToLocalCoordinates(mapPos, _submarine.getMapPosition()) + _submarine.getLocalPositionXY();
        var cPos = new Vector3(localToMap.x, 0.0f, localToMap.y);
        GameObject tmpShip3 = Instantiate(_ijnTankerA, cPos, angle);
        Ship ship3 = tmpShip3.GetComponentInChildren<Ship>();
        ship3.setMapPosition(mapPos);
        tmpShip3.transform.position = Vector3.zero;
        tmpShip3.transform.rotation = Quaternion.Euler(Vector3.zero);
        ship3.transform.position = cPos;
        ship3.transform.rotation = angle;
        ship3.setVelocity(vel);
        ship3.setId(_currentShipId++);
        _ships.Add(tmpShip3);
        ShipData data3 = new ShipData();
        data3._id = ship3.getId();
        data3._name = ship3.getClass();
        data3._status = "ESCAPED";
        _shipsData.Add(data3);
    }

    /// <summary>
    /// Spawns one ship from the given prefab at the contact centre. It uses the same bearing,
    /// heading range and speed range as the fleet helpers and records it with status ESCAPED.
    /// </summary>
    private void createSingleTarget(GameObject shipType)
    {
        Vector2 mapPos = new Vector2();
        Vector2 localToMap = new Vector2();
        Quaternion angle;

        // radial vector of last contact
        Vector2 uDirFleet = new Vector2(Mathf.Sin(_bearingLastContact * Mathf.Deg2Rad), Mathf.Cos(_bearingLastContact * Mathf.Deg2Rad));

        float subAngle = _submarine.getAngle();
        subAngle += 360.0f;
        float directionFleet = Random.Range(subAngle + 90.0f, subAngle + 90.0f + 180.0f);
        directionFleet = directionFleet % 360.0f;
        Vector2 orthDirFleet = new Vector2(Mathf.Sin(directionFleet * Mathf.Deg2Rad), Mathf.Cos(directionFleet * Mathf.Deg2Rad));

        Vector2 cFleetMap = _submarine.getMapPosition() + _distanceToSub * uDirFleet;

        float vel = Random.Range(8.0f, 12.0f);

        angle = Quaternion.Euler(new Vector3(0.0f, directionFleet, 0.0f));

        mapPos = cFleetMap;
        localToMap = Utils.mapToLocalCoordinates(mapPos, _submarine.getMapPosition()) + _submarine.getLocalPositionXY();
        var aPos = new Vector3(localToMap.x, 0.0f, localToMap.y);
        GameObject tmpShip1 = Instantiate(shipType, aPos, angle);
        Ship ship1 = tmpShip1.GetComponentInChildren<Ship>();
        ship1.setMapPosition(mapPos);
        tmpShip1.transform.position = Vector3.zero;
        tmpShip1.transform.rotation = Quaternion.Euler(Vector3.zero);
        ship1.transform.position = aPos;
        ship1.transform.rotation = angle;
        ship1.setVelocity(vel);
        ship1.setId(_currentShipId++);
        _ships.Add(tmpShip1);
        ShipData data1 = new ShipData();
        data1._id = ship1.getId();
        data1._name = ship1.getClass();
        data1._status = "ESCAPED";
        _shipsData.Add(data1);
    }

    /// <summary>
    /// Spawns two stationary ships for a training battle, both facing heading 180 with speed 0. No
    /// random draw and no _distanceToSub feed into their positions, which depend only on the
    /// submarine's map position.
    /// </summary>
    private void createTrainingTarget()
    {
        Vector2 mapPos = new Vector2();
        Vector2 localToMap = new Vector2();
        Quaternion angle;

        // radial vector of last contact
        Vector2 uDirFleet = new Vector2(Mathf.Sin(_bearingLastContact * Mathf.Deg2Rad), Mathf.Cos(_bearingLastContact * Mathf.Deg2Rad));

        float subAngle = _submarine.getAngle();
        subAngle += 360.0f;
        float directionFleet = 180.0f;
        Vector2 orthDirFleet = new Vector2(Mathf.Sin(directionFleet * Mathf.Deg2Rad), Mathf.Cos(directionFleet * Mathf.Deg2Rad));
        float vel = 0.0f;
        angle = Quaternion.Euler(new Vector3(0.0f, directionFleet, 0.0f));

        // 0.05 × 4 = 0.2, so the freighter sits 0.2 map units along map x from the submarine.
        mapPos = _submarine.getMapPosition() + new Vector2(0.05f * 4.0f, 0.0f);
        localToMap = Utils.mapToLocalCoordinates(mapPos, _submarine.getMapPosition()) + _submarine.getLocalPositionXY();
        var aPos = new Vector3(localToMap.x, 0.0f, localToMap.y);
        GameObject tmpShip1 = Instantiate(_ijnMediumFreighterA, aPos, angle);
        Ship ship1 = tmpShip1.GetComponentInChildren<Ship>();
        ship1.setMapPosition(mapPos);
        tmpShip1.transform.position = Vector3.zero;
        tmpShip1.transform.rotation = Quaternion.Euler(Vector3.zero);
        ship1.transform.position = aPos;
        ship1.transform.rotation = angle;
        ship1.setVelocity(vel);
        ship1.setId(_currentShipId++);
        _ships.Add(tmpShip1);
        ShipData data1 = new ShipData();
        data1._id = ship1.getId();
        data1._name = ship1.getClass();
        data1._status = "ESCAPED";
        _shipsData.Add(data1);

        // The destroyer sits 3.5 map units along x and 0.1 along y from the submarine, far beyond
        // the freighter.
        mapPos = _submarine.getMapPosition() + new Vector2(3.5f, 0.1f);
        localToMap = Utils.mapToLocalCoordinates(mapPos, _submarine.getMapPosition()) + _submarine.getLocalPositionXY();
        var cPos = new Vector3(localToMap.x, 0.0f, localToMap.y);
        GameObject newTmpShip = Instantiate(_ijnDestroyer, cPos, angle);
        Ship newShip = newTmpShip.GetComponentInChildren<Ship>();
        newShip.setMapPosition(mapPos);
        newTmpShip.transform.position = Vector3.zero;
        newTmpShip.transform.rotation = Quaternion.Euler(Vector3.zero);
        newShip.transform.position = cPos;
        newShip.transform.rotation = angle;
        newShip.setVelocity(vel);
        newShip.setId(_currentShipId++);
        _ships.Add(newTmpShip);
        ShipData newData = new ShipData();
        newData._id = newShip.getId();
        newData._name = newShip.getClass();
        newData._status = "ESCAPED";
        _shipsData.Add(newData);
    }

    /// <summary>
    /// When a saved game is to be loaded, init is skipped here, and _ships and the scene references
    /// stay unset until load calls init. Update's first check returns early while the session is
    /// still loading.
    /// </summary>
    void Awake()
    {
        if (!GameData._instance._shallLoadPreviousGame)
        {
            init();
        }
    }

    /// <summary>
    /// Resets the lists, id counter and zig-zag timers and fetches the submarine, weather and
    /// session components by scene object name. In a training battle it also spawns the training
    /// targets and starts the submarine's attack mission; that spawn uses _submarine, so the
    /// lookups must come first.
    /// </summary>
    private void init()
    {
        _shipsData = new ArrayList();
        _currentShipId = 1;
        _ships = new ArrayList();
        // Each of these scene objects must exist when init runs, since GetComponent is called
        // straight on the result of GameObject.Find.
        _submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
        _weather = GameObject.Find("Weather").GetComponent<Weather>();
        _session = GameObject.Find("Session").GetComponent<Session>();

        _startTimeZigZagLeft = -1.0f;
        _startTimeZigZagRight = -1.0f;
        _isZigZagActive = false;

        if (GameData._instance._isTrainingBattle)
        {
            createTrainingTarget();
            _submarine.beginAttackMission();
        }
    }

    void Update()
    {
        // Nothing runs while a saved game is flagged for loading and the session has not yet
        // reported loading finished.
        if (GameData._instance._shallLoadPreviousGame && !_session.isLoadingFinished())
        {
            return;
        }

        // With no ships left the attack mission is finished, and this repeats every frame for as
        // long as the list stays empty.
        if (_ships.Count == 0)
        {
            _submarine.finishAttackMission();
            return;
        }

        // Time warp scales the real-time zig-zag clock, so at higher warp each leg passes in fewer
        // real seconds. iYardsToNextShip starts at 100000 as the ceiling for the nearest-ship
        // search.
        float fLocalTimeWarp = _session.getTimeWarp();
        int iYardsToNextShip = 100000;
        bool huntingWarshipFound = false;
        for (int i = 0; i < _ships.Count; i++)
        {
            GameObject go = (GameObject)_ships[i];
            Ship ship = go.GetComponentInChildren<Ship>();

            // no zigzag for warships
            if (!ship.isWarShip())
            {
                // initiate zigzag
                if (_isZigZagActive)
                {
                    // Left leg: rudder -1 while the warped time since the leg began is under
                    // ZIGZAG_RUDDER_TIME, rudder centred until 30, then the right leg starts. With
                    // warp 4 and 5 real seconds elapsed the period is 20. The timers are shared by
                    // all non-warships, so the first ship past 30 switches the leg, and later
                    // ships in the same frame already see the new right leg.
                    if (_startTimeZigZagLeft > 0)
                    {
                        // On every frame of either leg, each non-warship is set to avoid
                        // collisions and to its maximum speed.
                        ship.avoidCollisions(true);
                        ship.setMaxVelocity();
                        float now = Time.realtimeSinceStartup;
                        float period = fLocalTimeWarp * (now - _startTimeZigZagLeft);
                        if (period < Constants.ZIGZAG_RUDDER_TIME)
                        {
                            ship.setRudder(-1.0f);
                        }
                        else if (period < 30.0f)
                        {
                            ship.setRudder(0.0f);
                        }
                        else
                        {
                            _startTimeZigZagRight = Time.realtimeSinceStartup;
                            _startTimeZigZagLeft = -1.0f;
                        }
                    }
                    else if (_startTimeZigZagRight > 0)
                    {
                        ship.avoidCollisions(true);
                        ship.setMaxVelocity();
                        float now = Time.realtimeSinceStartup;
                        float period = fLocalTimeWarp * (now - _startTimeZigZagRight);
                        if (period < Constants.ZIGZAG_RUDDER_TIME)
                        {
                            ship.setRudder(1.0f);
                        }
                        else if (period < 30.0f)
                        {
                            ship.setRudder(0.0f);
                        }
                        else
                        {
                            _startTimeZigZagLeft = Time.realtimeSinceStartup;
                            _startTimeZigZagRight = -1.0f;
                        }
                    }
                }
            }
            else
            {
                // A warship counts toward the under-attack flag only while it is hunting the
                // submarine and is not sinking.
                if (ship.isHuntingSubmarine() && !ship.isSinking())
                {
                    huntingWarshipFound = true;
                }
            }
            // Distance to the root GameObject's position is converted with UNIT_TO_YARD and
            // truncated to an int. The smallest value seen this frame is kept.
            int yardsToNextShip = (int)(Constants.UNIT_TO_YARD * Vector3.Distance(_submarine.transform.position, go.transform.position));
            if (yardsToNextShip < iYardsToNextShip)
            {
                iYardsToNextShip = yardsToNextShip;
            }
            // The record is set to SUNK on every frame the ship is sinking, before it finishes and
            // is removed.
            if (ship.isSinking())
            {
                updateShipDataAtId(ship.getId(), "SUNK");
            }
            if (ship.hasSunk())
            {
                // Before removal, the submarine's target is cleared when it is this ship's root
                // transform, so it is not left pointing at a destroyed object.
                Transform target = _submarine.getTarget();
                if (target)
                {
                    if (go.transform == target)
                    {
                        _submarine.setTarget(null);
                    }
                }
                removeShip(go);
                // removeShip shifts later entries down by one, so stepping the index back keeps
                // the entry that moves into slot i from being skipped.
                i--;
            }
        }

        // The flag is written every frame, so it returns to false as soon as no hunting warship
        // remains.
        if (huntingWarshipFound)
        {
            _submarine.setIsUnderAttack(true);
        }
        else
        {
            _submarine.setIsUnderAttack(false);
        }

        // If even the nearest ship is more than 60000 yards away, every ship is removed and the
        // mission ends. Distances were all measured before any removal this frame, so a ship
        // removed as sunk still counts toward the minimum.
        if (iYardsToNextShip > 60000)
        {
            removeAllShips();
            _submarine.finishAttackMission();
        }
    }

    /// <summary>
    /// Returns the ship nearest the submarine other than the one with ownId, measuring in meters
    /// via METER_PER_UNIT. Only ships closer than 10000 meters qualify, so the result is null when
    /// none is that close. Reading through getShipAtIndex also sets each visited root active.
    /// </summary>
    public Ship getClosestShipToSubmarine(int ownId)
    {
        Ship cs = null;
        float dMin = 10000.0f;

        for (int i = 0; i < _ships.Count; i++)
        {
            Ship si = getShipAtIndex(i);
            if (si == null)
            {
                continue;
            }
            if (si.getId() == ownId)
            {
                continue;
            }
            // Measured between the submarine and the Ship transform, which carries the ship's pose
            // after spawning.
            float dMeters = Vector3.Distance(_submarine.transform.position, si.transform.position) * Constants.METER_PER_UNIT;
            if (dMeters < dMin)
            {
                dMin = dMeters;
                cs = si;
            }
        }

        return cs;
    }

    /// <summary>
    /// Returns the live list rather than a copy, so callers see later additions and removals, and
    /// any change they make alters this manager's state.
    /// </summary>
    public ArrayList getShipsList()
    {
        return _ships;
    }

    /// <summary>
    /// Indexes at or past the end give null, and callers must pass a non-negative index. A
    /// destroyed root also gives null through Unity's overloaded bool test. Otherwise the root is
    /// activated before its Ship is returned.
    /// </summary>
    public Ship getShipAtIndex(int idx)
    {
        if (idx >= _ships.Count)
        {
            return null;
        }

        GameObject go = (GameObject)_ships[idx];
        if (go)
        {
            go.SetActive(true);
            return go.GetComponentInChildren<Ship>();
        }
        return null;
    }

    /// <summary>
    /// Compares against each Ship component's transform, not the root's, and returns the first
    /// match or null.
    /// </summary>
    public Ship findByTransform(Transform trans)
    {
        for (int i = 0; i < _ships.Count; i++)
        {
            GameObject go = (GameObject)_ships[i];
            Ship ship = go.GetComponentInChildren<Ship>();
            if (ship.transform == trans)
            {
                return ship;
            }
        }
        return null;
    }

    /// <summary>
    /// Matches the entry by Ship transform and destroys its position icon, course icon and circle
    /// text objects and its Vectrosity track line. It then disables the Ship, removes the entry and
    /// destroys the root. The _shipsData record stays, so the ship's status remains listed.
    /// </summary>
    public void removeShip(GameObject shipToRemove)
    {
        Ship shipTR = shipToRemove.GetComponentInChildren<Ship>();
        for (int i = 0; i < _ships.Count; i++)
        {
            GameObject go = (GameObject)_ships[i];
            Ship ship = go.GetComponentInChildren<Ship>();
            if (ship.transform == shipTR.transform)
            {
                Destroy(ship._mapIconPosition);
                Destroy(ship._mapIconCourse);
                Destroy(ship._circleText);
                Vectrosity.VectorLine.Destroy(ref ship._trackLineShips);
                ship.enabled = false;
                _ships.RemoveAt(i);
                Destroy(go);
            }
        }
    }

    /// <summary>
    /// Clears the submarine's target first, then tears down the entry at index 0 the same way as
    /// removeShip until the list is empty. Working from the front means no index has to be adjusted
    /// as entries shift.
    /// </summary>
    public void removeAllShips()
    {
        _submarine.setTarget(null);
        while (_ships.Count > 0)
        {
            GameObject go = (GameObject)_ships[0];
            Ship ship = go.GetComponentInChildren<Ship>();
            Destroy(ship._mapIconPosition);
            Destroy(ship._mapIconCourse);
            Destroy(ship._circleText);
            Vectrosity.VectorLine.Destroy(ref ship._trackLineShips);
            ship.enabled = false;
            _ships.RemoveAt(0);
            Destroy(go);
        }
    }

    /// <summary>
    /// Passes the same dx and dz to every ship's position and to its recorded track points, so a
    /// ship and its track move together.
    /// </summary>
    public void relocateAllShips(float dx, float dz)
    {
        for (int i = 0; i < _ships.Count; i++)
        {
            GameObject go = (GameObject)_ships[i];
            Ship ship = go.GetComponentInChildren<Ship>();
            ship.relocatePosition(dx, dz);
            ship.relocateTrackPoints(dx, dz);
        }
    }

    /// <summary>
    /// Starts the zig-zag once; later calls return at once while the flag is set. Random.Range(0,
    /// 2) with ints yields 0 or 1, so each side has even odds for the first leg. The other side's
    /// timer is set to -1 so Update runs only one leg.
    /// </summary>
    public void startZigZag()
    {
        if (_isZigZagActive)
        {
            return;
        }

        _isZigZagActive = true;

        int leftOrRight = Random.Range(0, 2);

        if (leftOrRight == 0)
        {
            _startTimeZigZagLeft = Time.realtimeSinceStartup;
            _startTimeZigZagRight = -1.0f;
        }
        else
        {
            _startTimeZigZagRight = Time.realtimeSinceStartup;
            _startTimeZigZagLeft = -1.0f;
        }
    }

    /// <summary>
    /// Returns the live record list, not a copy.
    /// </summary>
    public ArrayList getShipsData()
    {
        return _shipsData;
    }

    /// <summary>
    /// Empties the records without touching live ships. Ships still in _ships then have no record,
    /// and save falls back to the fresh ShipData that getShipDataAtId returns for them.
    /// </summary>
    public void clearShipsData()
    {
        _shipsData.Clear();
    }

    /// <summary>
    /// Linear search for the first record with a matching id. When none matches, a newly
    /// constructed ShipData is returned rather than null, so callers can read its fields without a
    /// null check.
    /// </summary>
    public ShipData getShipDataAtId(int id)
    {
        ShipData data = new ShipData();
        for (int i = 0; i < _shipsData.Count; i++)
        {
            ShipData tmpData = (ShipData)_shipsData[i];
            if (tmpData._id == id)
            {
                data = tmpData;
                break;
            }
        }
        return data;
    }

    /// <summary>
    /// Sets the status on the first record whose id matches. No match leaves the list unchanged,
    /// and later records sharing the id are not touched.
    /// </summary>
    public void updateShipDataAtId(int id, string status)
    {
        for (int i = 0; i < _shipsData.Count; i++)
        {
            ShipData tmpData = (ShipData)_shipsData[i];
            if (tmpData._id == id)
            {
                tmpData._status = status;
                break;
            }
        }
    }
}
