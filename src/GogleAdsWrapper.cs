using UnityEngine;

/// <summary>
/// Holds no behaviour; Start is empty.
/// </summary>
public class GogleAdsWrapper : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
	}
}
