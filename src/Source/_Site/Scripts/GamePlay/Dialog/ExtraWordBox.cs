/*
 * Shows one word by writing it into its serialized Text component.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExtraWordBox : MonoBehaviour
{
    [SerializeField]
    private Text wordText;

    public void UpdateStr(string word)
    {
        wordText.text = word;
    }
}
