/*
 * MonoBehaviour that exposes a single EntityController reference on a game object.
 */
using UnityEngine;

public class Root : MonoBehaviour {

    public EntityController entity;
    
}
