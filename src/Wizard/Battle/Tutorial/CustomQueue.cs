using System.Collections.Generic;

namespace Wizard.Battle.Tutorial
{
    /// <summary>
    /// A queue that hands back what is put in, so a script can go on setting up the item it just
    /// queued.
    /// </summary>
    public class CustomQueue<T>
    {
        public Queue<T> Queue { get; private set; }

        public CustomQueue()
        {
            Queue = new Queue<T>();
        }

        public T Enqueue(T item)
        {
            Queue.Enqueue(item);
            return item;
        }
    }
}
