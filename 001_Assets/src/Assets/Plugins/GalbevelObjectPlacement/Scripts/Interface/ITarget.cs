/*
 * Declares what a rule target exposes: selection and move/rotate flags, and a Type-keyed rule
 * dictionary with generic add, get and remove.
 */
using System;
using System.Collections.Generic;

namespace Assets.Plugins.GalbevelObjectPlacement.Scripts.Interface
{
    /// <summary>
    /// 规则的目标：选中、移动、旋转的状态，以及按类型存放的规则
    /// </summary>
    public interface ITarget
    {
        bool IsSelected { get; set; }
        bool CanMove { get; set; }
        bool CanRotate { get; set; }
        Dictionary<Type, IRule> Rules { get; }
        void AddRule(IRule rule);
        T GetRule<T>();
        void RemoveRule<T>();
    }
}
