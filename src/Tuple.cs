using System.Collections.Generic;

/// <summary>
/// A pair of values (first, second) that compares by value, so it can key a dictionary.
/// </summary>
public class Tuple<T1, T2>
{
    public T1 first;
    public T2 second;

    public Tuple()
    {
    }

    public Tuple(T1 first, T2 second)
    {
        this.first = first;
        this.second = second;
    }

    public override bool Equals(object obj)
    {
        Tuple<T1, T2> other = obj as Tuple<T1, T2>;
        return other != null
            && EqualityComparer<T1>.Default.Equals(first, other.first)
            && EqualityComparer<T2>.Default.Equals(second, other.second);
    }

    public override int GetHashCode()
    {
        return System.HashCode.Combine(first, second);
    }

    public override string ToString()
    {
        return "(" + first + ", " + second + ")";
    }
}
