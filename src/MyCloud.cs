/*
 * Connects the game's save data to the Cloud sync layer through DataBehaviour. length and fill
 * write the current progress into the shared buffer, and sync reads an incoming block and loads it
 * only when it reports more finished levels than local progress and the current panel is inGame or
 * startHome. register_onchange keeps a single callback, which Changed invokes.
 */
using UnityEngine;
using Cloud;

public class MyCloud : DataBehaviour {
	public Data game;
	public Gfx myGfx;
	private System.Action changed;

	public void Changed () {
		if (changed != null)
			changed ();
	}

	public override int length ()
	{
		return  game.DataLength;
	}
	
	public override void fill (byte[] data, int start)
	{
		game.SaveCurrentProgress (data, start);
	}

	public override void sync (byte[] data, int start, int size, DataVersion exVersion)
	{
		ByteStreamReader reader = new ByteStreamReader();
		reader.LoadFromByteArray(data, start, size);
		// The first int is the remote finished-level count; for example, remote 12 against local
		// 10 loads, while 10 against 10 is ignored.
		int lvlFinish = reader.ReadInt();


		if (lvlFinish > game.myProgress.val) {
			// A fresh reader over the same bytes makes Load start at the block's beginning,
			// including the int read above.
			reader = new ByteStreamReader ();
			reader.LoadFromByteArray (data, start, size);
			if (myGfx.myCurrentPanel == Gfx.UiPanel.inGame || myGfx.myCurrentPanel == Gfx.UiPanel.startHome) {
				Data.Instance.CleanRoom ();
				Data.Instance.Load (reader);
			} 
		}

	}	

	public override void register_onchange (System.Action onchange)
	{
		// Assigning replaces any callback registered earlier.
		changed = onchange;
	}

}
