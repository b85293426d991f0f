/*
 * Unity component whose Start and Update callbacks are both empty.
 */
using UnityEngine;


public class ProfileSelectorForEditor : MonoBehaviour
{

    void Start()
    {
    }

    void Update()
    {
    }

}
