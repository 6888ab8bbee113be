/*
 * Holds an optional action that the upgrade-success dialog runs while it closes.
 */
using System;

public class UpgradeSucceedDialogContext : DialogContext
{
    public Action callback;

    public UpgradeSucceedDialogContext() : base() { }
}
