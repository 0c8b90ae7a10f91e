using UnityEngine;
using BridaNo.Model;

/// <summary>
/// Base of every script that takes messages: each server reply or local event reaches the shown
/// screens through Execute, with its OpCode and payload (the reply's JSON text, or a local object).
/// </summary>
public class MonoBase : MonoBehaviour
{
    public virtual void Execute(OpCode eventCode, object message)
    {
    }
}
