/*
 * Spawns coin images that burst out around this object and fly to the coin counter. The first coin
 * to land credits the diamonds. AddDiamond zeroes willAddDiamonds after crediting, so the coins
 * and the owning dialog can all call it and the currency is added once.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class AddDimondsAni : MonoBehaviour {

    [SerializeField] private Image coinPre;
    [Range(0, 200)]
    [SerializeField] private float InitRadius;
    private int willAddDiamonds;

    [SerializeField] private Image light;
    [Tooltip("自转用时")]
    [Range(0.0f, 1)]
    [SerializeField] private float rotateDuration = 1;

    [Tooltip("初始化用时")]
    [Range(0.0f, 5)]
    [SerializeField] private float initDuration = 1;

    [Tooltip("移动用时")]
    [Range(0.0f, 5)]
    [SerializeField] private float moveDuration = 1;

    [SerializeField] private int InitCount = 10;

    public void Creat(int Count, TweenCallback callback, int showcount = -1) {
        willAddDiamonds = Count;
        // A count below 1 returns before the callback runs.
        if (Count < 1)
            return;
        // By default there are three coins per diamond, capped at 30: 5 diamonds spawn 15 coins,
        // and 20 diamonds spawn 30.
        showcount = showcount == -1 ? Count * 3 : showcount;

        showcount = Mathf.Min(showcount, 30);
        for (int i = 0; i < showcount; i++) {
            Image coin = GameObject.Instantiate(coinPre, transform);
            coin.gameObject.SetActive(true);
            float time = initDuration * InitCount / InitCount > initDuration ? initDuration : initDuration * InitCount / InitCount;
            coin.transform.DOLocalMove(RandomInitPos(showcount), time).SetDelay(Random.Range(0f, 0.3f)).OnComplete(() => {
                coin.transform.SetParent(transform.parent);
                coin.transform.DOMove(CoinCanvas.GetCoinPosition(), moveDuration).OnComplete(() => {
                    AddDiamond();
                    coin.DOFade(0, 0.1f);
                    GameObject.Destroy(coin.gameObject, 0.1f);
                    InitLight(coin.transform.position);
                });
            });
        }
        // The callback runs right after the tweens are scheduled, not when the coins land.
        if (callback != null)
            callback();
    }

    private Vector3 RandomInitPos(int count) {
        // The spread radius grows with coin count and is capped at InitRadius: with InitRadius 100
        // and InitCount 10, 5 coins give 50 and 30 coins give 100.
        float Radius = InitRadius * count / InitCount;
        Radius = Radius > InitRadius ? InitRadius : Radius;
        return new Vector3(Random.Range(-Radius, Radius), Random.Range(-Radius, Radius), 0);
    }

    public void AddDiamond() {
        if (willAddDiamonds != 0) {
            CurrencyManager.AddDiamond(willAddDiamonds);
            willAddDiamonds = 0;
        }
    }

    void InitLight(Vector3 pos) {
        // Skips when the light is already more than half visible, so coins landing together do not
        // restart its flash.
        if (light == null || light.color.a > 0.5f)
            return;
        light.transform.position = pos;
        light.SetAlpha(0);
        light.DOFade(1, 0.3f).OnComplete(() => {
            light.DOFade(0, 1f);
        });

    }
}
