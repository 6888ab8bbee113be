/*
 * Two-state button whose look comes from sprite arrays, index 0 for on and 1 for off. State
 * changes only via Reset or Toggle; RegisterAction just adds click listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(Button))]
public class ToggleButton : MonoBehaviour
{
    [SerializeField]
    private Button triggerButton;

    [SerializeField]
    protected Image bgImage;

    [SerializeField]
    protected Image iconImage;

    [SerializeField]
    protected Sprite[] iconSprites;

    [SerializeField]
    protected Sprite[] bgSprites;

    protected bool isOn = false;

    public bool IsOn
    {
        get { return isOn; }
    }

    public void Reset(bool isOn)
    {
        this.isOn = isOn;
        UpdateState();
    }

    public void Toggle()
    {
        isOn = !isOn;
        UpdateState();
    }

    /// <summary>
    /// iconSprites needs both entries, but background sprites are optional: an array of one changes
    /// the background only when on, and an empty array never changes it.
    /// </summary>
    private void UpdateState()
    {
        if (isOn)
        {
            if (bgSprites.Length > 0)
            {
                bgImage.sprite = bgSprites[0];
            }
            iconImage.sprite = iconSprites[0];
        }
        else
        {
            if (bgSprites.Length > 1)
            {
                bgImage.sprite = bgSprites[1];
            }
            iconImage.sprite = iconSprites[1];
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
