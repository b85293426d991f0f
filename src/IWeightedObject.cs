/// <summary>
/// Base for anything the priority queues rank by an integer weight.
/// </summary>
public abstract class IWeightedObject
{
	public abstract int GetWeight();

	public abstract void SetWeight(int newWeight);
}
