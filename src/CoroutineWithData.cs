using System.Collections;
using UnityEngine;

/// <summary>
/// Runs a coroutine for its owner. Yield on coroutine; result then holds the last string the
/// coroutine yielded.
/// </summary>
public class CoroutineWithData
{
    public Coroutine coroutine { get; private set; }
    public string result;
    IEnumerator target;

    public CoroutineWithData(MonoBehaviour owner, IEnumerator target)
    {
        this.target = target;
        coroutine = owner.StartCoroutine(Run());
    }

    IEnumerator Run()
    {
        while (target.MoveNext())
        {
            result = target.Current as string;
            yield return target.Current;
        }
    }
}
