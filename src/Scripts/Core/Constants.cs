/*
 * Holds shared fixed settings and lookup data: build flags, the 1280×720 reference screen, and
 * unit factors between knots, meters, yards, feet and world units. It also holds weapon loadouts
 * and timings, map scale and zoom limits, visibility ranges, and a detection box for each island
 * of the ISLAND enum. Everything is const and fixed at compile time, so derived values do not
 * update themselves and must be recomputed by hand when a base value changes.
 */
using UnityEngine;

public class Constants
{
    // Release Config:
    public const string VERSION = "v.1.2.0.105";
    public const bool IS_PC = true;
    public const bool SET_DEBUG_POSITION = false;
    public const bool IS_TEST_MODE = false;
    public const bool USE_STEAM = true;

    /// <summary>
    /// Reference resolution. DepthTarget and the dialog buttons divide Screen.height by SCREEN_Y to
    /// scale mouse offsets back to this space.
    /// </summary>
    public const float SCREEN_X = 1280f;
    public const float SCREEN_Y = 720f;

    public const float RELOCATION_DISTANCE = 1000f;

    /// <summary>
    /// World units to meters; several factors below are derived from it.
    /// </summary>
    public const float METER_PER_UNIT = 17.492f;

    public const float FEET_TO_METER = 0.3048f;
    public const float KNOTS_TO_METER = 0.514444f;
    public const float KNOTS_TO_KMH = 1.852f;
    /// <summary>
    /// KNOTS_TO_METER × METER_TO_YARD, i.e. 0.514444 × 1.093613 ≈ 0.5626.
    /// </summary>
    public const float KNOTS_TO_YARD_PER_SECOND = 0.5626028f;
    /// <summary>
    /// KNOTS_TO_METER / METER_PER_UNIT, i.e. 0.514444 / 17.492 ≈ 0.02941.
    /// </summary>
    public const float KNOTS_TO_UNIT_PER_SECOND = 0.029410243f;
    /// <summary>
    /// Reciprocal of KNOTS_TO_METER.
    /// </summary>
    public const float METER_TO_KNOTS = 1.943844f;
    public const float METER_TO_YARD = 1.093613f;
    /// <summary>
    /// METER_PER_UNIT × METER_TO_YARD (17.492 × 1.093613 ≈ 19.1295). UNIT_TO_FEET below is 17.492 /
    /// 0.3048 ≈ 57.388. Changing METER_PER_UNIT means recomputing both.
    /// </summary>
    public const float UNIT_TO_YARD = 19.12948f;
    public const float UNIT_TO_FEET = 57.388454f;

    public const int BULLET_AMOUNT = 96;

    public const int FWD_TORPEDOS = 16;
    public const int AFT_TORPEDOS = 8;

    public const float TORPEDO_SPEED = 46f;
    public const float TORPEDO_SAFETY_DISTANCE = 200f;
    /// <summary>
    /// TORPEDO_SPEED × KNOTS_TO_UNIT_PER_SECOND (46 × 0.029410243 ≈ 1.35287), and the _SQ value is
    /// its square, so all three must change together.
    /// </summary>
    public const float TORPEDO_SPEED_UNIT = 1.3528712f;
    public const float TORPEDO_SPEED_UNIT_SQ = 1.8302604f;

    public const float TORPEDO_RELOAD_TIME = 180f;
    public const float TORPEDO_MAX_DISTANCE = 4100f;

    public const float GUN_RELOAD_TIME = 5f;
    public const float GUN_DESTROYER_RELOAD_TIME = 10f;

    public const float ZIGZAG_RUDDER_TIME = 10f;

    /// <summary>
    /// The private constructor keeps the class from being instantiated; members are read as
    /// Constants.NAME.
    /// </summary>
    private Constants()
    {
    }

    /// <summary>
    /// Implicit values run 0 to 5 in the order listed, from STOP up to FLANK.
    /// </summary>
    public enum TELEGRAPH { STOP, THIRD, TWO_THIRD, STAND, FULL, FLANK }

