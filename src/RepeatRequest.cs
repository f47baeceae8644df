/*
 * Runs a stored action once after a delay on a coroutine; Repeat stops any pending wait first, so
 * one call at most is queued.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RepeatRequest : MonoBehaviour {
    public void Repeat(int sec, Action repeatFunc)
    {
        _sec = sec;
        _repeatFunc = repeatFunc;
        Stop();
        _corout = StartCoroutine(Wait(sec));
    }

    IEnumerator Wait(int sec)
    {
        yield return new WaitForSeconds(sec);
        Debug.Log("!Repeat Request invoke method");
        if (_repeatFunc!=null)
        _repeatFunc();
    }

    public void Stop()
    {
        if(_corout!=null)
        StopCoroutine(_corout);
        _corout = null;
    }

    /// <summary>
    /// Restarts the wait with the stored delay and action; returns false if Repeat never ran, as
    /// _sec is still 0.
    /// </summary>
    public bool Refresh()
    {
        if (_sec != 0)
        {
            Repeat(_sec, _repeatFunc);
            return true;
        }
        return false;
    }

    private Action _repeatFunc;
    private Coroutine _corout;
    private int _sec;
}
