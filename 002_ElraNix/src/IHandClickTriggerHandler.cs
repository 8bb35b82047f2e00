/// <summary>
/// 手柄扳机点击对象: marks a component that takes the "OnHandClickTrigger" message (with a
/// ClickedEventArgs), which SHandController_3DEvent sends by SendMessage to the object under
/// the controller's ray.
/// </summary>
public interface IHandClickTriggerHandler
{
}