    /// <summary>
    /// NONE is 0 and the islands follow as 1 to 12; each island has a matching ISL_ block of centre
    /// and box limits below.
    /// </summary>
    public enum ISLAND
    {
        NONE = 0,
        WAKE,
        TARAWA,
        MARCUS,
        VOLCANO,
        SAIPAN,
        GUAM,
        IWO_JIMA,
        BONIN, //7x0 Island, 7x1 - Island, 7x2 Southernmost wing PT Island
        OKINAWA,
        FORMOSA,
        KYUSHU,
        JAPAN
    }

    // x=0, y=0
    public const float MIDWAY_POSITION_X = 430f; // -335 to 1330
	public const float MIDWAY_POSITION_Y = -18f; // -353 to 291
	
	public const int MIDWAY_SECTOR_X = 4; // in TAA x=+1  *20-355
	public const int MIDWAY_SECTOR_Y = 0;
	
	/// <summary>
	/// Close to the Wake detect-zone centre (284, -195) but not identical to it.
	/// </summary>
	public const float WAKE_POSITION_X = 284.10367f;
	public const float WAKE_POSITION_Y = -195.05455f;

	public const int WAKE_SECTOR_X = 3; // in TAA x=+1  *40+1990
	public const int WAKE_SECTOR_Y = -2;

    public const float MAP_KM_PER_PIXEL = 5.74f;

    public const float MAP_YARD_PER_PIXEL = 6277.34f;

    public const float DETAILMAP_KM_PER_PIXEL = 0.025f;

    public const float MAP_TO_UNITY = 328.15f;

    /// <summary>
    /// Reciprocal of MAP_TO_UNITY; editing one literal means editing the other the same way.
    /// </summary>
    public const float UNITY_TO_MAP = 1f / 328.15f;

    public const float TORPEDO_DEVIATION = 0.5f;

    /// <summary>
    /// Zoom factor bounds, from 0.3 to 5.
    /// </summary>
    public const float MAP_MIN_ZOOM = 0.3f;

    public const float MAP_MAX_ZOOM = 5f;

    // End On from:
    // Torpedo Laboratory Fleet Boat Practical Problems, pg 242
    public const float VIS_SUPERB_END_ON = 5120f;
    /// <summary>
    /// Ranges shrink from superb to poor, and each end-on value is several times the periscope
    /// value of the same grade, e.g. good is 3820 against 500.
    /// </summary>
    public const float VIS_GOOD_END_ON = 3820f;
    public const float VIS_FAIR_END_ON = 2520f;
    public const float VIS_POOR_END_ON = 1700f;

    public const float VIS_SUPERB_PERISCOPE = 1000f;
    public const float VIS_GOOD_PERISCOPE = 500f;
    public const float VIS_FAIR_PERISCOPE = 350f;
    public const float VIS_POOR_PERISCOPE = 200f;

    // Wake detect zone:
    public const float ISL_WAKE_X = 284f;
    public const float ISL_WAKE_Y = -195f;
    /// <summary>
    /// Each zone is an axis-aligned box around its centre; Wake spans 277..291 by -202..-188, i.e.
    /// ±7 about (284, -195).
    /// </summary>
    public const float ISL_WAKE_X_MIN = 277f;
    public const float ISL_WAKE_X_MAX = 291f;
    public const float ISL_WAKE_Y_MIN = -202f;
    public const float ISL_WAKE_Y_MAX = -188f;

    // Tarawa
    public const float ISL_TARAWA_X = 381f;
    public const float ISL_TARAWA_Y = -349f;
    public const float ISL_TARAWA_X_MIN = 372f;
    public const float ISL_TARAWA_X_MAX = 390f;
    public const float ISL_TARAWA_Y_MIN = -358f;
    public const float ISL_TARAWA_Y_MAX = -340f;

    // Marcus
    public const float ISL_MARCUS_X = 38f;
    public const float ISL_MARCUS_Y = -121f;
    public const float ISL_MARCUS_X_MIN = 31f;
    public const float ISL_MARCUS_X_MAX = 45f;
    public const float ISL_MARCUS_Y_MIN = -131f;
    public const float ISL_MARCUS_Y_MAX = -111f;

