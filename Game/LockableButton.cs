/*
 * A HUDButton that shows or hides a locked-state overlay through Lock.
 */
using System;
using UnityEngine;

public class LockableButton : HUDButton {

	public GameObject LockedButtonRoot;

	public void Lock(Boolean isLocked)
	{
		LockedButtonRoot.SetActive(isLocked);
	}
}
