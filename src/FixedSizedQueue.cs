/*
 * Concurrent queue with a size cap: when an Enqueue pushes the count past the limit, the oldest
 * items are dropped. A limit below 1 throws.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

public class FixedSizedQueue<T> : ConcurrentQueue<T>
{
    private const int MIN_LIMIT = 1;

    protected int _limit;

    public FixedSizedQueue(int limit)
    {
        Initialize(limit);
    }

    public FixedSizedQueue(int limit, IEnumerable<T> collection)
        : base(collection)
    {
        Initialize(limit);
    }

    protected void Initialize(int limit)
    {
        if (limit < MIN_LIMIT)
        {
            throw new ArgumentOutOfRangeException("limit is not a positive value");
        }

        _limit = limit;
    }

    /// <summary>
    /// This hides the base method, so calls made through a ConcurrentQueue&lt;T&gt; reference skip
    /// the cap. With limit 3, a fourth item dequeues the oldest one.
    /// </summary>
    public new void Enqueue(T item)
    {
        base.Enqueue(item);

        T discard;
        while (Count > _limit && TryDequeue(out discard)) { }
    }

    public void Clear()
    {
        T discard;
        while (TryDequeue(out discard)) { }
    }
}
