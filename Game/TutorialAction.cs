/*
 * Base for tutorial actions; its Execute does nothing unless a subclass overrides it.
 */
using UnityEngine;
using System;

[Serializable]
public class TutorialAction {
	public TutorialAction() {
	}
	
	public virtual void Execute() {
	}
}
