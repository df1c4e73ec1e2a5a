/*
 * Shows a consent popup only until a choice has been made: Start hides the object once
 * GDPR.HasSeenPopup is set, and otherwise puts Application.productName in front of the consent
 * text. Buttons or toggles write GDPR.Consent through the two public methods.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGDPR : MonoBehaviour 
{
    public Text txtInfo;
    string info = " personalizes your advertising experience through our ad partners. Depending on your privacy settings these services (including partners) may collect and process personal data such as device identifiers, location data, and demographic and interest data to provide an advertising experience tailored to you. By consenting to this improved ad experience, you'll see ads that these services and its partners believe are more relevant to you.";

    void Start()
    {
        if (GDPR.HasSeenPopup)
        {
            this.gameObject.SetActive(false);
            return;
        }

        txtInfo.text = Application.productName + info;
    }

    public void ToggleConsent(bool b)
    {
        GDPR.Consent = b;
    }

    /// <summary>
    /// Unlike ToggleConsent, this marks the popup as seen and calls GDPR.InitGG only when consent
    /// is given.
    /// </summary>
    public void SetConsent(bool b)
    {
        GDPR.HasSeenPopup = true;
        GDPR.Consent = b;
        if (b)
        {
            GDPR.InitGG();
        }
    }
}
