/*
 * Stores current and maximum HP, clamps damage at 0 and healing at the maximum, and copies the
 * ratio into an optional UI Image fill after every change.
 */
using UnityEngine;
using UnityEngine.UI;

public class HPObject : MonoBehaviour
{
	private float m_maxHP;
	private float m_curHP;
	public Image m_bar;

	public void Init(float m)
	{
		m_curHP = m_maxHP = m;
		UpdateBar();
	}

	/// <summary>
	/// Not clamped, so values outside 0..max give a ratio outside 0..1.
	/// </summary>
	public void SetCurrentHP(int c)
	{
		m_curHP = c;
		UpdateBar();
	}

	public void Damaged(float amount)
	{
		m_curHP = Mathf.Max (0, m_curHP - amount);
		UpdateBar();
	}

	public void Heal(float amount)
	{
		m_curHP = Mathf.Min (m_maxHP, m_curHP + amount);
		UpdateBar();
	}


	void UpdateBar()
	{
		if (m_bar)
		{
			m_bar.fillAmount = this.normalizedHP;
		}
	}

	public bool IsDead
	{
		get
		{
			return m_curHP <= 0;
		}
	}

	public float normalizedHP
	{
		get
		{
			// Before Init, m_maxHP is 0, so the ratio is not a finite number.
			return m_curHP / m_maxHP;
		}
	}
}
