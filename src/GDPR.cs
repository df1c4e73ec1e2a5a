/*
 * Stores consent, region and popup flags in PlayerPrefs and derives a cached tracking switch from
 * them. On start it sends matching opt-out settings to Unity Analytics, then fetches the region
 * once if none was ever stored.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Networking;
using UnityEngine.UI;

public class GDPR : MonoBehaviour
{
	public static bool Consent
	{

		set
		{
			PlayerPrefs.SetInt("GDPR_Consent", value ? 1 : 0);
		}
		get
		{
			return PlayerPrefs.GetInt("GDPR_Consent", 0) == 1;
		}
	}
	public static bool InEEA
	{

		set
		{
			PlayerPrefs.SetInt("GDPR_EEA", value ? 1 : 0);
		}
		get
		{
			return PlayerPrefs.GetInt("GDPR_EEA", 0) == 1;
		}
	}
	/// <summary>
	/// -1 marks "not yet derived"; the getter then computes it lazily from the stored flags.
	/// </summary>
	static int _disableTracking = -1;
	public static bool disableTracking
	{
		set
		{
			_disableTracking = value ? 1 : 0;
		}
		get
		{
			if (_disableTracking == -1)
				_disableTracking = (InEEA && !Consent) ? 1 : 0;
			return _disableTracking == 1;
		}
	}

	public static bool HasSeenPopup
	{
		set
		{
			PlayerPrefs.SetInt("GDPR_Popup", value ? 1 : 0);
		}
		get
		{
			return PlayerPrefs.GetInt("GDPR_Popup", 0) == 1;
		}
	}

	void Start()
	{
		var consent = Consent;
		var inEEA = InEEA;
		// Outside the EEA every flag permits tracking; inside, only stored consent does. Example:
		// inEEA true, consent false gives optOut true, analyticsEnabled false.
		var status = new DataPrivacy.OptOutStatus();
		status.optOut = inEEA && !consent;
		status.analyticsEnabled = !inEEA || consent;
		status.deviceStatsEnabled = !inEEA || consent;
		status.limitUserTracking = inEEA && !consent;
		status.performanceReportingEnabled = !inEEA || consent;
		DataPrivacy.SetOptout(status);

		// The fetched region only affects later launches, because the status above already used
		// the stored default.
		if (!PlayerPrefs.HasKey("GDPR_EEA"))
			StartCoroutine(CheckEEA());
		// Equivalent to inEEA && !consent.
		disableTracking = !(!inEEA || consent);

	}
	IEnumerator CheckEEA()
	{
		var www = new WWW("http://adservice.google.com/getconfig/pubvendors");
		yield return www;
		// On error InEEA stays unstored, so the check repeats on the next launch.
		if (www.error != null)
			Debug.Log(www.error);
		else
		{
			var result = www.text;
			InEEA = result.Contains("true");
		}
	}

	public static void InitGG()
	{
		// Recomputes from current prefs, replacing any cached value before InitLate runs.
		disableTracking = !(!InEEA || Consent);
		Utility.I.gg.InitLate();
	}
}
