/*
 * Pops up a short label for a letter's colour state, then removes itself. SetState fills in the
 * sprite and text, fades in while rising 15 units, holds for 1.5 s, rises to 30 units and fades
 * out, about 1.95 s in total. Dispose then kills the sequence and destroys the GameObject.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using static Reg;
public class LetterCellTip : MonoBehaviour
{
	public RectTransform MyTransform;
	[SerializeField]
	protected Image imageBg;
	[SerializeField]
	protected CanvasGroup canvasGroup;
	[SerializeField]
	protected Text stateText;
	[SerializeField]
	protected Text descriptionText;
	[SerializeField]
	protected Sprite greenSprite;
	[SerializeField]
	protected Sprite yellowSprite;
	[SerializeField]
	protected Sprite graySprite;

	private Sequence tweener;

	public void SetState(ColorState state)
	{
		tweener.Kill();
		tweener = null;
		canvasGroup.alpha = 0;
		// The base y is read before any tween, so both offsets are relative to where the tip sits
		// at call time. A repeat call mid-rise starts from the raised position.
		float y = MyTransform.anchoredPosition.y;
		// States other than GRAY, BLUE and YELLOW leave the sprite and texts unchanged.
		switch (state)
		{
			case ColorState.GRAY:
                imageBg.sprite = graySprite;
				stateText.text = "Gray";
				descriptionText.text = "Wrong Letter";
				break;
			case ColorState.BLUE:
                imageBg.sprite = greenSprite;
				stateText.text = "White";
				descriptionText.text = "Correct Letter";
                break;
            case ColorState.YELLOW:
                imageBg.sprite = yellowSprite;
                stateText.text = "White";
				descriptionText.text = "Correct Letter";
				break;
		}

		tweener = DOTween.Sequence();
		tweener.Append(canvasGroup.DOFade(1, 0.15f));
		tweener.Join(MyTransform.DOAnchorPosY(y + 15, 0.1f));
		tweener.AppendInterval(1.5f);
		tweener.Append(MyTransform.DOAnchorPosY(y + 30, 0.2f));
		tweener.Append(canvasGroup.DOFade(0, 0.1f));
		tweener.OnComplete(() =>
		{
			Dispose();
		});
	}

	public void Dispose()
	{
		tweener.Kill();
		tweener = null;
		Destroy(gameObject);
	}
}
