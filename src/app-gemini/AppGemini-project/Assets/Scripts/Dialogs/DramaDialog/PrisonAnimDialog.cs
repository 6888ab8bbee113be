/*
 * A drama dialog that, on setup, shows the hole sprite from the object list when there is one and
 * hides the hole image otherwise, then swaps the poster to its set sprite.
 */
using static Reg;
using UnityEngine;
using UnityEngine.UI;
public class PrisonAnimDialog : DramaDialog
{
	[SerializeField] private Image holeImage;
	[SerializeField] private Item posterImage;
	[SerializeField] private Sprite posterSprite;
	public override DialogType DialogType
	{
		get { return DialogType.PrisonAnimDialog; }
	}

	public override void Initialize(DialogContext context)
	{
		base.Initialize(context);
		var holeSprite = MonoSingleton<ObjectList>.Instance.GetHoleSprite();
		if(holeSprite != null){
			holeImage.sprite = holeSprite;
			holeImage.gameObject.SetActive(true);
		} else {
			holeImage.gameObject.SetActive(false);
		}
		posterImage.ChangeSprite(posterSprite);
	}
}
