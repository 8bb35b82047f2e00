/*
 * Shows one spending record as a row of five text fields. setUIData accepts only a CostData; it
 * copies the record's id, amount, item, content and time strings into the matching Text components
 * and then activates the row. If filling the fields throws, every field shows "---" and the
 * exception is logged.
 */
using ElraNix.DataNotConfuser;
using UnityEngine;
using UnityEngine.UI;

namespace DataNotConfuser
{
    public class BriefBalanceView : ElraNix.UIInterface
    {
        CostData basedata;
        #region UI组件
        [SerializeField]
        Text m_ConIdText; // 消费ID
        [SerializeField]
        Text m_MoneyText;//消费金额
        [SerializeField]
        Text m_CostTypeText;//消费项目
        [SerializeField]
        Text m_CostDescText;//消费内容
        [SerializeField]
        Text m_CostTimeText;//消费时间
        #endregion
        public void Start()
        {

        }

        public override void setUIData(UIData _data)
        {
            // Any other type, including null, is only logged, and the row keeps its previous
            // texts.
            if (_data is CostData)
            {
                SetCostData(_data as CostData);
            }
            else
            {
                Debuger.LogError("_data is not RechargeData!!!");
            }
        }

        void SetCostData(CostData _costData)
        {
            try
            {
                m_ConIdText.text = _costData.con_id;
                m_MoneyText.text = _costData.money;
                m_CostTypeText.text = _costData.type;
                m_CostDescText.text = _costData.desc;
                m_CostTimeText.text = _costData.add_time;
                // Activation is the last step. A record that throws partway is therefore not shown
                // by this call; the catch block resets the texts but leaves the active state as it
                // was.
                gameObject.SetActive(true);
            }
            catch (System.Exception e)
            {
                string defaultContent = "---";
                m_ConIdText.text = defaultContent;
                m_MoneyText.text = defaultContent;
                m_CostTypeText.text =defaultContent;
                m_CostDescText.text =defaultContent;
                m_CostTimeText.text =defaultContent;
                Debuger.Log(e.ToString());
            }
        }

    }
}
