/*
 * A toggleable style button whose selection is mirrored in the static
 * DesignSave.m_SelectedStyleList. The state setter repaints the button and its text, then adds or
 * removes the button in that list. Click, Init and DesignSave.RefreshHouseDesignStyle all keep the
 * list in step by going through this setter.
 */
namespace ElraNix
{
	using UnityEngine;
	using System.Collections.Generic;
	using UnityEngine.UI;

	public class DesignStyleBtn : MonoBehaviour
	{
        [SerializeField] private Image u_imgBtn;

        [SerializeField] public Text u_txtBtnText;


        private bool m_bSelectState;

        public string m_id;



		void Start ()
		{
			
		}

		void Update ()
		{

		}

		// Click 
		static readonly Color s_pBtnSelectColor = ColorConventor.HexToColor("71A630");
        static readonly Color s_pBtnUnSelectColor = ColorConventor.HexToColor("E8E8E8");
        static readonly Color s_pBtnSelectTextColor = Color.white;
        static readonly Color s_pBtnUnSelectTextColor = ColorConventor.HexToColor("333333");



		public void Click()
		{
            Debuger.Log("数据处理");
            state = !state;

          
		}

        public bool state
        {
            get
            {
                return m_bSelectState;
            }
            set
            {
                m_bSelectState = value;
                if (m_bSelectState)
                {
                    u_imgBtn.color = s_pBtnSelectColor;
                    u_txtBtnText.color = s_pBtnSelectTextColor;
                    // The Contains check keeps a button from being listed twice when state is set
                    // to true again.
                    if (DesignSave.m_SelectedStyleList.Contains(this))
                    {
                        return;
                    }
                    else
                    {
                        DesignSave.m_SelectedStyleList.Add(this);
                    }
                    
                }
                else
                {
                    u_imgBtn.color = s_pBtnUnSelectColor;
                    u_txtBtnText.color = s_pBtnUnSelectTextColor;
                    if (DesignSave.m_SelectedStyleList.Contains(this))
                    {
                        DesignSave.m_SelectedStyleList.Remove(this);
                    }
                }
            }
        }



        public void Init(string style,string _id, bool isSelected)
        {
            u_txtBtnText.text = style;
            m_id = _id;
            // Because this goes through the setter, a button that starts selected is added to the
            // shared list at once.
            state = isSelected;
        }
	}
}
