// Stand-in for the maker's helper: keeps the last N items, oldest first.
using System.Collections;

namespace Solribex.Mathematics.Model.Measurement;

public class CircularBuffer<T>(int capacidade) : IEnumerable<T>
{
    private readonly Queue<T> itens = new(capacidade);

    public int Count => itens.Count;

    public void Add(T item)
    {
        if (itens.Count == capacidade) itens.Dequeue();
        itens.Enqueue(item);
    }

    public void Clear() => itens.Clear();

    public IEnumerator<T> GetEnumerator() => itens.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
