using System.Collections.Generic;

/// <summary>
/// A source of inputs (fingers, mouse clicks) that the gesture observer reads.
/// </summary>
public interface IInputObserver<T> : IEnumerable<T>
{
    int Count { get; }

    IEnumerable<IInput> Inputs { get; }
}
