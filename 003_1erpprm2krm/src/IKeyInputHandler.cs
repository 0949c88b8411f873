/*
 * Keyboard and key tip handling tied to an IRibbonKeyboardHost through Host. It takes key-down
 * codes and typed characters and can begin, try to start, commit, cancel and end key sequences. It
 * shows, hides and moves focus among key tips, and resets mouse hover and hot state; it is
 * disposable.
 */
using System;

internal interface IKeyInputHandler : IDisposable
{
    bool IsActive { get; }

    IRibbonKeyboardHost Host { get; set; }

    bool IsLocked { get; }

    void HandleKeyDown(int keyCode);

    void ResetKeyState();

    void BeginKeySequence();

    void EndKeySequence();

    bool TryStartKeySequence();

    void CancelKeySequence();

    void ShowKeyTips();

    void HideKeyTips();

    void MoveKeyTipFocus();

    void ClearKeyTipFocus();

    void SetKeyTipFlags(bool first, bool second);

    void SendKeyChar(char keyChar);

    void CommitKeySequence();

    bool IsKeyTipChar(char keyChar);

    bool IsShellTab { get; }

    bool ToggleKeyTipMode();

    void PropagateMouseMovement();

    void DelayedMouseHover(bool refresh, bool reset);

    void ResetHotState();
}
