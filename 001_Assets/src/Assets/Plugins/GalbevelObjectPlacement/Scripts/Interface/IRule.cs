/*
 * Rules kept by an ITarget implement this; Enable switches each one.
 */
namespace Assets.Plugins.GalbevelObjectPlacement.Scripts.Interface
{
    /// <summary>
    /// 规则：可开关
    /// </summary>
    public interface IRule
    {
        bool Enable { get; set; }
    }
}
