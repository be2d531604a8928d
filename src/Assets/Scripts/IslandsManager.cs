/*
 * Keeps the two island objects in step with the submarine's position on the map. Each frame Update
 * measures the map-coordinate distance from the submarine to each island. Within 30, it shows the
 * island, places it once in world space relative to the submarine, picks the shared icon's sprite
 * and refreshes that icon through updateMapIcon. Beyond 30, it hides the island and clears its
 * placement flag so that the next approach places it again. The public methods let other code
 * re-place, shift, reset or rescale this state.
 */
using System.Collections;
using UnityEngine;

public class IslandsManager : MonoBehaviour
{
	/// <summary>
	/// One icon object is shared by both islands. Its renderer is hidden at start and when an
	/// island leaves range, and updateMapIcon turns it on only in the detail map.
	/// </summary>
	public GameObject _mapIconPosition = null;
	protected tk2dSprite _mapIconPositionSprite = null;
	protected ArrayList _islands = null;
	protected Submarine _submarine = null;
	protected Camera _tk2dcamera = null;
	protected StateManager _stateManager = null;
	protected ViewStateManager _viewStateManager = null;
	protected ScreenShaker _screenShaker = null;
	/// <summary>
	/// Scale used for the icon's sprite size and pixel offset. It is 1 from Start until setMapZoom
	/// changes it.
	/// </summary>
	protected float _currentMapZoom = 0.0F;
	
	// Use this for initialization
	void Start () 
	{
		// GameObject.Find only returns active objects, so both islands must be active in the scene
		// when Start runs for the list to hold them.
		_islands = new ArrayList();
		_islands.Add(GameObject.Find("Island Wake"));
		_islands.Add(GameObject.Find("Island Marcus"));
				 
		_mapIconPositionSprite = _mapIconPosition.GetComponent<tk2dSprite>();
		_mapIconPosition.GetComponent<Renderer>().enabled = false;
		
		_stateManager = GameObject.Find("StateManager").GetComponent<StateManager>();
		_viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
		_submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
		_tk2dcamera = GameObject.Find("tk2dCamera").GetComponent<Camera>();
		_screenShaker = GameObject.Find("Map View").GetComponent<ScreenShaker>();
		
		_currentMapZoom = 1.0F;
	}
	
