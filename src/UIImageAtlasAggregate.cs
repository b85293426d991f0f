/*
 * Inspector-set holder exposing a list of atlas GameObjects and a default atlas through read-only
 * properties.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIImageAtlasAggregate : MonoBehaviour
{
	[SerializeField] private List<GameObject> _atlases;
	[SerializeField] private GameObject _defaultAtlas;

	public List<GameObject> Atlases
	{
		get { return _atlases; }
	}

	public GameObject DefaultAtlas
	{
		get { return _defaultAtlas; }
	}
}
