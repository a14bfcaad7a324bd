/*
 * Sets the look of one block tile: its sprite and tint, a back object, and an area that switches
 * between a normal and a wait variant.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameBlockTile : MonoBehaviour 
{
	public 	GameObject 		m_obj_back;
	public 	GameObject 		m_objArea;
	public 	GameObject 		m_objNormalArea;
	public 	GameObject 		m_objWaitArea;
	public 	Image			m_img_tile;

	public void Init()
	{
	}

	public void ResetTile()
	{
		m_objArea.SetActive(true);
		SetActiveBack(false);
		SetSpriteColor(Color.white);
	}

	public void SetTileSprite(Sprite sprite_tile)
	{
		m_img_tile.sprite = sprite_tile;
	}

	/// <summary>
	/// Hides the area and tints the sprite black at 0.3 alpha.
	/// </summary>
	public void SetShadow()
	{
		m_objArea.SetActive(false);
		SetSpriteColor(new Color(0.0f,0.0f,0.0f,0.3f));
	}

	public void SetSpriteColor(Color color)
	{
		m_img_tile.color	= color;
	}

	public void SetSpriteAlpha(float alpha)
	{
		m_img_tile.color	= new Color(1,1,1,alpha);
	}

	public void SetActiveBack(bool isEnable)
	{
		m_obj_back.SetActive(isEnable);
	}

	/// <summary>
	/// Exactly one of the two area objects is active.
	/// </summary>
	public void SetActiveArea(bool isWait)
	{
		m_objNormalArea.SetActive(!isWait);
		m_objWaitArea.SetActive(isWait);
	}

}
