using UnityEngine;

namespace NaBase
{
	/// <summary>
	/// Base of a Custom_Scrollrect row. A row is made once from its template and then reused by
	/// ReloadData, so rows bind their listeners in these hooks rather than per data.
	/// </summary>
	public class Custom_Scrollrect_Item : MonoBehaviour
	{
		protected virtual void Awake()
		{
		}

		protected virtual void Start()
		{
		}

		protected virtual void OnEnable()
		{
		}

		protected virtual void OnDisable()
		{
		}
	}
}
