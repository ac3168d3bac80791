/*
 * A bounded last-in-first-out stack on a linked list: pushing past MaxSize discards the oldest
 * item, and popping an empty stack returns the type's default value.
 */
using System.Collections.Generic;

public class CircularStack<T>
{
    public int MaxSize { get; private set; }
    public int Count { get { return list.Count; } }
    private LinkedList<T> list;
    public CircularStack(int size)
    {
        MaxSize = size;
        list = new LinkedList<T>();
    }
    public void Push(T obj)
    {
        list.AddFirst(obj);
        if(Count > MaxSize)
            list.RemoveLast();
    }
    public T Pop()
    {
        if(Count > 0)
        {
            T obj = list.First.Value;
            list.RemoveFirst();
            return obj;
        }
        return default(T);
    }
}
