/*
 * First-in-first-out queue that rejects duplicates. A HashSet mirrors the queue's contents, so
 * Contains is a hash lookup, and an item joins the queue only when the set accepts it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace SolvoTix
{
  public class HashQueue<T>
  {
    private readonly Queue<T> queue;
    private readonly HashSet<T> hashSet;

    public HashQueue(int pCapacity = 0, IEqualityComparer<T> pEqualityComparer = null)
    {
      queue = new Queue<T>(pCapacity);
      hashSet = new HashSet<T>(pEqualityComparer);
    }

    public HashQueue(HashQueue<T> pHashQueue, IEqualityComparer<T> pEqualityComparer = null)
    {
      if (pHashQueue == null)
      {
        throw new ArgumentNullException("pHashQueue");
      }

      queue = new Queue<T>(pHashQueue.queue);
      hashSet = new HashSet<T>(pHashQueue.hashSet, pEqualityComparer);
    }

    public int Count
    {
      get { return queue.Count; }
    }

    public bool Contains(T item)
    {
      return hashSet.Contains(item);
    }

    public void Enqueue(T item)
    {
      // An item already waiting is ignored, so enqueueing A, B, A leaves A then B; once A is
      // dequeued it can be enqueued again.
      if (hashSet.Add(item))
      {
        queue.Enqueue(item);
      }
    }

    public T Dequeue()
    {
      T item = queue.Dequeue();
      // Keeps the set in step with the queue; on an empty queue, Dequeue throws before the set is
      // touched.
      hashSet.Remove(item);
      return item;
    }

    public T Peek()
    {
      return queue.Peek();
    }

    public void Clear()
    {
      hashSet.Clear();
      queue.Clear();
    }

    public Queue<T>.Enumerator GetEnumerator()
    {
      return queue.GetEnumerator();
    }
  }
}