    // Volcano
    public const float ISL_VOLCANO_X = -95f;
    public const float ISL_VOLCANO_Y = -79f;
    public const float ISL_VOLCANO_X_MIN = -101f;
    public const float ISL_VOLCANO_X_MAX = -89f;
    public const float ISL_VOLCANO_Y_MIN = -85f;
    public const float ISL_VOLCANO_Y_MAX = -73f;

    // Saipan
    public const float ISL_SAIPAN_X = -72f;
    public const float ISL_SAIPAN_Y = -227f;
    public const float ISL_SAIPAN_X_MIN = -80f;
    public const float ISL_SAIPAN_X_MAX = -64f;
    public const float ISL_SAIPAN_Y_MIN = -235f;
    public const float ISL_SAIPAN_Y_MAX = -219f;

    // Guam
    public const float ISL_GUAM_X = -102f;
    public const float ISL_GUAM_Y = -307f;
    public const float ISL_GUAM_X_MIN = -114f;
    public const float ISL_GUAM_X_MAX = -90f;
    public const float ISL_GUAM_Y_MIN = -321f;
    public const float ISL_GUAM_Y_MAX = -293f;

    // Iwo Jima
    public const float ISL_IWO_JIMA_X = -164f;
    public const float ISL_IWO_JIMA_Y = -115f;
    public const float ISL_IWO_JIMA_X_MIN = -170f;
    public const float ISL_IWO_JIMA_X_MAX = -158f;
    public const float ISL_IWO_JIMA_Y_MIN = -121f;
    public const float ISL_IWO_JIMA_Y_MAX = -109f;

    // Bonin
    public const float ISL_BONIN_X = -206f;
    public const float ISL_BONIN_Y = -6f;
    public const float ISL_BONIN_X_MIN = -212f;
    public const float ISL_BONIN_X_MAX = -200f;
    public const float ISL_BONIN_Y_MIN = -12f;
    public const float ISL_BONIN_Y_MAX = 0f;

    // Okinawa
    public const float ISL_OKINAWA_X = -377f;
    public const float ISL_OKINAWA_Y = -112f;
    public const float ISL_OKINAWA_X_MIN = -384f;
    public const float ISL_OKINAWA_X_MAX = -370f;
    public const float ISL_OKINAWA_Y_MIN = -125f;
    public const float ISL_OKINAWA_Y_MAX = -99f;

    // Formosa
    public const float ISL_FORMOSA_X = -411f;
    public const float ISL_FORMOSA_Y = -329f;
    /// <summary>
    /// Formosa's box is taller than wide: ±11 in x and ±25 in y.
    /// </summary>
    public const float ISL_FORMOSA_X_MIN = -422f;
    public const float ISL_FORMOSA_X_MAX = -400f;
    public const float ISL_FORMOSA_Y_MIN = -354f;
    public const float ISL_FORMOSA_Y_MAX = -304f;

    // Kyushu
    public const float ISL_KYUSHU_X = -320f;
    public const float ISL_KYUSHU_Y = 29f;
    public const float ISL_KYUSHU_X_MIN = -333f;
    public const float ISL_KYUSHU_X_MAX = -307f;
    public const float ISL_KYUSHU_Y_MIN = 9f;
    /// <summary>
    /// Kyushu's Y_MAX of 49 equals Japan's Y_MIN, and their x ranges overlap on -333..-307, so
    /// points on y = 49 there lie on the edge of both boxes.
    /// </summary>
    public const float ISL_KYUSHU_Y_MAX = 49f;

    // Japan
    public const float ISL_JAPAN_X = -301f;
    public const float ISL_JAPAN_Y = 99f;
    public const float ISL_JAPAN_X_MIN = -336f;
    public const float ISL_JAPAN_X_MAX = -266f;
    public const float ISL_JAPAN_Y_MIN = 49f;
    public const float ISL_JAPAN_Y_MAX = 149f;
}
