/*
 * Base for rules attached to one target. It stores the target and an on/off flag, and the Enable
 * setter raises OnEnableEvent or OnDisableEvent only when the value actually changes.
 */
using System;
using Assets.Plugins.GalbevelObjectPlacement.Scripts.Interface;

namespace Assets.Plugins.GalbevelObjectPlacement.Scripts
{
	/// <summary>
	/// 规则的抽象类
	/// </summary>
	public abstract class Rule<T> : IRule where T : ITarget
	{

		public Rule(T  target)
		{
			this.target = target;
		}
		/// <summary>
		/// 本规则的目标
		/// </summary>
		public T target = default(T);
		bool enable=true;

	    public event EventHandler OnEnableEvent;
	    public event EventHandler OnDisableEvent;

	    public void OnEnable()
	    {
			if (OnEnableEvent!=null)
	            OnEnableEvent(this, EventArgs.Empty);
	    }

	    public void OnDisable()
	    {
			if (OnDisableEvent!=null)
	            OnDisableEvent(this, EventArgs.Empty);
	    }

        /// <summary>
        /// 开关规则
        /// </summary>
		public bool Enable
		{
			get
			{
				return enable;
			}
			set
			{
				// Setting the same value twice raises nothing, while calling OnEnable or OnDisable
				// directly raises the event without touching the flag.
				if (this.enable != value)
				{
					enable = value;
					if (value)
					{
						OnEnable();
					}else
					{
						OnDisable();
					}
				}
			}
		}


	}
}
