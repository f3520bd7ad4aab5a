// Helper of the SDK stand-ins (store, PlayFab): a remote service answers at the end of the frame, not inside the call.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds answers that a stand-in service gives at the end of the current frame (<see cref="Host.EndOfFrame"/>).
/// </summary>
internal sealed class AnswerQueue
{
    private readonly List<Action> _handlers = new List<Action>();

    /// <summary>Runs <paramref name="answer"/> once, at the end of the current (or next) frame.</summary>
    public void Later(Action answer)
    {
        Action handler = null;
        handler = () =>
        {
            Host.EndOfFrame -= handler;
            _handlers.Remove(handler);
            answer();
        };
        _handlers.Add(handler);
        Host.EndOfFrame += handler;
    }

    /// <summary>Drops every answer not given yet.</summary>
    public void Clear()
    {
        foreach (var handler in _handlers)
        {
            Host.EndOfFrame -= handler;
        }
        _handlers.Clear();
    }
}
