/*
 * Wraps another object list and returns only the elements that pass the subclass's Filter.
 * UnfilteredObjects returns the input's elements of that type unchanged.
 */
using System.Linq;
using UnityEngine;

public abstract class AbstractObjectListFilter : AbstractScriptableObjectList
{
    [SerializeField] private AbstractScriptableObjectList input;

    protected abstract bool Filter<T2>(T2 elem);

    public override T2[] Objects<T2>()
    {
        return input.Objects<T2>().Where(Filter).ToArray();
    }

    public T2[] UnfilteredObjects<T2>()
    {
        return input.Objects<T2>().ToArray();
    }
}
