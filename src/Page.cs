/*
 * Base page whose Start, OnEnter, Enabled and Pause do nothing. EnableButton switches a button's
 * input by resizing its hit rect.
 */
using UnityEngine;

public class Page : FContainer {
    public Page() {

    }

    public virtual void Start() {

    }

    public virtual void OnEnter() {

    }

    public virtual void Enabled(bool enabled) {

    }

    protected void EnableButton(FButton button, bool enabled) {
        if(button != null) {
            // Only acts when the state changes. Disabling shrinks the hit rect to zero, and
            // enabling restores the sprite's texture rect.
            if(enabled && !button.isEnabled) {
                button.hitRect = button.sprite.textureRect;
                button.isEnabled = enabled;
            }else if(!enabled && button.isEnabled) {
                button.hitRect = new Rect(0, 0, 0, 0);
                button.isEnabled = enabled;
            }
        }
    }

    public virtual void Pause() {

    }
}
