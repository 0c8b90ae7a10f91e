/// <summary>
/// Base of the managers; a manager is a MonoBase that lives for the whole game.
/// </summary>
public class ManagerBase : MonoBase
{
}
