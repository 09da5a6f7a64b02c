// Stands in for the NGUI plug-in's UIButton, UIButtonMessage, UISlider and UIToggle, the old way:
// a tap is the message OnClick (a hold OnPress true/false) sent to the button's object, and
// sliders and toggles call their event receiver by name each time their value is set.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	/// <summary>While false, the button's UIButtonMessage sends nothing.</summary>
	public bool isEnabled = true;

	[SerializeField] string m_strNormalSprite = "";

	/// <summary>The sprite shown when the button is idle; also set on the object's own UISprite.</summary>
	public string normalSprite
	{
		get { return m_strNormalSprite; }
		set
		{
			m_strNormalSprite = value;
			UISprite sp = GetComponent<UISprite>();
			if (sp != null) sp.spriteName = value;
		}
	}
}

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnPress, OnRelease }

	/// <summary>Gets the message; the button's own object when empty.</summary>
	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnClick()
	{
		if (trigger == Trigger.OnClick) Send();
	}

	void OnPress(bool bPressed)
	{
		if (trigger == (bPressed ? Trigger.OnPress : Trigger.OnRelease)) Send();
	}

	void Send()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		UIButton button = GetComponent<UIButton>();
		if (button != null && !button.isEnabled) return;
		GameObject go = target != null ? target : gameObject;
		go.SendMessage(functionName);
	}
}

public class UISlider : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName;

	[SerializeField] float m_fValue = 1f;

	/// <summary>0..1; every set, even to the same value, calls eventReceiver's functionName(float).</summary>
	public float value
	{
		get { return m_fValue; }
		set
		{
			m_fValue = Mathf.Clamp01(value);
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, m_fValue);
		}
	}

	/// <summary>The older name of value.</summary>
	public float sliderValue
	{
		get { return value; }
		set { this.value = value; }
	}
}

public class UIToggle : MonoBehaviour
{
	/// <summary>Toggles of the same group other than 0 are exclusive: turning one on turns the others off.</summary>
	public int group;
	public GameObject eventReceiver;
	public string functionName;

	[SerializeField] bool m_bValue;

	/// <summary>A change of value calls eventReceiver's functionName(bool); turning one on first turns
	/// off (with their own calls) the others of its group that are on.</summary>
	public bool value
	{
		get { return m_bValue; }
		set
		{
			if (value == m_bValue) return;
			if (value && group != 0)
				foreach (GameObject go in Engine.Objects)
					foreach (UIToggle other in go.GetComponents<UIToggle>())
						if (other != this && other.group == group && other.m_bValue) other.value = false;
			m_bValue = value;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, m_bValue);
		}
	}
}
