using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Login panel of the leaderboard: the Facebook and guest buttons, and the nickname input.
/// </summary>
public class LBLoginManager : MonoBehaviour
{
	[SerializeField] Button[] m_LoginButtons;
	[SerializeField] GameObject m_NameInputPanel;
	[SerializeField] InputField m_NameInput;

	public void Init()
	{
		SetLoginInteractable(true);
		CloseNameInput();
	}

	/// <summary>
	/// Keeps the login buttons from being pressed while a login runs.
	/// </summary>
	public void LockLogin()
	{
		SetLoginInteractable(false);
	}

	/// <summary>
	/// Shows the panel with the login buttons usable again.
	/// </summary>
	public void OpenLogin()
	{
		gameObject.SetActive(true);
		SetLoginInteractable(true);
	}

	/// <summary>
	/// Shows the nickname input, emptied.
	/// </summary>
	public void OpenNameInput()
	{
		m_NameInput.text = string.Empty;
		m_NameInputPanel.SetActive(true);
	}

	public void CloseNameInput()
	{
		m_NameInputPanel.SetActive(false);
	}

	public string GetNameInput()
	{
		return m_NameInput.text;
	}

	void SetLoginInteractable(bool isInteractable)
	{
		for (int i = 0; i < m_LoginButtons.Length; i++)
		{
			m_LoginButtons[i].interactable = isInteractable;
		}
	}
}
