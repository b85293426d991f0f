/*
 * Declares an empty class with no fields, methods or state.
 */
using UnityEngine;
using System.Security.Policy;

public class DirectionalSpriteAnimationHelper {
}
