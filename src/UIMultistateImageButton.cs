/// <summary>
/// An image button whose sprites come from its prefab for each of its states.
/// </summary>
public class UIMultistateImageButton : UIImageButton
{
}
