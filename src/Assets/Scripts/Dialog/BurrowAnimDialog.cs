/*
 * Drama dialog that slides its background to local x 8 after a 0.2 second pause, and hides the
 * light object when the current level's map item is named CANDLE.
 */
using DG.Tweening;
using UnityEngine;

public class BurrowAnimDialog : DramaDialog {

    public override DialogType DialogType {
        get {
            return DialogType.BurrowAnimDialog;
        }
    }

    [SerializeField] private RectTransform scengBg;
    [SerializeField] private GameObject light;

    public override void Initialize(DialogContext context) {

        base.Initialize(context);

        DoBgTranstion();
        int mapId = ObjectManager.GetItemId(currentLevelOrder);
        ItemVO mapVo = ObjectManager.GetItemVoById(mapId);
        if (mapVo.Name == "CANDLE") {
            light.gameObject.SetActive(false);
        }
    }

    private void DoBgTranstion() {
        // The sequence is not stored, so nothing here can stop it once started.
        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(0.2f);
        sequence.Append(scengBg.transform.DOLocalMoveX(8, 0.2f).SetEase(Ease.InQuad));
    }
}
