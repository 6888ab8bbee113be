using UnityEngine;

/// <summary>
/// The canvas of the diamond counter: where flying diamonds land.
/// </summary>
public class CoinCanvas : MonoBehaviour {

    private static CoinCanvas instance;

    [SerializeField] private RectTransform coinIcon;

    void Awake() {
        instance = this;
    }

    void OnDestroy() {
        if (instance == this)
            instance = null;
    }

    public static Vector3 GetCoinPosition() {
        return instance != null ? instance.coinIcon.position : Vector3.zero;
    }
}
