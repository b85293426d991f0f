// Stands in for NGUI's BetterList<T>: only its comparison delegate, which grids and tables sort with.
public class BetterList<T>
{
    public delegate int CompareFunc(T left, T right);
}
