/*
 * Abstract base for UI panels, where setUIData is the only member a subclass must override. Most
 * other virtual members only log an error when not overridden, so a call that reaches the base
 * shows up in the log. loadDataById and CloseUI have working defaults that activate or deactivate
 * the panel's GameObject, and SetUIDataWithType does nothing by default.
 */
using UnityEngine;
using ElraNix.DataNotConfuser;

namespace ElraNix
{
    public abstract class UIInterface : MonoBehaviour
    {

        public abstract void setUIData(UIData _data);
        /// <summary>
        /// Empty by default, so a call on a type that does not override it has no effect.
        /// </summary>
        public virtual void SetUIDataWithType(UIData _data,int _type) { }
        public virtual void InitUI()
        {
            Debuger.LogError("UIInterface.InitUI not implemented!");
        }
        public virtual void loadDataById(string id,int type) {
            // The default only shows the panel and ignores id and type.
            gameObject.SetActive(true);
        }
        /// <summary>
        /// 没有网络时显示的信息
        /// </summary>
        public virtual void noConnectionNotice()
        {
            Debuger.LogError("Not Implemented!");
        }
        /// <summary>
        /// 等待显示信息
        /// </summary>
        public virtual void waitLoading()
        {
            Debuger.LogError("Not Implemented!");
        }
        /// <summary>
        /// 回退UI
        /// </summary>
        public virtual void playBackUI()
        {
            Debuger.LogError("Not Implemented!");
        }
        /// <summary>
        /// 往前切换界面
        /// </summary>
        public virtual void playForwardUI(UIInterface _interface, UIData _data)
        {
            Debuger.LogError("Not Implemented!");
        }
        /// <summary>
        /// 刷新UI信息
        /// </summary>
        public virtual void refreshUI()
        {
            Debuger.LogError("Not Implemented!");
        }
        /// <summary>
        /// 刷新UI信息
        /// </summary>
        public virtual void resetUI()
        {
            Debuger.LogError("Not Implemented!");
        }
        /// <summary>
        /// 异常情况
        /// </summary>
        public virtual void ErrorNotify()
        {
            Debuger.LogError("Not Implemented!");
        }
        /// <summary>
        /// 读取数据
        /// </summary>
        /// <param name="_page"></param>
        public virtual void loadData(int _page = 0)
        {
            // Logs an error by default; list panels supply their own page loading.
            Debuger.LogError("Virtual Function loadData Not Implemeted!!! ");
        }

        /// <summary>
        /// 点击确定所进行的函数
        /// </summary>
        public virtual void ConfirmAction() {
            // Logs an error by default until a panel defines its confirm step.
            Debuger.LogError("Virtual Function loadData Not Implemeted!!! ");
        }

        /// <summary>
        /// 关闭UI
        /// </summary>
        public virtual void CloseUI() {
            // Only deactivates the object, so its fields and displayed contents remain when it is
            // shown again.
            this.gameObject.SetActive(false);
        }
    }
}
