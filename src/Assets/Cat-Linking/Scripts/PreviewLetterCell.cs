/*
 * Shows one letter slot in the answer preview row by wrapping a LetterImageCell with a background
 * image, a cursor and two particle effects. SetLetter passes the info to the inner cell and then
 * runs Check, which chooses whether the background, the cursor and the letter are visible from the
 * letter's state. Most other members forward to the inner cell. Dispose releases the inner cell
 * and the cursor and then destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class PreviewLetterCell : MonoBehaviour, ILetterCell {
    public RectTransform myTransform;

    [SerializeField]
    protected LetterImageCell letterCell = null;
    [SerializeField]
    protected Image bgImage = null;
    [SerializeField]
    protected ParticleSystem particle = null;
    [SerializeField]
    private ParticleSystem frameParticle = null;
    public Cursor Cursor;
    /// <summary>
    /// 判斷是否為挑戰模式
    /// </summary>
    private bool challengeMode = false;
    
    public RectTransform MyTransform {
        get { return myTransform; }
    }

    public LetterInfo LetterInfo {
        get { return letterCell.LetterInfo; }
    }

    public int LetterIndex {
        get { return letterCell.LetterIndex; }
        set { letterCell.LetterIndex = value; }
    }

    public void Initialize(bool challengeMode)
    {
        this.challengeMode = challengeMode;
    }

    /// <summary>
    /// Sets the size.
    /// </summary>
    /// <param name="size">Size.</param>
    public void SetSize(Vector2 size) {
        letterCell.SetSize(size);

        // The cursor's y offset is scaled by the new height over the old height before sizeDelta
        // is replaced, so it keeps its relative place; y -80 with heights 182 to 91 becomes -40.
        // Reversing these two steps would make the ratio 1.
        var rt = Cursor.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, rt.anchoredPosition.y * size.y / myTransform.sizeDelta.y);
        MyTransform.sizeDelta = size;
    }

    /// <summary>
    /// 設定是否可以點選
    /// </summary>
    /// <param name="clickable"></param>
    public void SetClickable(bool clickable)
    {
        // This is the only forwarding member that tolerates the null letterCell left by Dispose.
        if((letterCell != null))
            letterCell.SetClickable(clickable);
    }

    public void SetLetterColor(string htmlColor)
    {
        this.letterCell.SetLetterColor(htmlColor);
    }

    /// <summary>
    /// 設置 PreviewLetterCell 狀態
    /// </summary>
    /// <param name="info"></param>
    /// <param name="isReset"></param>
    public void SetLetter(LetterInfo info, bool isReset = false)
    {
        // The second argument is always true here, whatever isReset is.
        letterCell.SetLetter(info, true);
        Check(isReset);
    }

    /// <summary>
    /// 檢查 PreviewLetterCell 裡面的底圖轉換
    /// </summary>
    private void Check(bool isReset = false)
    {
        // An empty slot shows only the background: the cursor becomes transparent and the letter
        // object is deactivated.
        if (LetterInfo == null)
        {
            //不會顯示letter
            this.UseIt(false);
            this.bgImage.enabled = true;

            Cursor.SetAlpha(0);
            this.letterCell.gameObject.SetActive(false);
            return;
        }

        if (letterCell != null)
            letterCell.transform.DOScale(1, 0);

        switch (LetterInfo.state)
        {
            // A hint letter keeps the background visible, hides the cursor and plays the frame
            // particle unless this call is a reset.
            case ColorState.HINT:
                UseIt(false);

                bgImage.enabled = true;
                Cursor.SetAlpha(0);
                this.SetLetterColor("#FFFFFF");

                if (!isReset)
                {
                    frameParticle.gameObject.SetActive(true);
                    frameParticle.Play();
                }

                letterCell.gameObject.SetActive(true);
                break;
            // Any state other than HINT hides the background so that only the letter shows.
            default:
                // 顯示letter
                UseIt(true);

                bgImage.enabled = false;
                this.SetLetterColor("#FFFFFF");
                letterCell.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// 換將底圖狀態
    /// </summary>
    /// <param name="value"></param>
    public void UseIt(bool value)
    {
        // The argument is inverted: true means the letter is in use, which hides the background
        // image.
        this.bgImage.enabled = !value;
    }

    public void RegisterListener(UnityAction action)
    {
        letterCell.RegisterListener(action);
    }

    public void UnregisterListener(UnityAction action)
    {
        letterCell.UnregisterListener(action);
    }

    public void ShowTip()
    {
    }

    public void Dispose()
    {
        SetClickable(false);

        letterCell.Dispose();
        letterCell = null;

        if (null != Cursor)
        {
            Cursor.Dispose();
            Cursor = null;
        }

        Destroy(gameObject);

    }

    /// <summary>
    /// The particle object must be assigned, since the null check reads particle.gameObject before
    /// it runs.
    /// </summary>
    public void PlayBombAnim()
    {
        if (particle.gameObject != null)
        {
            particle.gameObject.SetActive(true);
            particle.Play();
        }
    }
}
