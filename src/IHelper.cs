/// <summary>
/// Common type of the parts an entity is built from, as handed out by EntityController.GetHelper.
/// </summary>
public interface IHelper
{
}
