/*
 * Scene singleton that shows or hides a panel image on demand. Instance is set in Awake and
 * cleared in OnDestroy, so it is null whenever no BlockLayer is alive, and the last one to wake
 * wins. The panel starts hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlockLayer : MonoBehaviour
{
    public static BlockLayer Instance { get; private set; }
    [SerializeField]
    private Image panel;
    [SerializeField]
    private Canvas canvas;

    private void Awake()
    {
        Instance = this;
        panel.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        Instance = null;
    }

    /// <summary>
    /// 激活BlockLayer
    /// </summary>
    public void Show()
    {
        // Reassigned on each show so the canvas uses whichever camera is Camera.main at that
        // moment.
        canvas.worldCamera = Camera.main;
        if (!panel.gameObject.activeSelf)
        {
            panel.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 关闭BlockLayer
    /// </summary>
    public void Hide()
    {
        if (panel.gameObject.activeSelf)
        {
            panel.gameObject.SetActive(false);
        }
    }
}
