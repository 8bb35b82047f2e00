/*
 * Writes the client version label once at Start, placing UpdateVersionUI.m_CurVerNum after a V
 * prefix.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElraNix
{
    public class SetVersionOnStart : MonoBehaviour
    {
        [SerializeField]
        private Text m_pVersionText;

        // Use this for initialization
        void Start()
        {
            m_pVersionText.text = string.Format("云居VR客户端：V{0}", UpdateVersionUI.m_CurVerNum);
        }
    }
}
