/*
 * A drama dialog that only reports its OpenDoorAnimDialog type.
 */
using static Reg;
using UnityEngine;
using UnityEngine.UI;
public class OpenDoorAnimDialog : DramaDialog
{
	public override DialogType DialogType
	{
		get { return DialogType.OpenDoorAnimDialog; }
	}
}
