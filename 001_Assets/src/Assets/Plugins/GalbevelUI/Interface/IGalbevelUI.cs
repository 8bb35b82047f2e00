/*
 * Two empty marker interfaces with no members to implement.
 */
namespace Assets.Plugins.GalbevelUI.Interface
{
    public interface IGalbevelUI
    {
    }

    public interface IGalbevelUIComponent
    {
    }
}
