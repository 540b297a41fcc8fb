/*
 * Runs OnEnableAction once per activation, in the first LateUpdate where the object is active in
 * the hierarchy after creation or after being disabled.
 */
using System;
using UnityEngine;

public class RefreshAfterActivate : MonoBehaviour{
    private bool _wasActive;
    public Action OnEnableAction;
    public virtual void OnDisable() {
        _wasActive = false;
    }
    private void LateUpdate() {
        if(!_wasActive && gameObject.activeInHierarchy) {
            _wasActive = true;
            if(OnEnableAction != null) {
                OnEnableAction();
            }
        }
    }
}
