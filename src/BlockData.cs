/// <summary>
/// Model of one piece: its table row, where it is (state) and the anchor cell it was put on.
/// </summary>
public class BlockData
{
	public TableBlock	table_data;
	public BLOCK_STATE	state;
	public int			m_put_posi_x;
	public int			m_put_posi_y;
	// Set once a hint has shown this piece, so the next hint goes to another one.
	public bool			m_is_show_hint;

	public void SetData(TableBlock data)
	{
		table_data		= data;
		state			= BLOCK_STATE.PUT_WAIT;
		m_put_posi_x	= -1;
		m_put_posi_y	= -1;
		m_is_show_hint	= false;
	}

	public bool IsOnHintPosition()
	{
		return state == BLOCK_STATE.PUT_MAP && m_put_posi_x == table_data.hint_posi_x && m_put_posi_y == table_data.hint_posi_y;
	}
}
