/*
 * Makes sure both hand objects end up switched on. Eight seconds after this component is enabled,
 * it checks every five seconds and activates either hand that is not active in the hierarchy.
 * Disabling the component stops the checks, and enabling it again restarts the wait.
 */
using System.Collections;
using UnityEngine;

public class SHandController_Patch : MonoBehaviour
{
    [SerializeField]
    private GameObject m_pLeftHand;
    [SerializeField]
    private GameObject m_pRightHand;
	void Start () {
		
	}
    private void OnEnable()
    {
        StartCoroutine("EnableHand");
    }

    private void OnDisable()
    {
        StopCoroutine("EnableHand");
    }

	void Update () {
		
	}


    private IEnumerator EnableHand()
    {
       
        yield return new WaitForSeconds(8);
        while (true)
        {
            if (!m_pLeftHand.activeInHierarchy)
            {
                m_pLeftHand.SetActive(true);
            }
            if (!m_pRightHand.activeInHierarchy)
            {
                m_pRightHand.SetActive(true);
            }
            if (m_pLeftHand.activeInHierarchy && m_pRightHand.activeInHierarchy)
            {
                // The coroutine was started by name, so stopping it by name ends this loop once
                // both hands are active.
                StopCoroutine("EnableHand");
            }
            yield return new WaitForSeconds(5);
        }
    }
    
}
