/// <summary>
/// 手柄射线离开对象: marks a component that takes the "OnHandExitHandler" message (with a
/// ClickedEventArgs), which SHandController_3DEvent sends by SendMessage to the object under
/// the controller's ray.
/// </summary>
public interface IHandExitHandler
{
}
