/*
 * Component that tags a GameObject with a ContinueButtonType, defaulting to none.
 */
using UnityEngine;

public class RailContinueButtonTag : MonoBehaviour
{    
    public ContinueButtonType _type = ContinueButtonType.none;
}
