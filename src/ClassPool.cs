/*
 * Keeps reusable instances of T on a stack and creates a new one whenever the stack is empty, so
 * GetNextAvailable always returns an object. When keepUsed is set, handed-out objects are also
 * tracked in used, so PutUsedAvailable can return all of them at once.
 */
using System.Collections.Generic;

public class ClassPool<T> where T : class, new()
{
    public Stack<T> available = new Stack<T>();
    public List<T> used = new List<T>();

    private bool keepUsed;
    private T buffer;
    public ClassPool(int initialSize, bool keepUsed = false)
    {
        available = new Stack<T>();
        for(int i = 0; i < initialSize; i++)
        {
            available.Push(new T());
        }
        this.keepUsed = keepUsed;
    }

    public T GetNextAvailable()
    { 
        buffer = null;
        // The loop skips null entries that were pushed back, and creates or pops again until it
        // finds a non-null object.
        while(buffer == null)
        {
            if (available.Count <= 0)
                available.Push(new T());

            buffer = available.Peek();
            available.Pop();

        }
        
        if(keepUsed)
            used.Add(buffer);
        
        return buffer; 
    }

    public void PutBackAvailable(T toPutback)
    {
        
        available.Push(toPutback);

        if (keepUsed)
            used.Remove(toPutback);
    }

    /// <summary>
    /// Unlike PutBackAvailable, this leaves the used list unchanged, so with keepUsed the object
    /// stays listed and PutUsedAvailable pushes it again.
    /// </summary>
    public void PutBackAvailableSimple(T toPutback)
    {
        available.Push(toPutback);
    }

    public void PutUsedAvailable()
    {
        for (int i = 0; i < used.Count; i++)
        {
            available.Push(used[i]);
        }

        used.Clear();
    }
}
