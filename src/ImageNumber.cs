using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a number as a row of digit images (one child Image per digit, named by the digit it
/// shows), centred on its own position.
/// </summary>
public class ImageNumber : MonoBehaviour
{
	// digit sprites, index = digit (0 ~ 9)
	public Sprite[] m_array_sprite_number = null;

	// space between two digits
	public float m_gap = 0;

	//=========================================================

	private List<Image> m_list_image = new List<Image>();

	private float m_total_width = 0;

	//=========================================================

	/// <summary>
	/// Caches the digit images already under this object (e.g. copied with a row), so they are
	/// reused instead of made again.
	/// </summary>
	public void Init()
	{
		m_list_image = new List<Image>();

		for (int i = 0, count = transform.childCount; i < count; i++)
		{
			Image image = transform.GetChild(i).GetComponent<Image>();
			if (image != null)
			{
				m_list_image.Add(image);
			}
		}
	}

	public void SetNumber(long number)
	{
		string text = number.ToString();

		// make the missing digit images
		while (m_list_image.Count < text.Length)
		{
			GameObject obj = new GameObject("num");
			obj.transform.SetParent(transform);
			obj.transform.localScale = Vector3.one;
			m_list_image.Add(obj.AddComponent<Image>());
		}

		m_total_width = 0;
		for (int i = 0; i < m_list_image.Count; i++)
		{
			Image image = m_list_image[i];
			image.gameObject.SetActive(i < text.Length);

			if (i < text.Length)
			{
				image.sprite = m_array_sprite_number[text[i] - '0'];
				image.SetNativeSize();
				image.gameObject.name = text[i].ToString();

				m_total_width += ((RectTransform)image.transform).sizeDelta.x + (i > 0 ? m_gap : 0);
			}
		}

		// lay the digits left to right, centred on this object
		float left = -m_total_width / 2;
		for (int i = 0; i < text.Length; i++)
		{
			float width = ((RectTransform)m_list_image[i].transform).sizeDelta.x;
			m_list_image[i].transform.localPosition = new Vector3(left + width / 2, 0, 0);
			left += width + m_gap;
		}
	}

	public float GetTotalWidth()
	{
		return m_total_width;
	}
}
