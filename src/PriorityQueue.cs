/*
 * Keeps items ordered by ascending priority, so Dequeue and Peek return the item with the smallest
 * priority value. A list holds the entries and a dictionary maps each item to its entry for
 * lookups; both must stay in step. Sorting is deferred: Enqueue and Remove only mark the list
 * dirty, and the next Dequeue or Peek sorts it once.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class PriorityQueue<T1,T2> : IEnumerable<T1> where T2 : System.IComparable
{
    public int Count { get { return _items.Count; } }
	public bool Empty { get { return Count == 0; } }

	private readonly List<PriorityQueueItem<T1, T2>> _items;
	/// <summary>
	/// Keys are the items themselves, so each item can be queued only once; a second Enqueue of the
	/// same item throws from Dictionary.Add.
	/// </summary>
	private readonly Dictionary<T1, PriorityQueueItem<T1, T2>> _dictionary;
	private bool _dirty;
    
	public PriorityQueue()
	{
		_items		= new List<PriorityQueueItem<T1, T2>>();
		_dictionary = new Dictionary<T1, PriorityQueueItem<T1, T2>>();
	}

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

	/// <summary>
	/// Implemented as Remove then Enqueue, so the item gets a new entry and the list is resorted on
	/// next access.
	/// </summary>
	public void ChangePriority(T1 item, T2 priorty)
	{
		if (!Contains(item))
			throw new System.ArgumentException();

		Remove(item);
		Enqueue(item, priorty);
	}

	public void Clear()
	{
		while (Count > 0)
		{
			Dequeue();
		}

		_dictionary.Clear();
	}

	public bool Contains(T1 item)
	{
		// The default value, such as null or 0, is never counted as contained and can't be
		// enqueued.
		if (object.Equals(item, default(T1)))
			return false;

		return _dictionary.ContainsKey(item);
	}

	/// <summary>
	/// With A enqueued at 5 and B at 2, Dequeue returns B. On an empty queue it returns default(T1)
	/// instead of throwing.
	/// </summary>
	public T1 Dequeue()
	{
		LazySort();
		try
		{
            T1 result = _items[0].Item;
			_items.RemoveAt(0);
			_dictionary.Remove(result);
			return result;
		}
		catch (System.ArgumentOutOfRangeException)
		{
			return default(T1);
		}     
	}

	public void Enqueue(T1 item, T2 priority)
	{
        if (object.Equals(item, default(T1)))
			throw new System.ArgumentNullException();

		var pqi = new PriorityQueueItem<T1, T2>(item, priority);
		_items.Add(pqi);
		_dictionary.Add(item, pqi);
		_dirty = true;
	}   

	public IEnumerator<T1> GetEnumerator()
	{
		// Enumerates a copy of the list in its current order, which is sorted only if a Dequeue or
		// Peek ran since the last change.
		return new PriorityQueueItemEnumerator<T1, T2>(_items);
	}

	private void LazySort()
	{
		if (_dirty)
		{
			// List.Sort is not stable, so items with equal priorities may come out in any order.
			_items.Sort((x, y) => x.Priority.CompareTo(y.Priority));
			_dirty = false;
		}
	}

	public T1 Peek()
	{
		LazySort();
		try
		{
            T1 result = _items[0].Item;
			return result;
			
		}
		catch (System.ArgumentOutOfRangeException)
		{
			return default(T1);
		}
	}

	public T2 PriorityOf(T1 item)
	{
		if (object.Equals(item, default(T1)))
			throw new System.ArgumentNullException();

		if (!Contains(item))
			throw new System.ArgumentException();

		return _dictionary[item].Priority;
	}

	public void Remove(T1 item)
	{
        if (object.Equals(item, default(T1)))
			throw new System.ArgumentNullException();

		if (!Contains(item))
			throw new System.ArgumentException();

		var pqi = _dictionary[item];
		_items.Remove(pqi);
		_dictionary.Remove(item);

		_dirty = true;
	}
}

internal class PriorityQueueItem<T1,T2>
{
    public T1 Item { get; private set; }
	public T2 Priority { get; private set; }
    
	public PriorityQueueItem(T1 item, T2 priority)
	{
		Item = item;
		Priority = priority;
	}
}

internal class PriorityQueueItemEnumerator<T1,T2> : IEnumerator<T1>
{
	private List<PriorityQueueItem<T1, T2>> _priorityQueueItems;
	private int _position;

	public PriorityQueueItemEnumerator(IEnumerable<PriorityQueueItem<T1, T2>> priorityQueueItems)
	{
		_position = -1;
		_priorityQueueItems = priorityQueueItems.ToList();
	}

	/// <summary>
	/// Releases the items held by this enumerator.
	/// </summary>
	public void Dispose()
	{
		_priorityQueueItems = null;
	}

	object System.Collections.IEnumerator.Current
	{
		get { return Current; }
	}

	public bool MoveNext()
	{
		_position++;
		return (_position < _priorityQueueItems.Count);
	}

	public void Reset()
	{
		_position = -1;
	}

	public T1 Current
	{
		get
		{
			try
			{
                T1 result = _priorityQueueItems.ElementAt(_position).Item;
				return result;
			}
			catch (System.IndexOutOfRangeException)
			{
				throw new System.InvalidOperationException();
			}
		}
	}
}
