using UnityEngine;

/// <summary>
/// Data-only component. Unity serializes these public fields, so renaming one loses values already
/// set.
/// </summary>
public class Island : MonoBehaviour
{
	//-------------------------------------

  public Constants.ISLAND _island;
  public Vector2 _pos;
  public bool _isActivated;
}
