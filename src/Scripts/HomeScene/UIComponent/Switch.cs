/*
 * Two-state switch whose state changes only through Reset or Toggle; button clicks run just the
 * actions added by RegisterAction. UpdateState shows the on or off background sprite and, when
 * both handle images are set, only the matching handle. Reset also makes the background visible.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(Button))]
public class Switch : MonoBehaviour
{
    [SerializeField]
    private Button triggerButton;

    [SerializeField]
    protected Image bgImage;

    [SerializeField]
    protected Image onHandleImage;

    [SerializeField]
    protected Image offHandleImage;

    [SerializeField]
    protected Sprite onBgSprite;

    [SerializeField]
    protected Sprite offBgSprite;

    protected bool isOn = false;

    public bool IsOn
    {
        get { return isOn; }
    }

    public void Reset(bool isOn)
    {
        this.isOn = isOn;
        bgImage.gameObject.SetActive(true);
        UpdateState();
    }

    public void Toggle()
    {
        isOn = !isOn;
        UpdateState();
    }

    private void UpdateState()
    {
        if(isOn)
        {
            bgImage.sprite = onBgSprite;

            // Handles are optional; with either one missing, only the background shows the state.
            if (null != onHandleImage && null != offHandleImage)
            {
                onHandleImage.gameObject.SetActive(true);
                offHandleImage.gameObject.SetActive(false);
            }
        }
        else
        {
            bgImage.sprite = offBgSprite;
            if (null != onHandleImage && null != offHandleImage)
            {
                onHandleImage.gameObject.SetActive(false);
                offHandleImage.gameObject.SetActive(true);
            }
        }
    }

    public void RegisterAction(UnityAction action)
    {
        triggerButton.onClick.AddListener(action);
    }
    public void UnregisterAction(UnityAction action)
    {
        triggerButton.onClick.RemoveListener(action);
    }
}