	// Update is called once per frame
	void Update ()
	{
		Vector2 mapPos = _submarine.getMapPosition();
		ViewStateManager.State viewState = _viewStateManager.getCurrentState();
		
		bool isInMapView = viewState == ViewStateManager.State.MapView;
		bool isInDetailMap = _submarine.isInDetailMap();
	
		foreach(GameObject island in _islands)
		{
			Island islandInstance = island.GetComponent<Island>();
			
			// A map-coordinate distance under 30 counts as in range. Everything in this branch
			// repeats every frame while the submarine stays near.
			if(Vector2.Distance(mapPos, islandInstance._pos) < 30.0F)
			{	
				// In the plain map view, outside the detail map, the island's child mesh collider
				// is switched off. In every other case it is on.
				if(isInMapView && ! isInDetailMap)
				{
					island.GetComponentInChildren<MeshCollider>().enabled = false;
				}
				else
				{
					island.GetComponentInChildren<MeshCollider>().enabled = true;
				}
				
				if(!island.activeSelf)
				{
					island.SetActive(true);
				}
				
				// _isActivated makes the world placement and sprite choice happen once per
				// approach. The else branch clears it when the island drops out of range.
				if(! islandInstance._isActivated)
				{
					// Position is the result of Utils.mapToLocalCoordinates for the island and
					// submarine, plus the submarine's local XY. The 2D x and y become world x and
					// z, at height 0.
					Vector2 pos = Utils.mapToLocalCoordinates(islandInstance._pos, mapPos) + _submarine.getLocalPositionXY();
					islandInstance.transform.position = new Vector3(pos.x, 0.0F, pos.y);	
				
					switch(islandInstance._island)
					{
					case Constants.ISLAND.WAKE:
						_mapIconPositionSprite.SetSprite("island_wake");
						
						break;
					case Constants.ISLAND.MARCUS:
						_mapIconPositionSprite.SetSprite("island_marcus");
						
						break;					
					}
										
					islandInstance._isActivated = true;
				}
				
				updateMapIcon(islandInstance._pos, islandInstance._island);
			}
			else
			{
				islandInstance._isActivated = false;
				
				if(island.activeSelf)
				{
					island.SetActive(false);
					// The icon is hidden only on the frame an island goes from active to inactive.
					_mapIconPosition.GetComponent<Renderer>().enabled = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Re-places the first island of the given type by the same formula Update uses, without
	/// changing its active state or flag.
	/// </summary>
	public void relocateIsland(Constants.ISLAND islandType)
	{
		Vector2 mapPos = _submarine.getMapPosition();
		
		foreach(GameObject island in _islands)
		{
			Island islandInstance = island.GetComponent<Island>();
			
			if(islandInstance._island == islandType)
			{
				Vector2 pos = Utils.mapToLocalCoordinates(islandInstance._pos, mapPos) + _submarine.getLocalPositionXY();
				islandInstance.transform.position = new Vector3(pos.x, 0.0F, pos.y);
				
				break;
			}
		}
	}
	
	protected void updateMapIcon(Vector2 islePos, Constants.ISLAND isleType)
	{
		// Hidden first, so the icon stays off unless the map view and the detail map are both on.
		_mapIconPosition.GetComponent<Renderer>().enabled = false;
		
		ViewStateManager.State viewState = _viewStateManager.getCurrentState();
		
		bool isInMapView = viewState == ViewStateManager.State.MapView;
		bool isInDetailMap = _submarine.isInDetailMap();
		
		if(isInMapView && isInDetailMap)
		{
			float dx = _screenShaker.getDX();
			float dy = _screenShaker.getDY();
			
			_mapIconPosition.GetComponent<Renderer>().enabled = true;
			
			Vector2 mapPos = _submarine.getMapPosition();
			tk2dSprite sprite = _mapIconPosition.GetComponent<tk2dSprite>();
			float factor = 1.0F;
			
			switch(isleType)
			{
			case Constants.ISLAND.WAKE:
				factor = 0.6F;
				
				break;
			case Constants.ISLAND.MARCUS:		
			
				break;										
			}
			
			// WAKE uses 0.6 of the zoom and MARCUS the full zoom, so at zoom 2 a WAKE icon is
			// drawn at 1.2.
			sprite.scale = new Vector3(_currentMapZoom * factor, _currentMapZoom * factor, 1.0F);
			
			tk2dCameraAnchor anchor = sprite.GetComponent<tk2dCameraAnchor>();
			anchor.AnchorCamera = _tk2dcamera;
			Vector2 subPos = _submarine.getLocalPositionXY();
			Vector2 offset = Utils.mapToDetailMapCoordinates(islePos, mapPos);

			// The detail-map offset is scaled by zoom, then the shaker's dx and dy are added so
			// the icon moves with the shaken map. For example, offset (10, -5), zoom 2, dx 1 and
			// dy 0 give (21, -10) pixels.
			anchor.AnchorOffsetPixels = _currentMapZoom * offset  + new Vector2(dx, dy);	
		}
	}
	
	public void setMapZoom(float zoom)
	{
		_currentMapZoom = zoom;
	}
	
	/// <summary>
	/// Shifts each active island by x along world X and by y along world Z, keeping its height.
	/// Inactive islands are left for Update to place on their next approach.
	/// </summary>
	public void relocateAllIslands(float x, float y)
	{
		foreach(GameObject island in _islands)
		{
			if(island.activeSelf)
			{
				island.transform.position 
					= new Vector3(island.transform.position.x + x, island.transform.position.y, island.transform.position.z + y);
			}
		}
	}	
	
	/// <summary>
	/// Hides every island and clears its flag, so an island still in range is placed again and
	/// shown on the following Update.
	/// </summary>
	public void deactivateAllIslands()
	{
		foreach(GameObject island in _islands)
		{
			island.SetActive(false);
			
			Island islandInstance = island.GetComponent<Island>();
			islandInstance._isActivated = false;
		}		
	}
}
