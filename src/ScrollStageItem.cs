/*
 * One row of the stage list, showing either an in-house ad banner or stage buttons in up to
 * m_array_stage_item.Length slots. SetData hides every stage slot first. It then either shows the
 * ad button sized to its frame or fills one slot for each non-null entry of stage_data. Clicking
 * the ad opens inhouseData.adlink with Application.OpenURL.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollStageItem : NaBase.Custom_Scrollrect_Item {

	public Button 		m_btn_ad;
	public Image		m_img_ad;
	public RectTransform	m_rextAD;
	public StageItem[]	m_array_stage_item;

	private StageScrollItemData m_item_data;

	private readonly float inhouseWidth = 510.0f;
	private readonly float inhouseHeight = 138.0f;

	#region MonoBehaviour

	protected override void OnEnable()
	{
		base.OnEnable ();
		this.AddButtonEvent();
	}
	
	protected override void OnDisable()
	{
		base.OnDisable ();
		this.RemoveButtonEvent ();
	}

	#endregion

	#region Private Method

	private void AddButtonEvent()
	{
		this.m_btn_ad.onClick.AddListener(this.OnClickAds);
	}

	private void RemoveButtonEvent()
	{
		this.m_btn_ad.onClick.RemoveListener(this.OnClickAds);
	}

	private void OnClickAds()
	{
        SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);

		Application.OpenURL(this.m_item_data.inhouseData.adlink);
	}
	#endregion

	#region Public Method

	public void SetData(StageScrollItemData item_data)
	{
		// Every slot is hidden first, so slots shown by an earlier SetData call do not stay
		// visible.
		for(int i = 0, count = this.m_array_stage_item.Length; i < count; i++) {
			this.m_array_stage_item[i].gameObject.SetActive(false);
		}
		
		this.m_item_data = item_data;

		// 광고 쓸 때
		if (this.m_item_data.isShowAds) {
			this.m_btn_ad.gameObject.SetActive(true);

            this.m_img_ad.sprite = m_item_data.inhouseData.adimgSprite;
            this.m_rextAD.sizeDelta = GetInhouseSize(m_item_data.inhouseData.adimgSprite.texture);


		} else {
			this.m_btn_ad.gameObject.SetActive(false);
			// Slot i shows stage_data[i], so stage_data must not be longer than
			// m_array_stage_item. A null entry leaves its slot hidden.
			for (int i = 0, count = this.m_item_data.stage_data.Length; i < count; i++) {
				if(null == this.m_item_data.stage_data[i])
				{
					continue;
				}
				
				this.m_array_stage_item[i].gameObject.SetActive(true);
				this.m_array_stage_item[i].SetData(this.m_item_data.stage_data[i]);
			}
		}
	}

    /// <summary>
    /// Fits the texture inside the 510x138 frame while keeping its aspect. A wider image takes the
    /// full width and a taller one the full height. For example, 1020x138 (ratio 7.39, above 3.70)
    /// gives 510x69, and 276x138 gives 276x138.
    /// </summary>
    private Vector2 GetInhouseSize(Texture2D texture)
    {
        float ratio = (float)texture.width / (float)texture.height;
        float frame_ratio = inhouseWidth / inhouseHeight;

        if (ratio > frame_ratio)
        {
            return new Vector2(inhouseWidth, texture.height * (inhouseWidth / texture.width));
        }
        else
        {
            return new Vector2(texture.width * (inhouseHeight / texture.height), inhouseHeight);
        }
    }

	#endregion
}
