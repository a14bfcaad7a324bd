using System.Collections.Generic;
using UnityEngine;

namespace NaBase
{
	/// <summary>
	/// A vertical list: one row per data index of its controller, stacked down the content by the
	/// controller's row sizes. Rows are kept when the list reloads and reused for the same template.
	/// </summary>
	public class Custom_Scrollrect : MonoBehaviour
	{
		// rows are placed under this; scrolling moves it up
		public RectTransform m_content = null;

		//=========================================================

		private ICustom_Scrollrect m_controller = null;

		// shown rows in data order, and hidden rows waiting for reuse
		private List<Custom_Scrollrect_Item> m_list_item = new List<Custom_Scrollrect_Item>();
		private List<Custom_Scrollrect_Item> m_list_pool = new List<Custom_Scrollrect_Item>();

		// the template each row was made from
		private Dictionary<Custom_Scrollrect_Item, Custom_Scrollrect_Item> m_dic_template = new Dictionary<Custom_Scrollrect_Item, Custom_Scrollrect_Item>();

		//=========================================================

		/// <summary>
		/// Sets the data source; with is_reset_position the list scrolls back to its top.
		/// </summary>
		public void Set_Controller(ICustom_Scrollrect controller, bool is_reset_position)
		{
			m_controller = controller;

			if (is_reset_position == true)
			{
				m_content.localPosition = new Vector3(m_content.localPosition.x, 0, 0);
			}
		}

		/// <summary>
		/// Rebuilds every row from the controller; the old rows are hidden and handed out again by
		/// Add_Item.
		/// </summary>
		public void ReloadData()
		{
			for (int i = 0; i < m_list_item.Count; i++)
			{
				m_list_item[i].gameObject.SetActive(false);
				m_list_pool.Add(m_list_item[i]);
			}
			m_list_item.Clear();

			float posi_y = 0;
			for (int i = 0, count = m_controller.Custom_Scrollrect_GetItemCount(this); i < count; i++)
			{
				Custom_Scrollrect_Item item = m_controller.GetItem(this, i, i);
				item.transform.SetAsLastSibling();
				item.transform.localPosition = new Vector3(0, -posi_y, 0);

				posi_y += m_controller.Custom_Scrollrect_GetItemSize(this, i);
				m_list_item.Add(item);
			}

			m_content.sizeDelta = new Vector2(m_content.sizeDelta.x, posi_y);
		}

		/// <summary>
		/// Scrolls so the row of data_index is at the top (or the middle with is_center) of the
		/// view, as far as the list's length allows.
		/// </summary>
		public void JumpToDataIndex(int data_index, bool is_center = false, Define.TweenType tween_type = Define.TweenType.immediate)
		{
			data_index = Mathf.Clamp(data_index, 0, m_list_item.Count);

			float posi_y = 0;
			for (int i = 0; i < data_index; i++)
			{
				posi_y += m_controller.Custom_Scrollrect_GetItemSize(this, i);
			}

			float view_height = ((RectTransform)transform).sizeDelta.y;
			if (is_center == true && data_index < m_list_item.Count)
			{
				posi_y -= (view_height - m_controller.Custom_Scrollrect_GetItemSize(this, data_index)) / 2;
			}

			// immediate: the content is moved at once
			posi_y = Mathf.Clamp(posi_y, 0, Mathf.Max(0, m_content.sizeDelta.y - view_height));
			m_content.localPosition = new Vector3(m_content.localPosition.x, posi_y, 0);
		}

		/// <summary>
		/// A row made from template under the content: a hidden row of the same template if there is
		/// one, else a new copy. The template itself is kept hidden.
		/// </summary>
		public Custom_Scrollrect_Item Add_Item(Custom_Scrollrect_Item template)
		{
			Custom_Scrollrect_Item item = m_list_pool.Find(pool_item => m_dic_template[pool_item] == template);

			if (item != null)
			{
				m_list_pool.Remove(item);
			}
			else
			{
				template.gameObject.SetActive(false);

				GameObject obj = Object.Instantiate(template.gameObject);
				obj.transform.SetParent(m_content);
				obj.transform.localScale = Vector3.one;

				item = obj.GetComponent<Custom_Scrollrect_Item>();
				m_dic_template.Add(item, template);
			}

			item.gameObject.SetActive(true);

			return item;
		}
	}
}
