/*
 * Pairs OnAttach, which receives a DialogBase, with an argument-free OnDetach.
 */
using UnityEngine;

public interface IGuideObject
{
	void OnAttach(DialogBase dialog);

	void OnDetach();
}
