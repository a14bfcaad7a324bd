/*
 * On the in-game scene the back key opens the pause popup, but only outside the tutorial, while no
 * fade is running and while the game state is PLAY.
 */
using UnityEngine;

public class SceneInGame : SceneBase
{
	public override void AndroidBackKey()
	{
		if(Singleton<DataManager>.Instance.uidata.m_is_tutorial)
		{
			return;
		}

		if(MonoSingleTon<UIManager>.Instance.m_fade_type != UIManager.FADE_TYPE.NONE)
		{
			return;
		}

		if(Singleton<DataManager>.Instance.m_game_state != GAME_STATE.PLAY)
		{
			return;
		}

		MonoSingleTon<UIManager>.Instance.OpenPopup (UIManager.POPUP_TYPE.POPUP_PAUSE);
		base.AndroidBackKey();
	}
}
