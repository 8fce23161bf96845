using System;
using System.Collections.Generic;

/// <summary>
/// Turns the comparison operators written in skill conditions ("&gt;=", "=", "!=" ...) into
/// functions, and finds the smallest entry of a list by a key.
/// </summary>
public static class SkillCompareFuncCreator
{
    public static Func<int, int, bool> Create(string op)
    {
        switch (op)
        {
            case ">": return (a, b) => a > b;
            case ">=": return (a, b) => a >= b;
            case "<": return (a, b) => a < b;
            case "<=": return (a, b) => a <= b;
            case "!=": return (a, b) => a != b;
            case "=":
            case "==": return (a, b) => a == b;
        }
        throw new ArgumentException("unknown compare operator: " + op);
    }

    /// <summary>
    /// The operators in the order a condition text is searched for them (two-letter ones first).
    /// </summary>
    public static readonly string[] Operators = { ">=", "<=", "!=", "==", ">", "<", "=" };

    public static T FindMin<T, TKey>(IEnumerable<T> list, Func<T, TKey> key) where TKey : IComparable<TKey>
    {
        T best = default(T);
        bool found = false;
        foreach (var item in list)
        {
            if (!found || key(item).CompareTo(key(best)) < 0)
            {
                best = item;
                found = true;
            }
        }
        return best;
    }
}
