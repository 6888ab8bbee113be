/*
 * A drama dialog that only reports its OutDoorAnimDialog type.
 */
using static Reg;
using UnityEngine;
using UnityEngine.UI;
public class OutDoorAnimDialog : DramaDialog
{
    public override DialogType DialogType
	{
		get { return DialogType.OutDoorAnimDialog; }
	}
}
