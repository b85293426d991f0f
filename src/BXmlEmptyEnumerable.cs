// This is used as optimization to avoid allocating memory for empty enumerables
public class BXmlEmptyEnumerable<T> {
  public static readonly T[] Instance = new T[0];
}
