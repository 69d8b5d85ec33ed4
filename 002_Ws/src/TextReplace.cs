/*
 * Fills the attached Text with the string TextResources returns for a key: Awake caches the Text,
 * Start writes it, and changing TextKey rewrites it at once.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TextReplace : MonoBehaviour
{
	private Text m_TargetText = null;

	[SerializeField]
	private string m_TextKey;
	[SerializeField]
	private bool m_UseBundle = false;

	private void Awake()
	{
			setupTargetText();
	}

    private void Start()
    {
        replaceText();
    }

    public string TextKey
    {
        get { return m_TextKey; }

        set
        {
            if (string.Compare(m_TextKey, value) != 0)
            {
                m_TextKey = value;
                replaceText();
            }
        }
    }

	private void setupTargetText()
	{
			if (m_TargetText == null)
			{
					m_TargetText = gameObject.GetComponent<Text>();
			}
	}

    private void replaceText()
	{
			// Skipped while disabled or before Awake has cached the Text, so a key set that early
			// is stored and applied in Start.
			if (m_TargetText != null && this.enabled)
			{
					m_TargetText.text = Ws.TextResources.GetText(m_TextKey, m_UseBundle);
			}
	}

	public void SetDynamicText(string value){
		;
	}
}
