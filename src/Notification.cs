/// <summary>
/// A named message with a payload, the parameter of BaseUI's RecData, OnOpen, OnClose and
/// BackClieck.
/// </summary>
public class Notification
{
}
