using UnityEngine;
using System.Collections;

/// <summary>
/// The menu's message popup. Its first child holds the text's UILabel, its second is the OK
/// button; the tap on OK reaches OnClick through the popup object's own collider.
/// </summary>
public class Popup : MonoBehaviour
{
	private string m_function;
	private string m_target;
	
	public void SetText(string text)
	{
		transform.GetChild(0).GetComponent<UILabel>().text = text;
	}
	
	/// <summary>
	/// An empty function name hides the OK button, leaving a wait message.
	/// </summary>
	public void SetFunction(string function)
	{
		m_function = function;
		transform.GetChild(1).gameObject.SetActive(!string.IsNullOrEmpty(function));
	}
	
	public void SetTarget(string target)
	{
		m_target = target;
	}
	
	void OnClick()
	{
		if(!string.IsNullOrEmpty(m_function))
		{
			GameObject.Find(m_target).SendMessage(m_function);
		}
	}
}
