/*
 * Runs a callback repeatedly on a Unity coroutine owned by the given MonoBehaviour. StartReporter
 * begins a loop that calls the report action at once and then once per interval, and StopReporter
 * ends it.
 */
using System;
using System.Collections;
using Cute;
using UnityEngine;

public class ConnectionReporter
{
    private const float DEFAULT_INTERVAL = 10f;

    private Coroutine coroutine;

    private readonly MonoBehaviour runner;
    private readonly Action report;
    private readonly float interval;

    public ConnectionReporter(MonoBehaviour runner, Action report, float interval = DEFAULT_INTERVAL)
    {
        this.runner = runner;
        this.report = report;
        this.interval = interval;
    }

    public void StopReporter()
    {
        if (coroutine != null)
        {
            runner.StopCoroutine(coroutine);
            coroutine = null;
        }
    }

    public void StartReporter()
    {
        // Calling this again while a loop is running does nothing, and without a runner nothing
        // starts.
        if (coroutine == null && runner != null)
        {
            coroutine = runner.StartCoroutine(LoopCoroutine());
        }
    }

    IEnumerator LoopCoroutine()
    {
        var secondWait = new WaitForSeconds(interval);

        while (true)
        {
            report.Call();
            yield return secondWait;
        }
    }
}
