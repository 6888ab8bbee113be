/*
 * Holds a level id alongside the optional from string that DialogContext receives.
 */
using DG.Tweening;
using static Reg;
using UnityEngine;
using UnityEngine.UI;

public class NewIdeaDialogContext : DialogContext
{
    public NewIdeaDialogContext(int levelId, string from = null)
        : base(from)
    {
        LevelId = levelId;
    }

    public int LevelId { get; private set; }
}
