/*
 * Passes an animation callback on to the referenced level-clear dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelClearDiary : MonoBehaviour
{
    [SerializeField]
    private LevelClearDialog _levelClearDialog;

    public void DiaryAniCallBack()
    {
        _levelClearDialog.DiaryAniCallBack();
    }
}
