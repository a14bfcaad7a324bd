/*
 * Shows the terms-of-use and privacy texts with one toggle for each. Once both toggles are on, it
 * writes KEY_CHECK_TERM_USE = 1 to PlayerPrefs, invokes the callback from SetAgreeCallBack if one
 * is set, and deactivates itself. Pressing Escape while it is active quits the application.
 */
using UnityEngine;
using UnityEngine.UI;
using NaBase;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class PopupTermsofUse : MonoBehaviour {
    public Text m_textTermUse;
    public Text m_textPrivacy;
    public Button m_btnTermUse;
    public Button m_btnPrivacy;
    public GameObject m_objAgreeTermUse;
    public GameObject m_objAgreePrivacy;
    private bool m_agreeTerm;
    private bool m_agreePrivacy;
    private UnityAction m_actionComplete;


    private void OnEnable()
    {
        m_btnTermUse.onClick.AddListener(OnClickAgreeTerm);
        m_btnPrivacy.onClick.AddListener(OnClickAgreePrivacy);
        SetText();
        // The flags survive disable, so this call restores the check marks; if both flags are
        // already true, the gate completes immediately.
        CheckAgree();
    }
    private void OnDisable()
    {
        m_btnTermUse.onClick.RemoveListener(OnClickAgreeTerm);
        m_btnPrivacy.onClick.RemoveListener(OnClickAgreePrivacy);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Application.Quit();
        }
    }

    private void SetText()
    {
        TextAsset assetTermUse = Resources.Load<TextAsset>("TAbles/Terms_Use");
        TextAsset assetTermPrivate = Resources.Load<TextAsset>("TAbles/Terms_Person");
        m_textTermUse.text = assetTermUse.text;
        m_textPrivacy.text = assetTermPrivate.text;
        // The width is fixed at 560 and the height is taken from preferredHeight, so the whole
        // text fits. This must follow the text assignment.
        m_textTermUse.GetComponent<RectTransform>().sizeDelta = new Vector2(560, m_textTermUse.preferredHeight);
        m_textPrivacy.GetComponent<RectTransform>().sizeDelta = new Vector2(560, m_textPrivacy.preferredHeight);
    }
    private void OnClickAgreeTerm()
    {
        m_agreeTerm = !m_agreeTerm;
        CheckAgree();
    }
    private void OnClickAgreePrivacy()
    {
        m_agreePrivacy = !m_agreePrivacy;
        CheckAgree();
    }
    private void CheckAgree()
    {
        m_objAgreeTermUse.SetActive(m_agreeTerm);
        m_objAgreePrivacy.SetActive(m_agreePrivacy);
        if (m_agreeTerm == true && m_agreePrivacy == true) {
            PlayerPrefs.SetInt("KEY_CHECK_TERM_USE", 1);
            if (m_actionComplete != null) {
                m_actionComplete();
            }
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The callback must be set before both agreements are on, because CheckAgree calls it at that
    /// moment; a null callback is skipped.
    /// </summary>
    public void SetAgreeCallBack(UnityAction actionComplete)
    {
        m_actionComplete = actionComplete;
    }
}
