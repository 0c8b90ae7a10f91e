using BridaNo.Model;

/// <summary>
/// One message for the screens: its OpCode and its payload, the raw reply text or a local object.
/// </summary>
public class SocketMsg
{
    public SocketMsg(OpCode opCode, object value)
    {
        OpCode = opCode;
        Value = value;
    }

    public OpCode OpCode { get; private set; }

    public object Value { get; private set; }
}
