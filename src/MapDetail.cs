/*
 * Draws the submarine's detail-map view each frame with tk2d sprites and Vectrosity lines. It
 * shows the map sprite, eases the zoom toward a scroll-wheel target, and draws the waypoint route,
 * the past track dots, a scale bar, range rings with labels and, when enabled, a projected course
 * line with time ticks. Update does nothing visible unless the view state is MapView and the
 * submarine reports it is in the detail map. drawOverlay starts with clearOverlay, so rings and
 * overlay points are rebuilt from empty every frame. Update also passes the zoom to ships and
 * islands, advances waypoints, caps time warp at 32 and turns every second accepted map click into
 * a point for the submarine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Vectrosity;

public class MapDetail : MonoBehaviour {

	private Submarine _submarine;
	private ViewStateManager _viewStateManager;
	private DialogManager _dialogManager;

	private Camera _tk2dCamera;

	private Session _session;

	private tk2dSprite _sprite;

	private ShipsManager _shipsManager;

	/// <summary>
	/// Prefab instantiated for every ring label and every extrapolation label; Start reads
	/// tk2dTextMesh, tk2dCameraAnchor and Renderer from each copy, so the prefab needs all three.
	/// </summary>
	public GameObject _circleText;

	private ScreenShaker _screenShaker;

	private IslandsManager _islandsManager;

	/// <summary>
	/// Anchors of the four scale-bar labels; drawOverlay slides them horizontally with the zoom so
	/// they follow the ends and inner ticks of the bar.
	/// </summary>
	private tk2dCameraAnchor _scale0;
	private tk2dCameraAnchor _scale1;
	private tk2dCameraAnchor _scale2;
	private tk2dCameraAnchor _scale3;

	private float _varianceInDistances = 0.0f;

	private float _touchDelta = 0.0f;

	private float _speedTouch0 = 0.0f;
	private float _speedTouch1 = 0.0f;
	private float _minPinchSpeed = 5.0f;
	private Vector2 _currentDist = new Vector2(0,0);
	private Vector2 _previousDist = new Vector2(0,0);
	/// <summary>
	/// Scroll input changes only _targetZoom, in steps of 0.1 clamped to
	/// Constants.MAP_MIN_ZOOM..MAP_MAX_ZOOM; _currentZoom follows it smoothly and is the value used
	/// for all drawing and handed to ships and islands.
	/// </summary>
	private float _targetZoom;
	private float _currentZoom;

	/// <summary>
	/// Route line: its first point is the screen centre, where the submarine sits, followed by one
	/// point per waypoint.
	/// </summary>
	private VectorLine _line;
	/// <summary>
	/// Past track, drawn as separate dots (LineType.Points) rather than a connected line.
	/// </summary>
	private VectorLine _trackLineSub;

	/// <summary>
	/// The projected course: a continuous line from the screen centre, plus a Discrete line whose
	/// point pairs form the cross ticks.
	/// </summary>
	private VectorLine _subExtrapolationLine;
	private VectorLine _subExtrapolationMarksLine;

	/// <summary>
	/// 64-point buffer that drawOverlay wraps in a fresh VectorLine each frame; clearOverlay
	/// destroys that line again.
	/// </summary>
	private List<Vector3> _estimatedSubCirclePoints;
	private VectorLine _estimatedSubCircle;

	/// <summary>
	/// Same arrangement as the estimated-position buffer: a 64-point list wrapped by a VectorLine
	/// rebuilt each frame.
	/// </summary>
	private List<Vector3> _orgDestroyerCirclePoints;
	private VectorLine _orgDestroyerCircle;

	/// <summary>
	/// One point list passed to the constructor of every range-ring VectorLine; each ring calls
	/// MakeCircle and Draw3D before the next ring is built on the same list.
	/// </summary>
	private List<Vector3> _circlePoints;

	/// <summary>
	/// Ring line and its four labels (left, top, right, bottom). The line is destroyed in
	/// clearOverlay and created again in drawOverlay; the label objects live for the whole
	/// component lifetime and are only shown or hidden.
	/// </summary>
	private VectorLine _circle1;
	private GameObject _circle1TextLeftGO;
	private tk2dCameraAnchor _circle1TextLeftAnchor;
	private GameObject _circle1TextTopGO;
	private tk2dCameraAnchor _circle1TextTopAnchor;
	private GameObject _circle1TextRightGO;
	private tk2dCameraAnchor _circle1TextRightAnchor;
	private GameObject _circle1TextBottomGO;
	private tk2dCameraAnchor _circle1TextBottomAnchor;

	private VectorLine _circle2;
	private GameObject _circle2TextLeftGO;
	private tk2dCameraAnchor _circle2TextLeftAnchor;
	private GameObject _circle2TextTopGO;
	private tk2dCameraAnchor _circle2TextTopAnchor;
	private GameObject _circle2TextRightGO;
	private tk2dCameraAnchor _circle2TextRightAnchor;
	private GameObject _circle2TextBottomGO;
	private tk2dCameraAnchor _circle2TextBottomAnchor;

	private VectorLine _circle3;
	private GameObject _circle3TextLeftGO;
	private tk2dCameraAnchor _circle3TextLeftAnchor;
	private GameObject _circle3TextTopGO;
	private tk2dCameraAnchor _circle3TextTopAnchor;
	private GameObject _circle3TextRightGO;
	private tk2dCameraAnchor _circle3TextRightAnchor;
	private GameObject _circle3TextBottomGO;
	private tk2dCameraAnchor _circle3TextBottomAnchor;

	private VectorLine _circle4;
	private GameObject _circle4TextLeftGO;
	private tk2dCameraAnchor _circle4TextLeftAnchor;
	private GameObject _circle4TextTopGO;
	private tk2dCameraAnchor _circle4TextTopAnchor;
	private GameObject _circle4TextRightGO;
	private tk2dCameraAnchor _circle4TextRightAnchor;
	private GameObject _circle4TextBottomGO;
	private tk2dCameraAnchor _circle4TextBottomAnchor;

	private VectorLine _circle8;
	private GameObject _circle8TextLeftGO;
	private tk2dCameraAnchor _circle8TextLeftAnchor;
	private GameObject _circle8TextTopGO;
	private tk2dCameraAnchor _circle8TextTopAnchor;
	private GameObject _circle8TextRightGO;
	private tk2dCameraAnchor _circle8TextRightAnchor;
	private GameObject _circle8TextBottomGO;
	private tk2dCameraAnchor _circle8TextBottomAnchor;

	private VectorLine _circle12;
	private GameObject _circle12TextLeftGO;
	private tk2dCameraAnchor _circle12TextLeftAnchor;
	private GameObject _circle12TextTopGO;
	private tk2dCameraAnchor _circle12TextTopAnchor;
	private GameObject _circle12TextRightGO;
	private tk2dCameraAnchor _circle12TextRightAnchor;
	private GameObject _circle12TextBottomGO;
	private tk2dCameraAnchor _circle12TextBottomAnchor;

	/// <summary>
	/// Labels for the course-projection ticks, at steps 1, 3, 6, 9, 12 and 24 of the five-minute
	/// steps drawOverlay lays out.
	/// </summary>
	private GameObject _subExtraLine5mTextGO;
	private tk2dCameraAnchor _subExtraLine5mTextAnchor;
	private GameObject _subExtraLine15mTextGO;
	private tk2dCameraAnchor _subExtraLine15mTextAnchor;
	private GameObject _subExtraLine30mTextGO;
	private tk2dCameraAnchor _subExtraLine30mTextAnchor;
	private GameObject _subExtraLine45mTextGO;
	private tk2dCameraAnchor _subExtraLine45mTextAnchor;
	private GameObject _subExtraLine1hTextGO;
	private tk2dCameraAnchor _subExtraLine1hTextAnchor;
	private GameObject _subExtraLine2hTextGO;
	private tk2dCameraAnchor _subExtraLine2hTextAnchor;

	/// <summary>
	/// Black, used for the route, the scale rectangle and the projection lines.
	/// </summary>
	private Color32 _lineColor;
	/// <summary>
	/// Ring colour with alpha 128, so rings are drawn half transparent over the map.
	/// </summary>
	private Color32 _circleLineColor;
	private Color32 _trackPointsColorSub;

	private VectorLine _scaleRect;
	private VectorLine _scaleLine;
	/// <summary>
	/// One colour per segment of the four-point scale line: black, white, black.
	/// </summary>
	private List<Color32> _scaleLineColors;

	/// <summary>
	/// _mousePressed turns a held button into a single press event; _mouseClickCounter counts
	/// accepted presses in the map area and only every second one sets a point.
	/// </summary>
	private bool _mousePressed;
	private int _mouseClickCounter;

	/// <summary>
	/// Returns the eased zoom, not the scroll target; same value as getZoom.
	/// </summary>
	public float getMapZoom () {
		return this._currentZoom;
	}

	// Use this for initialization
	void Start () {
		// Every dependency is found by GameObject name; if a name is missing, Find returns null
		// and the GetComponent call throws, so these scene object names are part of the contract.
		this._submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
		this._viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
		this._dialogManager = GameObject.Find("DialogManager").GetComponent<DialogManager>();
		this._tk2dCamera = GameObject.Find("tk2dCamera").GetComponent<Camera>();
		this._session = GameObject.Find("Session").GetComponent<Session>();
		this._sprite = this.GetComponent<tk2dSprite>();
		this._shipsManager = GameObject.Find("ShipsManager").GetComponent<ShipsManager>();
		// Searched on this object and its parents; its DX/DY are read every frame and added to
		// screen positions so the overlay moves with the shaken map.
		this._screenShaker = this.gameObject.GetComponentInParent<ScreenShaker>();
		this._islandsManager = GameObject.Find("Islands").GetComponent<IslandsManager>();
		GameObject g0 = GameObject.Find("Detail Map Scale 0");
		this._scale0 = g0.GetComponent<tk2dCameraAnchor>();
		GameObject g1 = GameObject.Find("Detail Map Scale 1");
		this._scale1 = g1.GetComponent<tk2dCameraAnchor>();
		GameObject g2 = GameObject.Find("Detail Map Scale 2");
		this._scale2 = g2.GetComponent<tk2dCameraAnchor>();
		GameObject g3 = GameObject.Find("Detail Map Scale 3");
		this._scale3 = g3.GetComponent<tk2dCameraAnchor>();

		// The map sprite starts hidden; Update enables it only when the map view and the detail
		// map are both active.
		this.gameObject.GetComponent<Renderer>().enabled = false;

		// Start with target equal to current so no zoom easing runs on the first frames.
		this._currentZoom = 0.35f;
		this._targetZoom = this._currentZoom;

		this._mousePressed = false;
		this._mouseClickCounter = 0;
		this._lineColor = new Color32(0,0,0,255);
		this._circleLineColor = new Color32(153,217,235,128);
		Color32 textColor = new Color32(25,60,135,192);

		this._line = new VectorLine("Line", new List<Vector3>(), 2.0f, LineType.Continuous);
		this._line.SetColor(this._lineColor);
		// Points are produced with this camera's ScreenToWorldPoint, so Vectrosity's 3D lines must
		// be rendered through the same camera.
		VectorLine.SetCamera3D(_tk2dCamera);

		this._subExtrapolationLine = new VectorLine("Sub Extrapolation Line", new List<Vector3>(), 2.0f, LineType.Continuous);
		this._subExtrapolationLine.SetColor(this._lineColor);
		// Discrete: each consecutive pair of points is drawn as its own segment, which is how each
		// tick becomes a separate short stroke.
		this._subExtrapolationMarksLine = new VectorLine("Sub Extrapolation Marks Line", new List<Vector3>(), 2.0f, LineType.Discrete);
		this._subExtrapolationMarksLine.SetColor(this._lineColor);

		this._trackPointsColorSub = new Color32(0,0,0,255);
		// Points type: each recorded track position is drawn as an isolated dot.
		this._trackLineSub = new VectorLine("Past Line", new List<Vector3>(), 2.0f, LineType.Points);
		this._trackLineSub.SetColor(this._trackPointsColorSub);

		// A continuous line with four points has three segments, so these three colours give a
		// black outer part, a white middle and a black outer part.
		this._scaleLineColors = new List<Color32>();
		this._scaleLineColors.Add(new Color32(0,0,0,255));
		this._scaleLineColors.Add(new Color32(255,255,255,255));
		this._scaleLineColors.Add(new Color32(0,0,0,255));
		this._scaleRect = new VectorLine("Scale Rect", new List<Vector3>(), 1.0f, LineType.Continuous);
		this._scaleLine = new VectorLine("Scale Line", new List<Vector3>(), 5.0f, LineType.Continuous);

		this._estimatedSubCirclePoints = new List<Vector3>();
		// Fixed 64-point buffers, all zero until a line built on them is shaped.
		for (int i = 0; i < 64; i++) {
			this._estimatedSubCirclePoints.Add(new Vector3());
		}

		this._orgDestroyerCirclePoints = new List<Vector3>();
		for (int i = 0; i < 64; i++) {
			this._orgDestroyerCirclePoints.Add(new Vector3());
		}

		this._circlePoints = new List<Vector3>();
		for (int i = 0; i < 64; i++) {
			this._circlePoints.Add(new Vector3());
		}

		// Same camera object as _tk2dCamera, fetched again for anchoring the label copies.
		Camera tk2dCamera = GameObject.Find("tk2dCamera").GetComponent<Camera>();
		// Every label follows this pattern: instantiate the prefab at z 3.2, anchor it to the tk2d
		// camera so AnchorOffsetPixels later places it relative to that anchor, set text and
		// colour, then Commit so the text mesh is rebuilt with them.
		this._circle1TextLeftGO = Instantiate(this._circleText, new Vector3(0,0,3.2f), Quaternion.identity);
		tk2dTextMesh circle1LeftTextMesh = this._circle1TextLeftGO.GetComponent<tk2dTextMesh>();
		this._circle1TextLeftAnchor = this._circle1TextLeftGO.GetComponent<tk2dCameraAnchor>();
		this._circle1TextLeftAnchor.AnchorCamera = tk2dCamera;
		circle1LeftTextMesh.text = "1sm";
		circle1LeftTextMesh.color = textColor;
		circle1LeftTextMesh.Commit();

		this._circle1TextTopGO = Instantiate(this._circleText, new Vector3(0,0,3.2f), Quaternion.identity);
		tk2dTextMesh circle1TopTextMesh = this._circle1TextTopGO.GetComponent<tk2dTextMesh>();
		this._circle1TextTopAnchor = this._circle1TextTopGO.GetComponent<tk2dCameraAnchor>();
		this._circle1TextTopAnchor.AnchorCamera = tk2dCamera;
		circle1TopTextMesh.text = "1sm";
		circle1TopTextMesh.color = textColor;
		circle1TopTextMesh.Commit();

		this._circle1TextRightGO = Instantiate(this._circleText, new Vector3(0,0,3.2f), Quaternion.identity);
		tk2dTextMesh circle1RightTextMesh = this._circle1TextRightGO.GetComponent<tk2dTextMesh>();
		this._circle1TextRightAnchor = this._circle1TextRightGO.GetComponent<tk2dCameraAnchor>();
		this._circle1TextRightAnchor.AnchorCamera = tk2dCamera;
		circle1RightTextMesh.text = "1sm";
		circle1RightTextMesh.color = textColor;
		circle1RightTextMesh.Commit();

		this._circle1TextBottomGO = Instantiate(this._circleText, new Vector3(0,0,3.2f), Quaternion.identity);
		tk2dTextMesh circle1BottomTextMesh = this._circle1TextBottomGO.GetComponent<tk2dTextMesh>();
		this._circle1TextBottomAnchor = this._circle1TextBottomGO.GetComponent<tk2dCameraAnchor>();
		this._circle1TextBottomAnchor.AnchorCamera = tk2dCamera;
		circle1BottomTextMesh.text = "1sm";
		circle1BottomTextMesh.color = textColor;
		circle1BottomTextMesh.Commit();

		// Labels begin hidden; drawOverlay shows them and hides those whose ring is not drawn at
		// the current zoom.
		this._circle1TextLeftGO.GetComponent<Renderer>().enabled = false;
		this._circle1TextTopGO.GetComponent<Renderer>().enabled = false;
		this._circle1TextRightGO.GetComponent<Renderer>().enabled = false;
		this._circle1TextBottomGO.GetComponent<Renderer>().enabled = false;

		// Labels for the 2 sm ring, built the same way as the 1 sm set.
		this._circle2TextLeftGO = Instantiate(this._circleText, new Vector3(0,0,3.2f), Quaternion.identity);
		tk2dTextMesh circle2LeftTextMesh = this._circle2TextLeftGO.GetComponent<tk2dTextMesh>();
		this._circle2TextLeftAnchor = this._circle2TextLeftGO.GetComponent<tk2dCameraAnchor>();
		this._circle2TextLeftAnchor.AnchorCamera = tk2dCamera;
		circle2LeftTextMesh.text = "2sm";
		circle2LeftTextMesh.color = textColor;
		circle2LeftTextMesh.Commit();

		this._circle2TextTopGO = Instantiate(this._circleText, new Vector3(0,0,3.2f), Quaternion.identity);
		tk2dTextMesh circle2TopTextMesh = this._circle2TextTopGO.GetComponent<tk2dTextMesh>();
		this._circle2TextTopAnchor = this._circle2TextTopGO.GetComponent<tk2dCameraAnchor>();
		this._circle2TextTopAnchor.AnchorCamera = tk2dCamera;
		circle2TopTextMesh.text = "2sm";
		circle2TopTextMesh.color = textColor;
		circle2TopTextMesh.Commit();

		this._circle2TextRightGO = Instantiate(this._circleText, new Vector3(0,0,3.2f), Quaternion.identity);
		tk2dTextMesh circle2RightTextMesh = this._circle2TextRightGO.GetComponent<tk2dTextMesh>();
		this._circle2TextRightAnchor = this._circle2TextRightGO.GetComponent<tk2dCameraAnchor>();
		this._circle2TextRightAnchor.AnchorCamera = tk2dCamera;
		circle2RightTextMesh.text = "2sm";
		circle2RightTextMesh.color = textColor;
		circle2RightTextMesh.Commit();

		this._circle2TextBottomGO = Instantiate(this._circleText, new Vector3(0,0,3.2f), Quaternion.identity);
		tk2dTextMesh circle2BottomTextMesh = this._circle2TextBottomGO.GetComponent<tk2dTextMesh>();
		this._circle2TextBottomAnchor = this._circle2TextBottomGO.GetComponent<tk2dCameraAnchor>();
		this._circle2TextBottomAnchor.AnchorCamera = tk2dCamera;
		circle2BottomTextMesh.text = "2sm";
		circle2BottomTextMesh.color = textColor;
		circle2BottomTextMesh.Commit();

		this._circle2TextLeftGO.GetComponent<Renderer>().enabled = false;
		this._circle2TextTopGO.GetComponent<Renderer>().enabled = false;
		this._circle2TextRightGO.GetComponent<Renderer>().enabled = false;
		this._circle2TextBottomGO.GetComponent<Renderer>().enabled = false;

		// Labels for the 3 sm ring.
		this._circle3TextLeftGO = Instantiate(this._circleText, new Vector3(0,0,3.2f), Quaternion.identity);
		tk2dTextMesh circle3LeftTextMesh = this._circle3TextLeftGO.GetComponent<tk2dTextMesh>();
		this._circle3TextLeftAnchor = this._circle3TextLeftGO.GetComponent<tk2dCameraAnchor>();
		this._circle3TextLeftAnchor.AnchorCamera = tk2dCamera;
		circle3LeftTextMesh.text = "3sm";
		circle3LeftTextMesh.color = textColor;
		circle3LeftTextMesh.Commit();

		this._circle3TextTopGO = Instantiate(this._circleText, new Vector3(0,0,3.2f), Quaternion.identity);
		tk2dTextMesh circle3TopTextMesh = this._circle3TextTopGO.GetComponent<tk2dTextMesh>();
		this._circle3TextTopAnchor = this._circle3TextTopGO.GetComponent<tk2dCameraAnchor>();
		this._circle3TextTopAnchor.AnchorCamera = tk2dCamera;
		circle3TopTextMesh.text = "3sm";
		circle3TopTextMesh.color = textColor;
		circle3TopTextMesh.Commit();

		this._circle3TextRightGO = Instantiate(this._circleText, new Vector3(0,0,3.2f), Quaternion.identity);
		tk2dTextMesh circle3RightTextMesh = this._circle3TextRightGO.GetComponent<tk2dTextMesh>();
		this._circle3TextRightAnchor = this._circle3TextRightGO.GetComponent<tk2dCameraAnchor>();
		this._circle3TextRightAnchor.AnchorCamera = tk2dCamera;
		circle3RightTextMesh.text = "3sm";
		circle3RightTextMesh.color = textColor;
		circle3RightTextMesh.Commit();

		this._circle3TextBottomGO = Instantiate(this._circleText, new Vector3(0,0,3.2f), Quaternion.identity);
		tk2dTextMesh circle3BottomTextMesh = this._circle3TextBottomGO.GetComponent<tk2dTextMesh>();
		this._circle3TextBottomAnchor = this._circle3TextBottomGO.GetComponent<tk2dCameraAnchor>();
		this._circle3TextBottomAnchor.AnchorCamera = tk2dCamera;
		circle3BottomTextMesh.text = "3sm";
		circle3BottomTextMesh.color = textColor;
		circle3BottomTextMesh.Commit();

		this._circle3TextLeftGO.GetComponent<Renderer>().enabled = false;
		this._circle3TextTopGO.GetComponent<Renderer>().enabled = false;
		this._circle3TextRightGO.GetComponent<Renderer>().enabled = false;
		this._circle3TextBottomGO.GetComponent<Renderer>().enabled = false;

		// Labels for the 4 sm ring.
		this._circle4TextLeftGO = Instantiate(this._circleText, new Vector3(0,0,3.2f), Quaternion.identity);
		tk2dTextMesh circle4LeftTextMesh = this._circle4TextLeftGO.GetComponent<tk2dTextMesh>();
		this._circle4TextLeftAnchor = this._circle4TextLeftGO.GetComponent<tk2dCameraAnchor>();
		this._circle4TextLeftAnchor.AnchorCamera = tk2dCamera;
		circle4LeftTextMesh.text = "4sm";
		circle4LeftTextMesh.color = textColor;
		circle4LeftTextMesh.Commit();

		this._circle4TextTopGO = Instantiate(this._circleText, new Vector3(0,0,3.2f), Quaternion.identity);
		tk2dTextMesh circle4TopTextMesh = this._circle4TextTopGO.GetComponent<tk2dTextMesh>();
		this._circle4TextTopAnchor = this._circle4TextTopGO.GetComponent<tk2dCameraAnchor>();
		this._circle4TextTopAnchor.AnchorCamera = tk2dCamera;
		circle4TopTextMesh.text = "4sm";
		circle4TopTextMesh.color = textColor;
		circle4TopTextMesh.Commit();

		this._circle4TextRightGO = Instantiate(this._circleText, new Vector3(0,0,3.2f), Quaternion.identity);
		tk2dTextMesh circle4RightTextMesh = this._circle4TextRightGO.GetComponent<tk2dTextMesh>();
		this._circle4TextRightAnchor = this._circle4TextRightGO.GetComponent<tk2dCameraAnchor>();
		this._circle4TextRightAnchor.AnchorCamera = tk2dCamera;
		circle4RightTextMesh.text = "4sm";
		circle4RightTextMesh.color = textColor;
		circle4RightTextMesh.Commit();

		this._circle4TextBottomGO = Instantiate(this._circleText, new Vector3(0,0,3.2f), Quaternion.identity);
		tk2dTextMesh circle4BottomTextMesh = this._circle4TextBottomGO.GetComponent<tk2dTextMesh>();
		this._circle4TextBottomAnchor = this._circle4TextBottomGO.GetComponent<tk2dCameraAnchor>();
		this._circle4TextBottomAnchor.AnchorCamera = tk2dCamera;
		circle4BottomTextMesh.text = "4sm";
		circle4BottomTextMesh.color = textColor;
		circle4BottomTextMesh.Commit();

		this._circle4TextLeftGO.GetComponent<Renderer>().enabled = false;
		this._circle4TextTopGO.GetComponent<Renderer>().enabled = false;
		this._circle4TextRightGO.GetComponent<Renderer>().enabled = false;
		this._circle4TextBottomGO.GetComponent<Renderer>().enabled = false;

		// Labels for the 8 sm ring.
		this._circle8TextLeftGO = Instantiate(this._circleText, new Vector3(0,0,3.2f), Quaternion.identity);
		tk2dTextMesh circle8LeftTextMesh = this._circle8TextLeftGO.GetComponent<tk2dTextMesh>();
		this._circle8TextLeftAnchor = this._circle8TextLeftGO.GetComponent<tk2dCameraAnchor>();
		this._circle8TextLeftAnchor.AnchorCamera = tk2dCamera;
		circle8LeftTextMesh.text = "8sm";
		circle8LeftTextMesh.color = textColor;
		circle8LeftTextMesh.Commit();

		this._circle8TextTopGO = Instantiate(this._circleText, new Vector3(0,0,3.2f), Quaternion.identity);
		tk2dTextMesh circle8TopTextMesh = this._circle8TextTopGO.GetComponent<tk2dTextMesh>();
		this._circle8TextTopAnchor = this._circle8TextTopGO.GetComponent<tk2dCameraAnchor>();
		this._circle8TextTopAnchor.AnchorCamera = tk2dCamera;
		circle8TopTextMesh.text = "8sm";
		circle8TopTextMesh.color = textColor;
		circle8TopTextMesh.Commit();

		this._circle8TextRightGO = Instantiate(this._circleText, new Vector3(0,0,3.2f), Quaternion.identity);
		tk2dTextMesh circle8RightTextMesh = this._circle8TextRightGO.GetComponent<tk2dTextMesh>();
		this._circle8TextRightAnchor = this._circle8TextRightGO.GetComponent<tk2dCameraAnchor>();
		this._circle8TextRightAnchor.AnchorCamera = tk2dCamera;
		circle8RightTextMesh.text = "8sm";
		circle8RightTextMesh.color = textColor;
		circle8RightTextMesh.Commit();

		this._circle8TextBottomGO = Instantiate(this._circleText, new Vector3(0,0,3.2f), Quaternion.identity);
		tk2dTextMesh circle8BottomTextMesh = this._circle8TextBottomGO.GetComponent<tk2dTextMesh>();
		this._circle8TextBottomAnchor = this._circle8TextBottomGO.GetComponent<tk2dCameraAnchor>();
		this._circle8TextBottomAnchor.AnchorCamera = tk2dCamera;
		circle8BottomTextMesh.text = "8sm";
		circle8BottomTextMesh.color = textColor;
		circle8BottomTextMesh.Commit();

		this._circle8TextLeftGO.GetComponent<Renderer>().enabled = false;
		this._circle8TextTopGO.GetComponent<Renderer>().enabled = false;
		this._circle8TextRightGO.GetComponent<Renderer>().enabled = false;
		this._circle8TextBottomGO.GetComponent<Renderer>().enabled = false;

		// Labels for the 12 sm ring.
		this._circle12TextLeftGO = Instantiate(this._circleText, new Vector3(0,0,3.2f), Quaternion.identity);
		tk2dTextMesh circle12LeftTextMesh = this._circle12TextLeftGO.GetComponent<tk2dTextMesh>();
		this._circle12TextLeftAnchor = this._circle12TextLeftGO.GetComponent<tk2dCameraAnchor>();
		this._circle12TextLeftAnchor.AnchorCamera = tk2dCamera;
		circle12LeftTextMesh.text = "12sm";
		circle12LeftTextMesh.color = textColor;
		circle12LeftTextMesh.Commit();

		this._circle12TextTopGO = Instantiate(this._circleText, new Vector3(0,0,3.2f), Quaternion.identity);
		tk2dTextMesh circle12TopTextMesh = this._circle12TextTopGO.GetComponent<tk2dTextMesh>();
		this._circle12TextTopAnchor = this._circle12TextTopGO.GetComponent<tk2dCameraAnchor>();
		this._circle12TextTopAnchor.AnchorCamera = tk2dCamera;
		circle12TopTextMesh.text = "12sm";
		circle12TopTextMesh.color = textColor;
		circle12TopTextMesh.Commit();

		this._circle12TextRightGO = Instantiate(this._circleText, new Vector3(0,0,3.2f), Quaternion.identity);
		tk2dTextMesh circle12RightTextMesh = this._circle12TextRightGO.GetComponent<tk2dTextMesh>();
		this._circle12TextRightAnchor = this._circle12TextRightGO.GetComponent<tk2dCameraAnchor>();
		this._circle12TextRightAnchor.AnchorCamera = tk2dCamera;
		circle12RightTextMesh.text = "12sm";
		circle12RightTextMesh.color = textColor;
		circle12RightTextMesh.Commit();

		this._circle12TextBottomGO = Instantiate(this._circleText, new Vector3(0,0,3.2f), Quaternion.identity);
		tk2dTextMesh circle12BottomTextMesh = this._circle12TextBottomGO.GetComponent<tk2dTextMesh>();
		this._circle12TextBottomAnchor = this._circle12TextBottomGO.GetComponent<tk2dCameraAnchor>();
		this._circle12TextBottomAnchor.AnchorCamera = tk2dCamera;
		circle12BottomTextMesh.text = "12sm";
		circle12BottomTextMesh.color = textColor;
		circle12BottomTextMesh.Commit();

		this._circle12TextLeftGO.GetComponent<Renderer>().enabled = false;
		this._circle12TextTopGO.GetComponent<Renderer>().enabled = false;
		this._circle12TextRightGO.GetComponent<Renderer>().enabled = false;
		this._circle12TextBottomGO.GetComponent<Renderer>().enabled = false;

		// Projection labels get no colour here, so they keep the prefab's colour; they stay hidden
		// until drawOverlay runs with the projection preference on and a nonzero telegraph.
		this._subExtraLine5mTextGO = Instantiate(this._circleText, new Vector3(0,0,3.2f), Quaternion.identity);
		tk2dTextMesh subExtraLine5mTextMesh = this._subExtraLine5mTextGO.GetComponent<tk2dTextMesh>();
		this._subExtraLine5mTextAnchor = this._subExtraLine5mTextGO.GetComponent<tk2dCameraAnchor>();
		this._subExtraLine5mTextAnchor.AnchorCamera = tk2dCamera;
		subExtraLine5mTextMesh.text = "5m";
		subExtraLine5mTextMesh.Commit();
		this._subExtraLine5mTextGO.GetComponent<Renderer>().enabled = false;

		this._subExtraLine15mTextGO = Instantiate(this._circleText, new Vector3(0,0,3.2f), Quaternion.identity);
		tk2dTextMesh subExtraLine15mTextMesh = this._subExtraLine15mTextGO.GetComponent<tk2dTextMesh>();
		this._subExtraLine15mTextAnchor = this._subExtraLine15mTextGO.GetComponent<tk2dCameraAnchor>();
		this._subExtraLine15mTextAnchor.AnchorCamera = tk2dCamera;
		subExtraLine15mTextMesh.text = "15m";
		subExtraLine15mTextMesh.Commit();
		this._subExtraLine15mTextGO.GetComponent<Renderer>().enabled = false;

		this._subExtraLine30mTextGO = Instantiate(this._circleText, new Vector3(0,0,3.2f), Quaternion.identity);
		tk2dTextMesh subExtraLine30mTextMesh = this._subExtraLine30mTextGO.GetComponent<tk2dTextMesh>();
		this._subExtraLine30mTextAnchor = this._subExtraLine30mTextGO.GetComponent<tk2dCameraAnchor>();
		this._subExtraLine30mTextAnchor.AnchorCamera = tk2dCamera;
		subExtraLine30mTextMesh.text = "30m";
		subExtraLine30mTextMesh.Commit();
		this._subExtraLine30mTextGO.GetComponent<Renderer>().enabled = false;

		this._subExtraLine45mTextGO = Instantiate(this._circleText, new Vector3(0,0,3.2f), Quaternion.identity);
		tk2dTextMesh subExtraLine45mTextMesh = this._subExtraLine45mTextGO.GetComponent<tk2dTextMesh>();
		this._subExtraLine45mTextAnchor = this._subExtraLine45mTextGO.GetComponent<tk2dCameraAnchor>();
		this._subExtraLine45mTextAnchor.AnchorCamera = tk2dCamera;
		subExtraLine45mTextMesh.text = "45m";
		subExtraLine45mTextMesh.Commit();
		this._subExtraLine45mTextGO.GetComponent<Renderer>().enabled = false;

		this._subExtraLine1hTextGO = Instantiate(this._circleText, new Vector3(0,0,3.2f), Quaternion.identity);
		tk2dTextMesh subExtraLine1hTextMesh = this._subExtraLine1hTextGO.GetComponent<tk2dTextMesh>();
		this._subExtraLine1hTextAnchor = this._subExtraLine1hTextGO.GetComponent<tk2dCameraAnchor>();
		this._subExtraLine1hTextAnchor.AnchorCamera = tk2dCamera;
		subExtraLine1hTextMesh.text = "1h";
		subExtraLine1hTextMesh.Commit();
		this._subExtraLine1hTextGO.GetComponent<Renderer>().enabled = false;

		this._subExtraLine2hTextGO = Instantiate(this._circleText, new Vector3(0,0,3.2f), Quaternion.identity);
		tk2dTextMesh subExtraLine2hTextMesh = this._subExtraLine2hTextGO.GetComponent<tk2dTextMesh>();
		this._subExtraLine2hTextAnchor = this._subExtraLine2hTextGO.GetComponent<tk2dCameraAnchor>();
		this._subExtraLine2hTextAnchor.AnchorCamera = tk2dCamera;
		subExtraLine2hTextMesh.text = "2h";
		subExtraLine2hTextMesh.Commit();
		this._subExtraLine2hTextGO.GetComponent<Renderer>().enabled = false;
	
	}
	
	// Update is called once per frame
	void Update () {

		// Visibility needs both conditions: the map view state and the submarine being in its
		// detail map.
		ViewStateManager.State vsm_state = this._viewStateManager.getCurrentState();
		bool visibleViewState = vsm_state == ViewStateManager.State.MapView;
		bool visibleDetailMap = this._submarine.isInDetailMap();
		// An open dialog blocks zooming and the overlay, but route, track and click handling still
		// run below.
		bool isDialog = this._dialogManager.showDialog();

		// Hidden case: turn off the sprite and all persistent lines, empty and destroy the
		// overlay, and skip the rest of the frame, including waypoint advance and click handling.
		if (!visibleViewState || !visibleDetailMap) {
			this.gameObject.GetComponent<Renderer>().enabled = false;
			this._line.active = false;
			this._trackLineSub.active = false;
			this._scaleLine.active = false;
			this._scaleRect.active = false;

			this._subExtrapolationLine.active = false;
			this._subExtrapolationMarksLine.active = false;

			this.clearOverlay();

			return;
		}
		else {
			this.gameObject.GetComponent<Renderer>().enabled = true;
		}

		// Switches between the day and night map sprites each frame according to the session.
		if (this._session.isDay()) {
			this._sprite.SetSprite("war_map");
		}
		else {
			this._sprite.SetSprite("war_map_n");
		}

		// Shake offsets are read once per frame and added to most screen positions below, so lines
		// and markers move with the shaken map.
		float shakeOffsetX = this._screenShaker.getDX();
		float shakeOffsetY = this._screenShaker.getDY();

		ArrayList wayPointList = this._submarine.getWayPoints();
		Vector2 subPosition = this._submarine.getMapPosition();

		// Each ship that is not null gets the current zoom so its own drawing matches this map's
		// scale.
		ArrayList shipsList = this._shipsManager.getShipsList();
		for (int i = 0; i < shipsList.Count; i++) {
			Ship shipObj = this._shipsManager.getShipAtIndex(i);
			if (shipObj == null) continue;

			shipObj.setMapZoom(this._currentZoom);
		}

		this._islandsManager.setMapZoom(this._currentZoom);

		// track
		this._trackLineSub.active = true;	

		// zooming
		if (!isDialog && visibleViewState && this._submarine.isInDetailMap()) {

			// Each frame with any nonzero wheel value moves the target by exactly 0.1, whatever
			// the wheel magnitude; negative means zoom out. Example: target 0.35 and one wheel-up
			// frame gives 0.45, provided that is within the clamp limits.
			if (Input.GetAxis("Mouse ScrollWheel") != 0) {
				if (Input.GetAxis("Mouse ScrollWheel") < 0) {
					this._targetZoom = Mathf.Clamp(this._targetZoom - 0.1f, Constants.MAP_MIN_ZOOM, Constants.MAP_MAX_ZOOM);
				}
				else {
					this._targetZoom = Mathf.Clamp(this._targetZoom + 0.1f, Constants.MAP_MIN_ZOOM, Constants.MAP_MAX_ZOOM);
				}
			}
			
			// smooth zooming
			float speed = 4.0f * Mathf.Abs(this._currentZoom - this._targetZoom);
			// Speed is proportional to the remaining gap, so each frame removes about 4·Δt of it
			// and the zoom slows as it nears the target. Example: from 0.35 toward 0.45 at 60 fps
			// the first step is 4·0.1/60 ≈ 0.0067. MoveTowards never overshoots.
			this._currentZoom = Mathf.MoveTowards(this._currentZoom, this._targetZoom, Time.deltaTime * speed);


			// overlay lines
			this._scaleLine.active = true;	
			// The scale bar and its frame are shown whenever the overlay branch runs.
			this._scaleRect.active = true;	

			// Projection lines are switched on only by the preference; nothing here switches them
			// off when it is unset.
			if (Preferences._instance._showMapDriveExtrapolationLines) {
				this._subExtrapolationLine.active = true;
				this._subExtrapolationMarksLine.active = true;
			}

			// drawOverlay begins with clearOverlay, so this branch and the else branch both leave
			// the route and track point lists empty before points are added below.
			this.drawOverlay();
		}
		else {
			this.clearOverlay();
		}


		// waypoints + line
		if (wayPointList.Count > 0)  {
			// Only the first waypoint is checked: within 0.02 map units it is removed, otherwise
			// it becomes the steering target. At most one waypoint is removed per frame.
			this._line.active = true;	
			
			WayPoint firstWayPoint = (WayPoint)wayPointList[0];
			
			float distance = Vector2.Distance(subPosition, firstWayPoint._position);
			if (distance < 0.02f) {
				this._submarine.removeFirstWayPoint();
			}
			else {
				this._submarine.setMapTargetPosition(firstWayPoint._position);
			}
		}
		else {
			this._line.active = false;
		}

		// line
		this._line.points3.Add(this._tk2dCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2f + shakeOffsetX, Screen.height / 2f + shakeOffsetY, 3.25f)));

		// draw waypoints + line
		for (int i = 0; i < wayPointList.Count; i++) {
			// Each waypoint is turned into an offset from the submarine on the detail map and
			// scaled by the zoom, giving a position in reference pixels around the map centre.
			WayPoint wayPoint = (WayPoint)wayPointList[i];
			
			Vector2 pos = this._currentZoom * Utils.mapToDetailMapCoordinates(wayPoint._position, subPosition);
			
			// The marker object is created lazily from the Resources prefab "WayPoint" on first
			// draw and kept on the WayPoint, so later frames reuse it.
			if (!(wayPoint._go)) {
				wayPoint._go = (GameObject) Instantiate(Resources.Load("WayPoint", typeof(GameObject)));
			}

			if (wayPoint._go) {
				tk2dSprite wpSprite = wayPoint._go.GetComponent<tk2dSprite>();
				if (wpSprite) {
					if (visibleViewState && visibleDetailMap) {
						wpSprite.GetComponent<Renderer>().enabled = true;
						this._line.active = true;	
						this._trackLineSub.active = true;	
					}
					else {
						wpSprite.GetComponent<Renderer>().enabled = false;
						this._line.active = false;	
						this._trackLineSub.active = false;	
					}
					
					tk2dCameraAnchor wpSpriteAnchor = wpSprite.GetComponent<tk2dCameraAnchor>();
					if (wpSpriteAnchor) {
						wpSpriteAnchor.AnchorCamera = this._tk2dCamera;
						// The marker is anchored by its reference-pixel offset plus shake; the
						// route point is the same offset converted to real pixels by Screen.height
						// / Constants.SCREEN_Y. Example: if Screen.height were twice SCREEN_Y, an
						// offset of 100 would become 200 screen pixels from the centre.
						wpSpriteAnchor.AnchorOffsetPixels = pos + new Vector2(shakeOffsetX, shakeOffsetY);
						
						float px = pos.x * Screen.height / Constants.SCREEN_Y;
						float py = pos.y * Screen.height / Constants.SCREEN_Y;
						this._line.points3.Add(this._tk2dCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2f + px + shakeOffsetX, Screen.height / 2f + py + shakeOffsetY, 3.25f)));
					}
				}
			}
		}

		// draw line of past points
		ArrayList trackPoints = this._submarine.getTrackPoints();
		// Past positions use the same conversion as waypoints: offset from the current position,
		// scaled by zoom, converted to screen pixels and shaken.
		for (int i = 0; i < trackPoints.Count; i++) {
			Vector2 v = (Vector2)trackPoints[i];
			Vector2 pos = this._currentZoom * Utils.mapToDetailMapCoordinates(v, subPosition);
			
			float px = pos.x * Screen.height / Constants.SCREEN_Y;
			float py = pos.y * Screen.height / Constants.SCREEN_Y;
			this._trackLineSub.points3.Add(this._tk2dCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2f + px + shakeOffsetX, Screen.height / 2f + py + shakeOffsetY, 3.25f)));
		}

		this._trackLineSub.SetColor(this._trackPointsColorSub);

		this._line.SetColor(this._lineColor);
		

		// Both lines are drawn only after every point for this frame has been appended.
		this._line.Draw3D();
		this._trackLineSub.Draw3D();


		// position
		if (!visibleDetailMap) {
			this.gameObject.GetComponent<Renderer>().enabled = false;
			return;
		}
		
		// Caps time warp at 32 whenever the detail map is shown.
		if (this._session.getTimeWarp() > 32) {
			this._session.setTimeWarp(32);
		}

		// While the submarine's controls have focus, mouse presses are not treated as map taps.
		if (this._submarine.isControlInFocus()) {
			return;
		}

		// Reacts only to the frame the button goes down; holding it does not repeat, and the
		// release branch below re-arms it.
		if (!this._mousePressed && Input.GetMouseButton(0)) {
			this._mousePressed = true;
			
			float tx = Input.mousePosition.x;
			float ty = Input.mousePosition.y;
			
			// The map's centre in screen pixels; the tap becomes an offset from it in reference
			// pixels by dividing by Screen.height / Constants.SCREEN_Y.
			Vector3 tk2dpos = this._tk2dCamera.WorldToScreenPoint(this.transform.position);
			
			float scaledPixelsScreen = Screen.height / Constants.SCREEN_Y;
			float tapX = (tx - tk2dpos.x) / scaledPixelsScreen; // so x = +-nnn
			float tapY = (ty - tk2dpos.y) / scaledPixelsScreen; // so x = +-nnn
			
			// check only where should be map, not scale, not text about last telegram
			// not top limit
			if (tapY > 230) {
				// Taps in these rectangles are ignored. Example: a tap at (350, 100) falls in the
				// upper-right exclusion and is dropped; (0, 0) passes all five checks.
				return;
			}
			
			if (tapX > 340 && tapY > 90) {
				return;
			}
			
			if (tapX > 220 && tapY < -60) {
				return;
			}
			
			if (tapX > -45 && tapY < -225) {
				return;
			}
			
			if (tapX < -290 && tapY < -90) {
				return;
			}
			
			// There is no time window, so any two accepted presses count as the pair that sets a
			// point, however far apart they are.
			this._mouseClickCounter++;
			
			if (this._mouseClickCounter > 1) {
				// Dividing by the zoom undoes the map scaling. Example: a tap 70 reference pixels
				// right of centre at zoom 0.35 gives x = 200 in unzoomed detail-map units.
				Vector2 pos = new Vector2(tapX, tapY) / this._currentZoom;

				this._submarine.setCurrentDetailMapPoint(pos);

				this._mouseClickCounter = 0;
			}
		}
		else if (this._mousePressed && !Input.GetMouseButton(0)) {
			// Button released: re-arm press detection for the next click.
			this._mousePressed = false;
		}
	}
	
	/// <summary>
	/// Returns the eased current zoom, same as getMapZoom.
	/// </summary>
	public float getZoom () {
		return this._currentZoom;
	}

	/// <summary>
	/// Resets the overlay for a fresh frame. Lists are emptied, the per-frame lines are destroyed
	/// so drawOverlay can create new ones, and every ring label is hidden. Projection points and
	/// labels are cleared only while the preference is set.
	/// </summary>
	private void clearOverlay() {

		this._line.points3.Clear();

		this._trackLineSub.points3.Clear();

		this._scaleLine.points3.Clear();

		this._scaleRect.points3.Clear();

		// These VectorLines are recreated in each drawOverlay, so destroying them here keeps one
		// instance of each alive at a time.
		VectorLine.Destroy(ref this._estimatedSubCircle);
		VectorLine.Destroy(ref this._orgDestroyerCircle);

		VectorLine.Destroy(ref this._circle1);
		VectorLine.Destroy(ref this._circle2);
		VectorLine.Destroy(ref this._circle3);
		VectorLine.Destroy(ref this._circle4);
		VectorLine.Destroy(ref this._circle8);
		VectorLine.Destroy(ref this._circle12);

		if (Preferences._instance._showMapDriveExtrapolationLines) {
			this._subExtrapolationLine.points3.Clear();

			this._subExtrapolationMarksLine.points3.Clear();
		}
		
		this._circle1TextLeftGO.GetComponent<Renderer>().enabled = false;
		this._circle1TextTopGO.GetComponent<Renderer>().enabled = false;
		this._circle1TextRightGO.GetComponent<Renderer>().enabled = false;
		this._circle1TextBottomGO.GetComponent<Renderer>().enabled = false;

		this._circle2TextLeftGO.GetComponent<Renderer>().enabled = false;
		this._circle2TextTopGO.GetComponent<Renderer>().enabled = false;
		this._circle2TextRightGO.GetComponent<Renderer>().enabled = false;
		this._circle2TextBottomGO.GetComponent<Renderer>().enabled = false;

		this._circle3TextLeftGO.GetComponent<Renderer>().enabled = false;
		this._circle3TextTopGO.GetComponent<Renderer>().enabled = false;
		this._circle3TextRightGO.GetComponent<Renderer>().enabled = false;
		this._circle3TextBottomGO.GetComponent<Renderer>().enabled = false;

		this._circle4TextLeftGO.GetComponent<Renderer>().enabled = false;
		this._circle4TextTopGO.GetComponent<Renderer>().enabled = false;
		this._circle4TextRightGO.GetComponent<Renderer>().enabled = false;
		this._circle4TextBottomGO.GetComponent<Renderer>().enabled = false;

		this._circle8TextLeftGO.GetComponent<Renderer>().enabled = false;
		this._circle8TextTopGO.GetComponent<Renderer>().enabled = false;
		this._circle8TextRightGO.GetComponent<Renderer>().enabled = false;
		this._circle8TextBottomGO.GetComponent<Renderer>().enabled = false;

		this._circle12TextLeftGO.GetComponent<Renderer>().enabled = false;
		this._circle12TextTopGO.GetComponent<Renderer>().enabled = false;
		this._circle12TextRightGO.GetComponent<Renderer>().enabled = false;
		this._circle12TextBottomGO.GetComponent<Renderer>().enabled = false;

		if (Preferences._instance._showMapDriveExtrapolationLines) {
			this._subExtraLine5mTextGO.GetComponent<Renderer>().enabled = false;
			this._subExtraLine15mTextGO.GetComponent<Renderer>().enabled = false;
			this._subExtraLine30mTextGO.GetComponent<Renderer>().enabled = false;
			this._subExtraLine45mTextGO.GetComponent<Renderer>().enabled = false;
			this._subExtraLine1hTextGO.GetComponent<Renderer>().enabled = false;
			this._subExtraLine2hTextGO.GetComponent<Renderer>().enabled = false;
		}
	}



	/// <summary>
	/// Rebuilds the whole overlay for the current zoom and shake. All ring labels are shown first
	/// and then hidden again for rings skipped at this zoom.
	/// </summary>
	private void drawOverlay () {

		float shakeOffsetX = this._screenShaker.getDX();
		float shakeOffsetY = this._screenShaker.getDY();

		this.clearOverlay();

		this._circle1TextLeftGO.GetComponent<Renderer>().enabled = true;
		this._circle1TextTopGO.GetComponent<Renderer>().enabled = true;
		this._circle1TextRightGO.GetComponent<Renderer>().enabled = true;
		this._circle1TextBottomGO.GetComponent<Renderer>().enabled = true;
		
		this._circle2TextLeftGO.GetComponent<Renderer>().enabled = true;
		this._circle2TextTopGO.GetComponent<Renderer>().enabled = true;
		this._circle2TextRightGO.GetComponent<Renderer>().enabled = true;
		this._circle2TextBottomGO.GetComponent<Renderer>().enabled = true;
		
		this._circle3TextLeftGO.GetComponent<Renderer>().enabled = true;
		this._circle3TextTopGO.GetComponent<Renderer>().enabled = true;
		this._circle3TextRightGO.GetComponent<Renderer>().enabled = true;
		this._circle3TextBottomGO.GetComponent<Renderer>().enabled = true;
		
		this._circle4TextLeftGO.GetComponent<Renderer>().enabled = true;
		this._circle4TextTopGO.GetComponent<Renderer>().enabled = true;
		this._circle4TextRightGO.GetComponent<Renderer>().enabled = true;
		this._circle4TextBottomGO.GetComponent<Renderer>().enabled = true;
		
		this._circle8TextLeftGO.GetComponent<Renderer>().enabled = true;
		this._circle8TextTopGO.GetComponent<Renderer>().enabled = true;
		this._circle8TextRightGO.GetComponent<Renderer>().enabled = true;
		this._circle8TextBottomGO.GetComponent<Renderer>().enabled = true;
		
		this._circle12TextLeftGO.GetComponent<Renderer>().enabled = true;
		this._circle12TextTopGO.GetComponent<Renderer>().enabled = true;
		this._circle12TextRightGO.GetComponent<Renderer>().enabled = true;
		this._circle12TextBottomGO.GetComponent<Renderer>().enabled = true;

		// Half-lengths of the scale bar and of its middle part: 111 and 37 reference pixels at
		// zoom 1, scaled by zoom and converted to screen pixels. Example: at zoom 0.35 they are
		// 38.85 and 12.95 reference pixels.
		float longLegth =  this._currentZoom * 111 * Screen.height / Constants.SCREEN_Y + shakeOffsetX;
		float shortLegth =  this._currentZoom * 37 * Screen.height / Constants.SCREEN_Y + shakeOffsetX;

		// Vertical positions are in screen pixels from the bottom edge, so the bar sits near the
		// top, at 640–644 reference pixels.
		float topLine = 644f * Screen.height / Constants.SCREEN_Y + shakeOffsetY;
		float scaleLineLowerY = 642f * Screen.height / Constants.SCREEN_Y + shakeOffsetY;
		float bottomLine = 640f * Screen.height / Constants.SCREEN_Y + shakeOffsetY;

		// Five points, with the last repeating the first, close the rectangle into a frame.
		this._scaleRect.points3.Add(this._tk2dCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2f - longLegth, topLine, 3.2f)));
		this._scaleRect.points3.Add(this._tk2dCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2f + longLegth, topLine, 3.2f)));
		this._scaleRect.points3.Add(this._tk2dCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2f + longLegth, bottomLine, 3.2f)));
		this._scaleRect.points3.Add(this._tk2dCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2f - longLegth, bottomLine, 3.2f)));
		this._scaleRect.points3.Add(this._tk2dCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2f - longLegth, topLine, 3.2f)));
		
		this._scaleRect.SetColor(this._lineColor);
		this._scaleRect.Draw3D();

		// Four points on one row give three segments: long-to-short on the left, the middle span
		// and short-to-long on the right, coloured black, white, black by _scaleLineColors.
		this._scaleLine.points3.Add(this._tk2dCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2f - longLegth, scaleLineLowerY, 3.25f)));
		this._scaleLine.points3.Add(this._tk2dCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2f - shortLegth, scaleLineLowerY, 3.25f)));
		
		this._scaleLine.points3.Add(this._tk2dCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2f + shortLegth, scaleLineLowerY, 3.25f)));
		this._scaleLine.points3.Add(this._tk2dCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2f + longLegth, scaleLineLowerY, 3.25f)));
		
		this._scaleLine.SetColors(this._scaleLineColors);

		this._scaleLine.Draw3D();

		// The label offsets move linearly with the zoom. Example: scale0 is -111 + 111·(1 − z),
		// which equals -111·z, so at z = 0.35 it sits at -38.85, matching the bar's left end.
		// scale3 at z = 0.35 is 108 − 72.15 = 35.85.
		this._scale0.AnchorOffsetPixels = new Vector2(-111 + 111 * (1 - _currentZoom), 290);
		this._scale1.AnchorOffsetPixels = new Vector2(-39 + 36.5f * (1 - _currentZoom), 290);
		this._scale2.AnchorOffsetPixels = new Vector2(35.5f - 36.5f * (1 - _currentZoom), 290);
		this._scale3.AnchorOffsetPixels = new Vector2(108 - 111 * (1 - _currentZoom), 290);

		EstimatedSubmarinePosition subPosObj = this._submarine.getEstimatedPosition();
		Vector2 subKnownPosition = subPosObj.getLastKnownMapPosition();
		Vector2 pos = this._currentZoom * Utils.mapToDetailMapCoordinates(subKnownPosition, this._submarine.getMapPosition());
		
		float px = pos.x * Screen.height / Constants.SCREEN_Y;
		float py = pos.y * Screen.height / Constants.SCREEN_Y;

		// estimated position
		this._estimatedSubCircle = new VectorLine("Estimated Sub Position", this._estimatedSubCirclePoints, 2.0f, LineType.Continuous);

		// original destroyer position
		this._orgDestroyerCircle = new VectorLine("Destroyer Org Position", this._orgDestroyerCirclePoints, 2.0f, LineType.Continuous);

		// circle 1 nm
		if (this._currentZoom > 0.6f) {
			// Ring radius in world units is distance × zoom × 3.75, centred on the screen centre
			// plus shake; the 1 sm and 3 sm rings are drawn only when the zoom is above 0.6.
			this._circle1 = new VectorLine("Circle 1", this._circlePoints, 1.5f, LineType.Continuous);
			this._circle1.SetColor(this._circleLineColor);
			this._circle1.MakeCircle(this._tk2dCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2f + shakeOffsetX, Screen.height / 2f + shakeOffsetY, 3.2f)), 1.0f * this._currentZoom * 3.75f);
			this._circle1.Draw3D();
			
			// Label offsets mix a per-ring pixel radius with a small inward correction weighted by
			// (1 − zoom). Example: the left label at zoom 0.8 sits at -56·0.8 + 12·0.2 = -42.4
			// pixels.
			this._circle1TextLeftAnchor.AnchorOffsetPixels = new Vector2(-56f * this._currentZoom + 12f * (1.0f - this._currentZoom) + shakeOffsetX, 0 + shakeOffsetY);
			this._circle1TextTopAnchor.AnchorOffsetPixels = new Vector2(0 + shakeOffsetX, 62f * this._currentZoom - 6.0f * (1.0f - this._currentZoom) + shakeOffsetY);
			this._circle1TextRightAnchor.AnchorOffsetPixels = new Vector2(56f * this._currentZoom - 12f * (1.0f - this._currentZoom) + shakeOffsetX, 0 + shakeOffsetY);
			this._circle1TextBottomAnchor.AnchorOffsetPixels = new Vector2(0 + shakeOffsetX, -62f * this._currentZoom + 6.0f * (1.0f - this._currentZoom) + shakeOffsetY);
		}
		else {
			// Ring not drawn at this zoom, so its labels, switched on above, are hidden again.
			this._circle1TextLeftGO.GetComponent<Renderer>().enabled = false;
			this._circle1TextTopGO.GetComponent<Renderer>().enabled = false;
			this._circle1TextRightGO.GetComponent<Renderer>().enabled = false;
			this._circle1TextBottomGO.GetComponent<Renderer>().enabled = false;
		}

		// 3 sm
		if (this._currentZoom > 0.6f) {
			// The 3 sm ring has the same 0.6 zoom threshold as the 1 sm ring.
			this._circle3 = new VectorLine("Circle 3", this._circlePoints, 1.5f, LineType.Continuous);
			this._circle3.SetColor(this._circleLineColor);
			this._circle3.MakeCircle(this._tk2dCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2f + shakeOffsetX, Screen.height / 2f + shakeOffsetY, 3.2f)), 3.0f * this._currentZoom * 3.75f);
			this._circle3.Draw3D();
			
			// Same label formula with the 3 sm pixel radii of 204 horizontally and 210 vertically.
			this._circle3TextLeftAnchor.AnchorOffsetPixels = new Vector2(-204f * this._currentZoom + 12f * (1.0f - this._currentZoom) + shakeOffsetX, 0 + shakeOffsetY);
			this._circle3TextTopAnchor.AnchorOffsetPixels = new Vector2(0 + shakeOffsetX, 210f * this._currentZoom - 6.0f * (1.0f - this._currentZoom) + shakeOffsetY);
			this._circle3TextRightAnchor.AnchorOffsetPixels = new Vector2(204f * this._currentZoom - 12f * (1.0f - this._currentZoom) + shakeOffsetX, 0 + shakeOffsetY);
			this._circle3TextBottomAnchor.AnchorOffsetPixels = new Vector2(0 + shakeOffsetX, -210f * this._currentZoom + 6.0f * (1.0f - this._currentZoom) + shakeOffsetY);
		}
		else {
			this._circle3TextLeftGO.GetComponent<Renderer>().enabled = false;
			this._circle3TextTopGO.GetComponent<Renderer>().enabled = false;
			this._circle3TextRightGO.GetComponent<Renderer>().enabled = false;
			this._circle3TextBottomGO.GetComponent<Renderer>().enabled = false;
		}
		
		// circle 2 nm
		if (this._currentZoom > 0.3f) {
			// The 2 sm ring appears from zoom 0.3 upward, so it stays visible further out than the
			// 1 and 3 sm rings.
			this._circle2 = new VectorLine("Circle 2", this._circlePoints, 1.5f, LineType.Continuous);
			this._circle2.SetColor(this._circleLineColor);
			this._circle2.MakeCircle(this._tk2dCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2f + shakeOffsetX, Screen.height / 2f + shakeOffsetY, 3.2f)), 2.0f * this._currentZoom * 3.75f);
			this._circle2.Draw3D();
			
			this._circle2TextLeftAnchor.AnchorOffsetPixels = new Vector2(-130f * this._currentZoom + 12f * (1.0f - this._currentZoom) + shakeOffsetX, 0 + shakeOffsetY);
			this._circle2TextTopAnchor.AnchorOffsetPixels = new Vector2(0 + shakeOffsetX, 136f * this._currentZoom - 6.0f * (1.0f - this._currentZoom) + shakeOffsetY);
			this._circle2TextRightAnchor.AnchorOffsetPixels = new Vector2(130f * this._currentZoom - 12f * (1.0f - this._currentZoom) + shakeOffsetX, 0 + shakeOffsetY);
			this._circle2TextBottomAnchor.AnchorOffsetPixels = new Vector2(0 + shakeOffsetX, -136f * this._currentZoom + 6.0f * (1.0f - this._currentZoom) + shakeOffsetY);
		}
		else {
			this._circle2TextLeftGO.GetComponent<Renderer>().enabled = false;
			this._circle2TextTopGO.GetComponent<Renderer>().enabled = false;
			this._circle2TextRightGO.GetComponent<Renderer>().enabled = false;
			this._circle2TextBottomGO.GetComponent<Renderer>().enabled = false;
		}
		
		// circle 4 nm
		this._circle4 = new VectorLine("Circle 4", this._circlePoints, 1.5f, LineType.Continuous);
		// The 4, 8 and 12 sm rings are drawn at every zoom. Example: at zoom 0.35 the 4 sm radius
		// is 4·0.35·3.75 = 5.25 world units.
		this._circle4.SetColor(this._circleLineColor);
		this._circle4.MakeCircle(this._tk2dCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2f + shakeOffsetX, Screen.height / 2f + shakeOffsetY, 3.2f)), 4.0f * this._currentZoom * 3.75f);
		this._circle4.Draw3D();
		
		this._circle4TextLeftAnchor.AnchorOffsetPixels = new Vector2(-278f * this._currentZoom + 12f * (1.0f - this._currentZoom) + shakeOffsetX, 0 + shakeOffsetY);
		this._circle4TextTopAnchor.AnchorOffsetPixels = new Vector2(0 + shakeOffsetX, 284f * this._currentZoom - 6.0f * (1.0f - this._currentZoom) + shakeOffsetY);
		this._circle4TextRightAnchor.AnchorOffsetPixels = new Vector2(278f * this._currentZoom - 12f * (1.0f - this._currentZoom) + shakeOffsetX, 0 + shakeOffsetY);
		this._circle4TextBottomAnchor.AnchorOffsetPixels = new Vector2(0 + shakeOffsetX, -284f * this._currentZoom + 6.0f * (1.0f - this._currentZoom) + shakeOffsetY);
		
		// circle 8 nm
		this._circle8 = new VectorLine("Circle 4", this._circlePoints, 1.5f, LineType.Continuous);
		this._circle8.SetColor(this._circleLineColor);
		// At zoom 0.35 this radius is 8·0.35·3.75 = 10.5 world units.
		this._circle8.MakeCircle(this._tk2dCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2f + shakeOffsetX, Screen.height / 2f +shakeOffsetY, 3.2f)), 8.0f * this._currentZoom * 3.75f);
		this._circle8.Draw3D();
		
		this._circle8TextLeftAnchor.AnchorOffsetPixels = new Vector2(-574f * this._currentZoom + 12f * (1.0f - this._currentZoom) + shakeOffsetX, 0 + shakeOffsetY);
		this._circle8TextTopAnchor.AnchorOffsetPixels = new Vector2(0 + shakeOffsetX, 580f * this._currentZoom - 6.0f * (1.0f - this._currentZoom) + shakeOffsetY);
		this._circle8TextRightAnchor.AnchorOffsetPixels = new Vector2(574f * this._currentZoom - 12f * (1.0f - this._currentZoom) + shakeOffsetX, 0 + shakeOffsetY);
		this._circle8TextBottomAnchor.AnchorOffsetPixels = new Vector2(0 + shakeOffsetX, -580f * this._currentZoom + 6.0f * (1.0f - this._currentZoom) + shakeOffsetY);
		
		// circle 12 nm
		this._circle12 = new VectorLine("Circle 4", this._circlePoints, 1.5f, LineType.Continuous);
		this._circle12.SetColor(this._circleLineColor);
		// At zoom 0.35 this radius is 12·0.35·3.75 = 15.75 world units.
		this._circle12.MakeCircle(this._tk2dCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2f + shakeOffsetX, Screen.height / 2f + shakeOffsetY, 3.2f)), 12.0f * this._currentZoom * 3.75f);
		this._circle12.Draw3D();
		
		this._circle12TextLeftAnchor.AnchorOffsetPixels = new Vector2(-870f * this._currentZoom + 12f * (1.0f - this._currentZoom) + shakeOffsetX, 0 + shakeOffsetY);
		this._circle12TextTopAnchor.AnchorOffsetPixels = new Vector2(0 + shakeOffsetX, 876f * this._currentZoom - 6.0f * (1.0f - this._currentZoom) + shakeOffsetY);
		this._circle12TextRightAnchor.AnchorOffsetPixels = new Vector2(870f * this._currentZoom - 12f * (1.0f - this._currentZoom) + shakeOffsetX, 0 + shakeOffsetY);
		this._circle12TextBottomAnchor.AnchorOffsetPixels = new Vector2(0 + shakeOffsetX, -876f * this._currentZoom + 6.0f * (1.0f - this._currentZoom) + shakeOffsetY);

		// The course projection needs both the preference and a nonzero telegraph; at telegraph 0
		// its labels stay hidden from clearOverlay.
		if (Preferences._instance._showMapDriveExtrapolationLines && this._submarine.getTelegraph() != 0) {
			this._subExtraLine5mTextGO.GetComponent<Renderer>().enabled = true;
			this._subExtraLine15mTextGO.GetComponent<Renderer>().enabled = true;
			this._subExtraLine30mTextGO.GetComponent<Renderer>().enabled = true;
			this._subExtraLine45mTextGO.GetComponent<Renderer>().enabled = true;
			this._subExtraLine1hTextGO.GetComponent<Renderer>().enabled = true;
			this._subExtraLine2hTextGO.GetComponent<Renderer>().enabled = true;

			// for engine mode half
			Engine.OperationMode opMode = this._submarine.getOperationMode();
			// sub mapped heading
			float mappedSubHeading = this._submarine.transform.eulerAngles.y;
			// Direction from the hull's yaw, negated (see the note at the end of the line). At
			// heading 0 it is (0, -1); mapToDetailMapCoordinates then maps it into the map's axes.
			Vector2 keyDirection = new Vector2(-Mathf.Sin(mappedSubHeading * Mathf.Deg2Rad),
			                                   -Mathf.Cos(mappedSubHeading * Mathf.Deg2Rad)); // reverse

			// Distance for one step: telegraph times 4, converted through Constants.KNOTS_TO_KMH
			// and Constants.MAP_KM_PER_PIXEL, then divided by 12. Steps 12 and 24 carry the 1h and
			// 2h labels, so each step is one twelfth of an hour, five minutes. On battery the step
			// shrinks to 43%.
			Vector2 movementVector = keyDirection * 4.0f * this._submarine.getTelegraph() * Constants.KNOTS_TO_KMH / Constants.MAP_KM_PER_PIXEL / 12;
			if (opMode == Engine.OperationMode.BATTERY) {
				movementVector *= 0.43f;
			}

			// Subtracting 270° gives (-cos h, sin h) instead of (-sin h, -cos h), whose dot
			// product with the heading vector is zero, so this vector lies across the course and
			// orients the ticks.
			mappedSubHeading = this._submarine.transform.eulerAngles.y - 270;
			keyDirection = new Vector2(-Mathf.Sin(mappedSubHeading * Mathf.Deg2Rad),
			                                   -Mathf.Cos(mappedSubHeading * Mathf.Deg2Rad)); // reverse
			// Tick half-width is 10·zoom reference pixels across the course, in screen pixels; the
			// next line converts it back to reference pixels for label anchors, which take
			// reference offsets.
			Vector2 extraLineMarkPerpendMovementVector = ((10 * this._currentZoom) * keyDirection) * Screen.height / Constants.SCREEN_Y;
			Vector2 twoPixVector = extraLineMarkPerpendMovementVector / (Screen.height / Constants.SCREEN_Y);

			// start position
			this._subExtrapolationLine.points3.Add(this._tk2dCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2f, Screen.height / 2f, 3.25f)));
			// 24 points after the start point, five minutes apart, cover two hours of travel at
			// the current telegraph.
			for (int i = 1; i < 25; i++) {
				Vector2 distanceVector = i * movementVector;
				Vector2 extraLinePosition = this._currentZoom * Utils.mapToDetailMapCoordinates(distanceVector, Vector2.zero); 

				float px1 = extraLinePosition.x * Screen.height / Constants.SCREEN_Y;
				float py1 = extraLinePosition.y * Screen.height / Constants.SCREEN_Y;

				// lines
				this._subExtrapolationLine.points3.Add(this._tk2dCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2f + px1, Screen.height / 2f + py1, 3.25f)));

				// marks
				if (i == 1 || i == 3 || i == 6 || i == 9 || i == 12 || i == 24) {
					// Steps with a label get full-width ticks, other steps get half-width ones;
					// each pair of points is one separate Discrete segment.
					this._subExtrapolationMarksLine.points3.Add(this._tk2dCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2f + px1 - extraLineMarkPerpendMovementVector.x, Screen.height / 2f + py1 - extraLineMarkPerpendMovementVector.y, 3.25f)));
					this._subExtrapolationMarksLine.points3.Add(this._tk2dCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2f + px1 + extraLineMarkPerpendMovementVector.x, Screen.height / 2f + py1 + extraLineMarkPerpendMovementVector.y, 3.25f)));
				}
				else {
					this._subExtrapolationMarksLine.points3.Add(this._tk2dCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2f + px1 - extraLineMarkPerpendMovementVector.x / 2, Screen.height / 2f + py1 - extraLineMarkPerpendMovementVector.y / 2, 3.25f)));
					this._subExtrapolationMarksLine.points3.Add(this._tk2dCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2f + px1 + extraLineMarkPerpendMovementVector.x / 2, Screen.height / 2f + py1 + extraLineMarkPerpendMovementVector.y / 2, 3.25f)));
				}

				// labels
				if (i == 1) {
					// Labels are anchored at the step's reference-pixel offset, moved 20·zoom
					// reference pixels to one side of the line so they do not sit on the tick.
					this._subExtraLine5mTextAnchor.AnchorOffsetPixels = new Vector2(extraLinePosition.x - 2 * twoPixVector.x, extraLinePosition.y - 2 * twoPixVector.y);
				}
				else if (i == 3) {
					this._subExtraLine15mTextAnchor.AnchorOffsetPixels = new Vector2(extraLinePosition.x - 2 * twoPixVector.x, extraLinePosition.y - 2 * twoPixVector.y);
				}
				else if (i == 6) {
					this._subExtraLine30mTextAnchor.AnchorOffsetPixels = new Vector2(extraLinePosition.x - 2 * twoPixVector.x, extraLinePosition.y - 2 * twoPixVector.y);
				}
				else if (i == 9) {
					this._subExtraLine45mTextAnchor.AnchorOffsetPixels = new Vector2(extraLinePosition.x - 2 * twoPixVector.x, extraLinePosition.y - 2 * twoPixVector.y);
				}
				else if (i == 12) {
					this._subExtraLine1hTextAnchor.AnchorOffsetPixels = new Vector2(extraLinePosition.x - 2 * twoPixVector.x, extraLinePosition.y - 2 * twoPixVector.y);
				}
				else if (i == 24) {
					this._subExtraLine2hTextAnchor.AnchorOffsetPixels = new Vector2(extraLinePosition.x - 2 * twoPixVector.x, extraLinePosition.y - 2 * twoPixVector.y);
				}
			}
			this._subExtrapolationLine.SetColor(this._lineColor);
			this._subExtrapolationMarksLine.SetColor(this._lineColor);

			// Drawn only after all 24 steps have added their line and tick points.
			this._subExtrapolationLine.Draw3D();
			this._subExtrapolationMarksLine.Draw3D();
		}

	}
}
